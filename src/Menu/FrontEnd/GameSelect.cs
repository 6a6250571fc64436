/*
 * Lets the main controller browse the loaded quests one at a time, read a quest's description or
 * its list of checkpoints, and start it. Left and right change the quest in the description view,
 * up and down move through checkpoints in the checkpoint view, and Y switches views when the quest
 * has checkpoints. Both indices are clamped to their lists rather than wrapping. Pressing A or the
 * big button sends the quest and a starting round ID out through OnQuestSelected. In trial mode,
 * quests that are not trial-enabled cannot be started and their checkpoints cannot be browsed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using QuizQuest.Content;
using QuizQuest.Core;
using QuizQuest.Game;
using QuizQuest.Game.Quests;

namespace QuizQuest.Menu.FrontEnd
{
	public class GameSelect : MenuBase
	{
		/// <summary>
		/// Raised with the chosen quest and the RoundId of the selected checkpoint, or -1 when the
		/// quest has no checkpoints.
		/// </summary>
		public event Action<Quest, int> OnQuestSelected;

		/// <summary>
		/// The list of loaded quests from the main class
		/// </summary>
		private List<Quest> loadedQuests = new List<Quest>();

		/// <summary>
		/// The index of the selected quest
		/// </summary>
		private int selectedQuest = 0;

        /// <summary>
        /// Are we currently showing checkpoints (or quest detail) for the currently selected quest?
        /// </summary>
        private bool showCheckpoints = false;

        /// <summary>
        /// The selected checkpoint
        /// </summary>
        private int selectedCheckpoint = 0;

		/// <summary>
		/// Initialises the game select screen with the all quests
		/// </summary>
		public void Initialise(PlayerIndex primaryPlayer, List<Quest> quests)
		{
			Initialise(primaryPlayer);

			// The caller's list is stored as given. Draw and every handler index it with
			// selectedQuest, so it must not be empty. selectedQuest is not reset here, so
			// reopening the screen keeps the previous quest selected.
			loadedQuests = quests;
            // Starting in the description view with the first checkpoint keeps selectedCheckpoint
            // valid for whichever quest is shown.
            this.showCheckpoints = false;
            this.selectedCheckpoint = 0;
		}

		/// <summary>
		/// Draws the game selection menu
		/// </summary>
		public override void Draw(SpriteBatch spriteBatch)
		{
            DrawBackground(spriteBatch, Background.Main);

			// Draw Title
			this.DrawTitle(spriteBatch, loadedQuests[selectedQuest].Name, DefaultTitleColor);

            if (this.showCheckpoints)
            {
                int currentY = this.TopNormalText;
                // The trial check is repeated in both views, so a blocked quest shows an error in
                // place of its checkpoints or its description.
                if (Guide.IsTrialMode && !loadedQuests[selectedQuest].TrialEnabled)
                {
                    this.DrawCentred(spriteBatch, "Checkpoints not available in Trial mode", spriteBatch.GraphicsDevice.Viewport.Width / 2, this.TopNormalText, DefaultErrorColor);
                }
                else
                {
                    spriteBatch.DrawString(FontManager.Font(Fonts.MenuMain), "Select a starting point", new Vector2(spriteBatch.GraphicsDevice.Viewport.Width / 3, currentY), DefaultTextColor);
                    // Numbering on screen starts at 1 while selectedCheckpoint starts at 0. With
                    // selectedCheckpoint 2, the third line, "3. ...", is highlighted.
                    int currentCheckpoint = 1;
                    foreach (Checkpoint checkpoint in loadedQuests[selectedQuest].Checkpoints)
                    {
                        // Each checkpoint is drawn 30 pixels below the one before, so the first
                        // sits 30 pixels under the heading.
                        currentY += 30;
                        Color colour = (currentCheckpoint == this.selectedCheckpoint + 1) ? DefaultSelectedColor : DefaultTextColor;
                        spriteBatch.DrawString(FontManager.Font(Fonts.MenuMain), currentCheckpoint.ToString() + ". " + checkpoint.Text, new Vector2(spriteBatch.GraphicsDevice.Viewport.Width / 3, currentY), colour);
                        currentCheckpoint++;
                    }
                }
            }
            else
            {
                if (Guide.IsTrialMode && !loadedQuests[selectedQuest].TrialEnabled)
                {
                    this.DrawCentred(spriteBatch, "Not available in Trial mode", spriteBatch.GraphicsDevice.Viewport.Width / 2, this.TopNormalText, DefaultErrorColor);
                }
                else
                {
                    // Draw Quest description (just text from Office box)
                    DrawBlock(spriteBatch, loadedQuests[selectedQuest].Description, new Vector2(spriteBatch.GraphicsDevice.Viewport.Width / 4, this.TopNormalText), spriteBatch.GraphicsDevice.Viewport.Width/2, Fonts.MenuMain, DefaultTextColor);
                }
            }

            // Input helpers
            DrawInputHelper(spriteBatch, Buttons.A, "Select", 0);
            DrawInputHelper(spriteBatch, Buttons.B, "Back", 1);
			// The Y helper only appears when Y can do something, and its label names the view Y
			// will switch to.
			if (loadedQuests[selectedQuest].Checkpoints.Count > 0)
			{
                if (showCheckpoints)
                {
                    DrawInputHelper(spriteBatch, Buttons.Y, "Info", 2);
                }
                else
                {
                    DrawInputHelper(spriteBatch, Buttons.Y, "Checkpoints", 2);
                }
			}
		}

		/// <summary>
		/// Called from the base class when A has been pressed, decides what
		/// happens for each option on the menu
		/// </summary>
		protected override void OnAReleased(PlayerIndex index)
		{
			if (index != this.mainController)
			{
				return;
			}

            // This blocks starting a quest that is not trial-enabled in trial mode, whichever view
            // is showing.
            if (Guide.IsTrialMode && !loadedQuests[selectedQuest].TrialEnabled)
			{
				SfxManager.PlaySound(Sfx.SelectFail);
				return;
			}
            
			SfxManager.PlaySound(Sfx.Select);

			// Start the game
			int checkpoint = (loadedQuests[selectedQuest].Checkpoints.Count > 0) ? loadedQuests[selectedQuest].Checkpoints[this.selectedCheckpoint].RoundId : -1;
			// If the player never opened the checkpoint view, selectedCheckpoint is still 0, so a
			// quest with checkpoints starts from its first checkpoint's round.
			this.OnQuestSelected(loadedQuests[selectedQuest], checkpoint);
			// The event is raised before the menu exits.
			ExitMenu();
		}

		protected override void OnBigButtonReleased(PlayerIndex index)
		{
			OnAReleased(index);
		}

		/// <summary>
		/// Back to main menu
		/// </summary>
		protected override void OnBReleased(PlayerIndex index)
		{
			if (index != mainController)
			{
				return;
			}

			SfxManager.PlaySound(Sfx.Back);
			ChangeScreen(GameState.MainMenu);
		}

        /// <summary>
        /// Y was released, the controller wants to view checkpoints
        /// </summary>
        protected override void OnYReleased(PlayerIndex index)
        {
            if (index != this.mainController)
            {
                return;
            }

            if (loadedQuests[selectedQuest].Checkpoints.Count == 0)
            {
                // no checkpoints
                SfxManager.PlaySound(Sfx.SelectFail);
                return;
            }
            SfxManager.PlaySound(Sfx.Select);
            // This is only reached when the quest has checkpoints, so the checkpoint view is never
            // shown for a quest without any.
            this.showCheckpoints = !this.showCheckpoints;
        }

        protected override void OnLeftStickLeft(PlayerIndex index)
        {
            if (index != this.mainController)
            {
                return;
            }

            SfxManager.PlaySound(Sfx.Tick);
            // The stick uses the Tick sound and the D-pad uses the DPad sound. The sound plays
            // even when DoOptionChange ignores the move because the checkpoint view is open.
            this.DoOptionChange(-1);
        }

        protected override void OnDPadLeft(PlayerIndex index)
		{
            if (index != this.mainController)
            {
                return;
            }

			SfxManager.PlaySound(Sfx.DPad);
			this.DoOptionChange(-1);
		}

        protected override void OnLeftStickRight(PlayerIndex index)
        {
            if (index != this.mainController)
            {
                return;
            }
            
            SfxManager.PlaySound(Sfx.Tick);
            this.DoOptionChange(1);
        }

		protected override void OnDPadRight(PlayerIndex index)
		{
            if (index != this.mainController)
            {
                return;
            }
            
            SfxManager.PlaySound(Sfx.DPad);
			this.DoOptionChange(1);
		}

        protected override void OnLeftStickUp(PlayerIndex index)
        {
            if (index != this.mainController)
            {
                return;
            }

            // Up and down only do something in the checkpoint view.
            if (showCheckpoints)
            {
                SfxManager.PlaySound(Sfx.DPad);
                this.DoCheckpointChange(-1);
            }
        }

		protected override void OnDPadUp(PlayerIndex index)
		{
            if (index != this.mainController)
            {
                return;
            }

            if (showCheckpoints)
            {
                SfxManager.PlaySound(Sfx.DPad);
                this.DoCheckpointChange(-1);
            }
		}

        protected override void OnLeftStickDown(PlayerIndex index)
        {
            if (index != this.mainController)
            {
                return;
            }

            if (showCheckpoints)
            {
                SfxManager.PlaySound(Sfx.DPad);
                this.DoCheckpointChange(1);
            }
        }

		protected override void OnDPadDown(PlayerIndex index)
		{
            if (index != this.mainController)
            {
                return;
            }

            if (showCheckpoints)
            {
                SfxManager.PlaySound(Sfx.DPad);
                this.DoCheckpointChange(1);
            }
		}

		/// <summary>
		/// Changes the selected quest
		/// </summary>
		private void DoOptionChange(int direction)
		{
            // The quest cannot change while its checkpoints are shown. Pressing Y to leave that
            // view is needed first.
            if (this.showCheckpoints)
            {
                return;
            }

			selectedQuest += direction;

			// There is no wrapping. With 3 quests at index 2, moving right gives 3, which is
			// clamped back to 2.
			if (selectedQuest < 0)
			{
				selectedQuest = 0;
			}
			if (selectedQuest >= loadedQuests.Count)
			{
				selectedQuest = loadedQuests.Count-1;
			}

            // Each quest has its own checkpoint list, so the index restarts at 0 to stay within
            // the new quest's list.
            this.selectedCheckpoint = 0;
            this.showCheckpoints = false;
		}

        /// <summary>
        /// Changes the selected Checkpoint
        /// </summary>
        private void DoCheckpointChange(int direction)
        {
            if (!this.showCheckpoints)
            {
                return;
            }

            // In trial mode the selection cannot move for a quest that is not trial-enabled, which
            // matches the error Draw shows instead of the list.
            if (Guide.IsTrialMode && !loadedQuests[selectedQuest].TrialEnabled)
            {
                return;
            }

            this.selectedCheckpoint += direction;

            if (this.selectedCheckpoint < 0)
            {
                this.selectedCheckpoint = 0;
            }
            // Moving down from the last of 4 checkpoints gives 4, which is clamped to 3.
            if (this.selectedCheckpoint >= loadedQuests[selectedQuest].Checkpoints.Count)
            {
                this.selectedCheckpoint = loadedQuests[selectedQuest].Checkpoints.Count - 1;
            }
        }
	}
}
