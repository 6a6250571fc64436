/*
 * Title screen that listens to all four pads. When any pad presses Start, it reports that pad as
 * the main player; when any pad presses Back, it raises OnQuit. The constructor creates one
 * ControllerHandler per pad and subscribes to it, and Update must be called every frame to poll
 * them. After Back, every handler is unsubscribed and the list is set to null.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using QuizQuest.Content;
using QuizQuest.Core;

namespace QuizQuest.Menu.FrontEnd;

public class StartMenu : ScreenBase
{
    private List<ControllerHandler> controllers = new List<ControllerHandler>();
    public event Action<PlayerIndex> OnMainPlayerSelected;
    public event Action OnQuit;
    
    public StartMenu()
    {
        // PlayerIndex One to Four are consecutive values, so incrementing the index covers all
        // four pads.
        for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; ++index)
        {
            ControllerHandler controllerHandler = new ControllerHandler(index);
            controllerHandler.OnButtonStartReleased += this.OnStartButtonReleased;
            controllerHandler.OnButtonBackReleased += this.OnBackButtonReleased;
            this.controllers.Add(controllerHandler);
        }
    }

    public void Update(GameTime gameTime)
    {
        foreach (ControllerHandler controller in this.controllers)
            controller.Update(gameTime);
    }

    public void Draw(SpriteBatch spriteBatch)
    {
        DrawBackground(spriteBatch, Background.Title);
        this.DrawCentred(spriteBatch, "Press Start to begin", spriteBatch.GraphicsDevice.Viewport.Width / 2, 3 * spriteBatch.GraphicsDevice.Viewport.Height/5, DefaultSelectedColor);
        DrawBase(spriteBatch,"game-studio.example",DefaultNoteColor);
    }

    private void OnStartButtonReleased(PlayerIndex index)
    {
        // Any pad can become the main player, and the event is raised before the sound plays.
        this.OnMainPlayerSelected(index);
        SfxManager.PlaySound(Sfx.Start);
    }

    private void OnBackButtonReleased(PlayerIndex index)
    {
        this.OnQuit();
        SfxManager.PlaySound(Sfx.Back);
        // Removing both subscriptions from each handler means no later Start or Back press reaches
        // this screen.
        foreach (ControllerHandler controller in this.controllers)
        {
            controller.OnButtonStartReleased -= this.OnStartButtonReleased;
            controller.OnButtonBackReleased -= this.OnBackButtonReleased;
        }

        this.controllers = null;
    }
}
