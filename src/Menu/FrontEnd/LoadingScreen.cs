/*
 * Draws the title background with a "Loading" heading, a rotating tip line and a status message
 * from the caller. A tip index is picked at random when the screen is built. Draw picks a new one
 * once the interval has passed, so tips change only while Draw keeps being called. Nothing but the
 * background is drawn until more than one font is loaded.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

using QuizQuest.Core;
using QuizQuest.Content;
using QuizQuest.Players;

namespace QuizQuest.Menu.FrontEnd
{
    public class LoadingScreen : ScreenBase
    {
        /// <summary>
        /// This is the minimum time in milliseconds that one tip stays on screen before Draw picks
        /// another.
        /// </summary>
        const int IntervalMs = 5000;
        int currentMessage;
        DateTime previousMessageTime;
        List<string> loadingMessages;

        public LoadingScreen()
        {
            loadingMessages = new List<string>
            {
                "Developed by DraneNo", 
                "Find more games at draneno.co.uk", 
                "Free PC & mobile games at draneno.co.uk", 
                "Give us a shout on Twitter @DraneNoUK", 
                "Features quizzes as well as quests", 
                "If you don't have any friends you can still play this game.", 
                "You'll be better working together than independently", 
                "Discuss your answers before voting", 
                "Violence should not be used as a debating technique", 
                "Supports Big Button controllers", 
                "I thought this would be very quick and easy to make. I was wrong.", 
                "Alternatively known as Adventures in Typos", 
                "Apologies for the typos and spelling errors",
            };
            // Starting the clock here means the first tip holds for the full interval, measured
            // from construction.
            previousMessageTime = DateTime.Now;
            currentMessage = Randomiser.Int(loadingMessages.Count);
        }

        public void Draw(SpriteBatch spriteBatch, string message)
        {
            DrawBackground(spriteBatch, Background.Title);

            // The check uses wall-clock DateTime.Now rather than game time, so the rotation
            // follows real time whatever the frame rate.
            if (DateTime.Now - previousMessageTime > TimeSpan.FromMilliseconds(IntervalMs))
            {
                currentMessage = Randomiser.Int(loadingMessages.Count);
                previousMessageTime = DateTime.Now;
            }

            // The text is drawn only once more than one font is loaded, so early in loading only
            // the background shows.
            if (FontManager.LoadedFonts.Count > 1)
            {
                DrawCentred(spriteBatch, "Loading", spriteBatch.GraphicsDevice.Viewport.Width / 2, spriteBatch.GraphicsDevice.Viewport.Height / 2, Fonts.MenuTitle, DefaultTitleColor);
                // The tip sits three fifths of the way down the screen, below the centred heading.
                // On a 720-pixel-high viewport the heading is at 360 and the tip at 432.
                DrawCentred(spriteBatch, loadingMessages[currentMessage], spriteBatch.GraphicsDevice.Viewport.Width / 2, (3 * spriteBatch.GraphicsDevice.Viewport.Height) / 5, DefaultTextColor);
                DrawBase(spriteBatch, message, DefaultNoteColor);
            }
        }
    }
}
