/*
 * Runs the lobby screen where up to four controllers mark themselves ready before a game. A
 * dictionary keyed by PlayerIndex holds each slot's ready flag: Initialise rebuilds it with only
 * the primary player ready, A or the big button toggles the presser's flag, and Start from the
 * main controller raises OnGameStart with the ready players and leaves the menu. Draw reads the
 * same flags each frame to show each slot as Ready or Not Ready, and B or Back from the main
 * controller returns to the main menu.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using QuizQuest.Content;
using QuizQuest.Core;
using QuizQuest.Players;

namespace QuizQuest.Menu.FrontEnd
{
    public class ControllerSelect : MenuBase
    {
        public event Action<List<PlayerIndex>> OnGameStart;

        /// <summary>
        /// Until Initialise runs the dictionary is empty, so A presses are ignored and Start finds
        /// no ready players.
        /// </summary>
        private Dictionary<PlayerIndex, bool> players;

        public ControllerSelect()
        {
            players = new Dictionary<PlayerIndex, bool>();
        }

        public override void Initialise(PlayerIndex primaryPlayer)
        {
            base.Initialise(primaryPlayer);

            // Rebuilding rather than clearing discards flags from an earlier visit, so returning
            // to the lobby starts with only the primary player ready.
            players = new Dictionary<PlayerIndex, bool>();

            for (var i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                players.Add(i, i == primaryPlayer);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawBackground(spriteBatch, Background.Main);

            DrawTitle(spriteBatch, "Lobby", DefaultTextColor);

            // Slots sit at one, two, three and four fifths of the viewport width; at 1280 pixels
            // that is x 256, 512, 768 and 1024.
            int lineSeparation = spriteBatch.GraphicsDevice.Viewport.Width / 5;

            int currentX = lineSeparation;

            // Names sit 15 pixels above mid-height, with status 25, gamer score 50 and motto 75
            // pixels below them; each sprite sits wholly above the name with a 10 pixel gap, so at
            // 720 pixels high the name is at y 345.
            int spriteY = spriteBatch.GraphicsDevice.Viewport.Height / 2 - 15;
            const int statusY = 25;
            const int extraY = 50;
            const int mottoY = 75;

            for (var i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                var profile = ProfileManager.Profile(i);

                if(profile == null)
                {
                    var sprite = SpriteManager.Sprite(i);

                    if (players[i])
                    {
                        DrawCenteredSprite(spriteBatch, sprite, new Vector2(currentX, spriteY - sprite.Height - 10));

                        DrawCentred(spriteBatch, "Guest", currentX, spriteY, DefaultSelectedColor);
                        DrawCentred(spriteBatch, "Ready", currentX, spriteY + statusY, DefaultSelectedColor);
                    }
                    else
                    {
                        DrawCenteredSprite(spriteBatch, SpriteManager.Sprite(i), new Vector2(currentX, spriteY - sprite.Height - 10));

                        DrawCentred(spriteBatch, "Guest", currentX, spriteY, DefaultTextColor);
                        DrawCentred(spriteBatch, "Not Ready", currentX, spriteY + statusY, DefaultTextColor);
                    }

                }
                else
                {
                    // With profile data the slot shows its image, gamer score and motto; otherwise
                    // it falls back to the per-index sprite but still shows the profile name.
                    if (profile.GotProfile)
                    {
                        DrawCenteredSprite(spriteBatch, profile.Image, new Vector2(currentX, spriteY - profile.Image.Height - 10));
                        DrawCentred(spriteBatch, profile.GamerScore.ToString(), currentX, spriteY + extraY, DefaultNoteColor);
                        DrawCentred(spriteBatch, profile.Motto, currentX, spriteY + mottoY, DefaultNoteColor);
                    }
                    else
                    {
                        var sprite = SpriteManager.Sprite(i);
                        DrawCenteredSprite(spriteBatch, SpriteManager.Sprite(i), new Vector2(currentX, spriteY - sprite.Height - 10));
                    }


                    if (players[i])
                    {
                        DrawCentred(spriteBatch, profile.Name, currentX, spriteY, DefaultSelectedColor);
                        DrawCentred(spriteBatch, "Ready", currentX, spriteY + statusY, DefaultSelectedColor);
                    }
                    else
                    {
                        DrawCentred(spriteBatch, profile.Name, currentX, spriteY, DefaultTextColor);
                        DrawCentred(spriteBatch, "Not Ready", currentX, spriteY + statusY, DefaultTextColor);
                    }
                }

                currentX += lineSeparation;
            }

            DrawInputHelper(spriteBatch, Buttons.Start, "Start", 0);
            DrawInputHelper(spriteBatch, Buttons.A, "Ready/Unready", 1);
            DrawInputHelper(spriteBatch, Buttons.B, "Back", 2);
        }

        protected override void OnStartReleased(PlayerIndex index)
        {
            // Start presses from any other controller do nothing.
            if (index != mainController)
                return;

            var startingPlayers = new List<PlayerIndex>();

            for (var i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                if (players.ContainsKey(i) && players[i])
                    startingPlayers.Add(i);
            }

            // With nobody ready a fail sound plays and the lobby stays open. OnGameStart needs a
            // subscriber by this point, since raising an event that has none throws
            // NullReferenceException.
            if (startingPlayers.Count > 0)
            {
                OnGameStart(startingPlayers);

                ExitMenu();
            }
            else
            {
                SfxManager.PlaySound(Sfx.SelectFail);
            }
        }

        /// <summary>
        /// Toggles the presser's flag, playing the back sound on unready and that player's vote
        /// sound on ready; an index missing from the dictionary is ignored.
        /// </summary>
        protected override void OnAReleased(PlayerIndex index)
        {
            if (players.ContainsKey(index))
            {
                if (players[index])
                {
                    players[index] = false;

                    SfxManager.PlaySound(Sfx.Back);
                }
                else
                {
                    players[index] = true;

                    SfxManager.PlayVoteSound(index);
                }
            }
        }

        protected override void OnBackReleased(PlayerIndex index)
        {
            if (index == mainController)
            {
                ChangeScreen(GameState.MainMenu);
                SfxManager.PlaySound(Sfx.Back);
            }
        }

        /// <summary>
        /// B and the big button reuse the Back and A handlers.
        /// </summary>
        protected override void OnBReleased(PlayerIndex index)
        {
            OnBackReleased(index);
        }

        protected override void OnBigButtonReleased(PlayerIndex index)
        {
            OnAReleased(index);
        }
    }
}
