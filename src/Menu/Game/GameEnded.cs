/*
 * Shows the end-of-quest screen using the quest's name, background and final message, which
 * Initialise copies out of the QuestResults. Draw then renders only that stored state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using QuizQuest.Content;
using QuizQuest.Core;
using QuizQuest.Game;
using QuizQuest.Game.Quests;

namespace QuizQuest.Menu.Game
{
	public class GameEnded : MenuBase
	{
		private string questName;
		private string finalMessage;
        private Background background;

		/// <summary>
		/// Initialises the screen
		/// </summary>
		public void Initialise(PlayerIndex primaryPlayer, QuestResults results)
		{
			// The base Initialise is called first so the screen responds to the primary player
			// given here.
			base.Initialise(primaryPlayer);

			this.questName 		= results.Quest.Name;
            this.finalMessage = results.Message;
            this.background = results.Quest.Background;
		}

		/// <summary>
		/// Draws the menu
		/// </summary>
		public override void Draw(SpriteBatch spriteBatch)
		{
			DrawBackground(spriteBatch, background);
            DrawTitle(spriteBatch, questName, DefaultTitleColor);
			// The message is centred on the middle of the screen and wrapped to three quarters of
			// the viewport width.
			DrawCenteredBlock(spriteBatch, finalMessage, new Vector2(ScreenPositionCentreX(spriteBatch), spriteBatch.GraphicsDevice.Viewport.Height / 2), (int)(spriteBatch.GraphicsDevice.Viewport.Width *.75f), Fonts.MenuMain, DefaultTextColor);
            DrawInputHelper(spriteBatch, Buttons.B, "Menu", 0);
		}

		/// <summary>
		/// Start is ignored on this screen
		/// </summary>
		protected override void OnStartReleased(PlayerIndex index)
		{
		}
	}
}
