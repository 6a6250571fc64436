/*
 * Front-end menu where the controlling pad picks Play Game, Help or Quit, and the game moves to
 * the matching state. Most handlers ignore every pad except mainController. Y is the exception: in
 * trial mode it opens the marketplace for whichever pad pressed it. Up and down inputs step
 * selectedOption through DoOptionChange, which clamps it. Draw reads selectedOption each frame to
 * highlight the current row and place the A-button prompt beside it. Initialise resets the
 * selection to Play Game each time the menu is set up.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using QuizQuest.Content;
using QuizQuest.Core;
using QuizQuest.Players;

namespace QuizQuest.Menu.FrontEnd;

public class MainMenu : MenuBase
{
    /// <summary>
    /// Number of rows drawn. It matches the three MenuOptions values, and the 0 to 2 bounds in
    /// DoOptionChange assume the same count.
    /// </summary>
    private const int MenuOptionsCount = 3;
    private MainMenu.MenuOptions selectedOption;

    public MainMenu()
    {
    }

    public override void Initialise(PlayerIndex primaryPlayer)
    {
        base.Initialise(primaryPlayer);
        this.selectedOption = MainMenu.MenuOptions.PlayGame;
    }

    public override void Draw(SpriteBatch spriteBatch)
    {
        this.DrawBackground(spriteBatch, Background.Title);
        
        // The option block takes three sevenths of the screen height, split into three equal rows.
        // On a 720-pixel viewport that is 2160 / 7 = 308 pixels, with 308 / 3 = 102 pixels between
        // rows.
        int optionsHeight = 3 * spriteBatch.GraphicsDevice.Viewport.Height / 7;
        int spacing = optionsHeight / 3;

        // The block is anchored so it ends at the bottom border: top = height − border Y − block
        // height.
        int optionsTop = spriteBatch.GraphicsDevice.Viewport.Height - (int) this.ScreenBorder.Y - optionsHeight;
        int centreX = spriteBatch.GraphicsDevice.Viewport.Width / 2;
        
        for (int index = 0; index < MenuOptionsCount; ++index)
        {
            if (index == (int) this.selectedOption)
            {
                string optionName = this.GetOptionName((MainMenu.MenuOptions) index);
                this.DrawCentred(spriteBatch, optionName, centreX, optionsTop + index * spacing, this.DefaultSelectedColor);
                // The A-button icon is drawn 100 pixels right of centre, on the selected row only,
                // as the confirm prompt.
                this.DrawCenteredSprite(spriteBatch, SpriteManager.Sprite(Buttons.A), new Vector2(centreX + 100, optionsTop + index*spacing), Color.White);
            }
            else
                this.DrawCentred(spriteBatch, this.GetOptionName((MainMenu.MenuOptions) index), centreX,  optionsTop + index * spacing, this.DefaultTextColor);
        }
        // The Buy Game helper is drawn only in trial mode.
        if (!Guide.IsTrialMode)
            return;
        this.DrawInputHelper(spriteBatch, Buttons.Y, "Buy Game", 0);
    }

    protected override void OnBackReleased(PlayerIndex index)
    {
        // Only the controlling pad may leave this menu. Back returns the game to the Initialising
        // state.
        if (index != this.mainController)
            return;
        this.ChangeScreen(GameState.Initialising);
        SfxManager.PlaySound(Sfx.Back);
    }

    protected override void OnAReleased(PlayerIndex index)
    {
        if (index != this.mainController)
            return;
        // Each option plays its sound and then changes state, and Quit uses the Back sound. The
        // default case throws, so any new MenuOptions value needs its own case here.
        switch (this.selectedOption)
        {
            case (MainMenu.MenuOptions.PlayGame):
                SfxManager.PlaySound(Sfx.Select);
                this.ChangeScreen(GameState.GameSelect);

                break;
            case (MainMenu.MenuOptions.Help):
                SfxManager.PlaySound(Sfx.Select);
                this.ChangeScreen(GameState.Help);

                break;
            case (MainMenu.MenuOptions.Quit):
                SfxManager.PlaySound(Sfx.Back);
                this.ChangeScreen(GameState.Quitting);

                break;
            default:
                throw new Exception("Unhandled menu option");
        }
    }

    protected override void OnBigButtonReleased(PlayerIndex index)
    {
        // The big button behaves exactly like A, including the controlling-pad check.
        this.OnAReleased(index);
    }

    protected override void OnYReleased(PlayerIndex index)
    {
        // Purchase is offered only in trial mode and only while the Guide is not already showing;
        // otherwise the fail sound plays. Any pad may press Y here, not just the controlling one.
        if (!Guide.IsTrialMode || Guide.IsVisible)
        {
            SfxManager.PlaySound(Sfx.SelectFail);
        }
        else
        {
            Profile profile = ProfileManager.Profile(index);
            // A pad with no profile cannot buy, so it gets the fail sound instead.
            if (profile == null)
            {
                SfxManager.PlaySound(Sfx.SelectFail);
            }
            else
            {
                SfxManager.PlaySound(Sfx.Select);
                // If ShowMarketplace throws, the error is reported in a one-button message box
                // that includes the exception text, rather than propagating.
                try
                {
                    Guide.ShowMarketplace(index);
                }
                catch (Exception ex)
                {
                    SfxManager.PlaySound(Sfx.SelectFail);
                    string title = "Buy Game dailed for " + profile.Name;
                    string message = "Unable to purchase the game." + Environment.NewLine + ex.Message;
                    List<string> stringList = new List<string>();
                    stringList.Add("OK");
                    // The box is shown asynchronously with no callback, so nothing waits for the
                    // OK press.
                    Guide.BeginShowMessageBox(title, message, stringList, 0, MessageBoxIcon.Error, null, null);
                }
            }
        }
    }

    protected override void OnBReleased(PlayerIndex index)
    {
        if (index != this.mainController)
            return;
        SfxManager.PlaySound(Sfx.Back);
        // B behaves the same as Back.
        this.ChangeScreen(GameState.Initialising);
    }

    protected override void OnLeftStickUp(PlayerIndex index)
    {
        if (index != this.mainController)
            return;
        // Stick and D-pad move the selection the same way but play different sounds.
        SfxManager.PlaySound(Sfx.Tick);
        this.DoOptionChange(-1);
    }

    protected override void OnDPadUp(PlayerIndex index)
    {
        if (index != this.mainController)
            return;
        SfxManager.PlaySound(Sfx.DPad);
        this.DoOptionChange(-1);
    }

    protected override void OnLeftStickDown(PlayerIndex index)
    {
        if (index != this.mainController)
            return;
        SfxManager.PlaySound(Sfx.Tick);
        this.DoOptionChange(1);
    }

    protected override void OnDPadDown(PlayerIndex index)
    {
        if (index != this.mainController)
            return;
        SfxManager.PlaySound(Sfx.DPad);
        this.DoOptionChange(1);
    }

    private void DoOptionChange(int direction)
    {
        // The step is clamped, not wrapped. Up on Play Game (0) stays at 0, and Down on Quit (2)
        // stays at 2.
        int option = (int) this.selectedOption + direction;
        if (option < 0)
            option = 0;
        if (option > 2)
            option = 2;
        this.selectedOption = (MainMenu.MenuOptions) option;
    }

    /// <summary>
    /// Labels are matched by value, so the case order here need not follow the enum order.
    /// </summary>
    private string GetOptionName(MainMenu.MenuOptions option)
    {
        switch (option)
        {
            case (MainMenu.MenuOptions.PlayGame):
                return "Play Game";
            case (MainMenu.MenuOptions.Quit):
                return "Quit";
            case (MainMenu.MenuOptions.Help):
                return "Help";
            default:
                return "Unknown";
        }
    }

    /// <summary>
    /// The values 0 to 2 are also the row indices in Draw and the clamp bounds in DoOptionChange,
    /// so this order sets the on-screen order.
    /// </summary>
    private enum MenuOptions
    {
        PlayGame,
        Help,
        Quit,
    }
}
