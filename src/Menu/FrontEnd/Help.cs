/*
 * Shows a fixed help text over the main background and returns to the main menu when the main
 * controller presses B or Back.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using QuizQuest.Content;
using QuizQuest.Core;

namespace QuizQuest.Menu.FrontEnd
{
    public class Help : MenuBase
    {
        /// <summary>
        /// The [NL] markers stay in the string as written and reach DrawBlock unchanged.
        /// </summary>
        private const string HelpSummary = "There are two types of games; Quests and Quizzes.[NL][NL]Both modes are intended to for co-operative play but can be played solo.[NL][NL]If you fail to agree as a group then one of the provided answers will be chosen at random![NL][NL]Points are awarded to the group for the correct answer. In quizzes players get points for correct answers and agreeing with the group.";

        public override void Initialise(PlayerIndex primaryPlayer)
        {
            base.Initialise(primaryPlayer);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawBackground(spriteBatch, Background.Main);
            DrawTitle(spriteBatch, "Help", DefaultTitleColor);

            // The block starts at one sixth of the viewport width and spans two thirds of it,
            // leaving equal margins; at 1200 pixels that is x 200 with width 800.
            DrawBlock(spriteBatch, HelpSummary, new Vector2(spriteBatch.GraphicsDevice.Viewport.Width/6, TopNormalText), 2 * spriteBatch.GraphicsDevice.Viewport.Width / 3, Fonts.MenuMain, DefaultTextColor);

            DrawInputHelper(spriteBatch, Buttons.B, "Menu", 0);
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
        /// B takes the same path as Back.
        /// </summary>
        protected override void OnBReleased(PlayerIndex index)
        {
            OnBackReleased(index);
        }
    }
}
