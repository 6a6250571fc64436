/*
 * Drives the start screen, main menu, help, game select, lobby, a quest and a quiz with pad
 * presses, and checks state changes and screen fields read by name. Each test first leads the game
 * to the screen it needs. xUnit runs the tests of one collection one at a time, so presses from
 * different tests never interleave. The two quitting cases run in a separate process through
 * Program.Quits, because quitting ends the game's run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using QuizQuest.Core;
using QuizQuest.Game;
using QuizQuest.Game.Quests;
using QuizQuest.Menu.FrontEnd;
using QuizQuest.Menu.Game;
using QuizQuest.Players;
using Xunit;

namespace QuizQuest.Tests
{
    /// <summary>
    /// Each screen's job, played with the stand-in pads on the one game of this process.
    /// </summary>
    [Collection("Game")]
    public class ScreenTests : GameTests
    {
        [Fact]
        public void StartOnAPadMakesItTheMainPlayerAndOpensTheMainMenu()
        {
            // Restart returns to the start screen, where the Start press, here from pad Two, picks
            // the main player.
            host.Restart();
            host.Press(Two, Buttons.Start);

            Wait(GameState.MainMenu);
            Assert.Equal(Two, host.Game.Field<ProfileManager>("playerManager").MainPlayerIndex);
        }

        [Fact]
        public void BackOnTheStartScreenQuitsTheGame()
        {
            // "start-back" holds Back on pad One. A zero exit code within a minute means the state
            // check inside that process passed after quitting.
            Assert.True(Program.Quits("start-back"));
        }

        [Fact]
        public void TheMainMenuMovesBetweenItsOptionsForTheMainPadOnly()
        {
            host.ToMainMenu();

            // The option index stays within 0 to 2: Up at the top and a third Down at the bottom
            // change nothing. The stick moves it as well, up for a positive second value and down
            // for a negative one.
            host.Press(One, Buttons.DPadUp);
            Assert.Equal(0, MainMenuOption);
            host.Press(One, Buttons.DPadDown);
            host.Press(One, Buttons.DPadDown);
            host.Press(One, Buttons.DPadDown);
            Assert.Equal(2, MainMenuOption);
            host.Stick(One, 0, 1);
            Assert.Equal(1, MainMenuOption);
            // Pad Two's Down and A neither move the option nor choose it.
            host.Press(Two, Buttons.DPadDown);
            host.Press(Two, Buttons.A);
            Assert.Equal(1, MainMenuOption);
            Assert.Equal(GameState.MainMenu, host.State);
            host.Stick(One, 0, -1);
            Assert.Equal(2, MainMenuOption);
        }

        [Fact]
        public void BOnTheMainMenuReturnsToTheStartScreenWithTheMenusRebuilt()
        {
            host.ToMainMenu();
            var menu = host.Game.Field<MainMenu>("mainMenu");

            // Going back rebuilds the menus, so the field then holds a new MainMenu object.
            host.Press(One, Buttons.B);

            Wait(GameState.StartMenu);
            Assert.NotSame(menu, host.Game.Field<MainMenu>("mainMenu"));
        }

        [Fact]
        public void QuitOnTheMainMenuExitsTheGame()
        {
            // "main-menu-quit" moves down twice to the last option and presses A there.
            Assert.True(Program.Quits("main-menu-quit"));
        }

        [Fact]
        public void HelpOpensFromTheMainMenuAndBackReturnsToIt()
        {
            host.ToMainMenu();
            host.Press(One, Buttons.DPadDown);
            host.Press(One, Buttons.A);
            Wait(GameState.Help);

            // Help answers only the main pad and closes on either Back or B.
            host.Press(Two, Buttons.Back);
            Assert.Equal(GameState.Help, host.State);
            host.Press(One, Buttons.Back);
            Wait(GameState.MainMenu);
            host.Press(One, Buttons.DPadDown);
            host.Press(One, Buttons.A);
            Wait(GameState.Help);
            host.Press(One, Buttons.B);
            Wait(GameState.MainMenu);
        }

        [Fact]
        public void GameSelectShowsTheQuestsInNameOrderWithTheirCheckpoints()
        {
            host.ToMainMenu();
            host.Press(One, Buttons.A);
            Wait(GameState.GameSelect);
            var select = GameSelect;
            Assert.Equal(new[] { "Adventures in Text", "Demon School", "Gamers Quiz", "Halloween Quiz", "International Quiz", "The Locked Room" }, select.Field<List<Quest>>("loadedQuests").Select(q => q.Name));

            // Left on the first quest and Right past the last leave the index at 0 and 5; the list
            // does not wrap.
            host.Press(One, Buttons.DPadLeft);
            Assert.Equal(0, select.Field<int>("selectedQuest"));
            // Adventures in Text has no checkpoints.
            host.Press(One, Buttons.Y);
            Assert.False(select.Field<bool>("showCheckpoints"));
            for (var i = 0; i < 6; i++)
                host.Press(One, Buttons.DPadRight);
            Assert.Equal(5, select.Field<int>("selectedQuest"));

            // The Locked Room, at index 5, has checkpoints, so Y opens its list. Two Downs stop at
            // index 1, and Y closes the list again.
            host.Press(One, Buttons.Y);
            Assert.True(select.Field<bool>("showCheckpoints"));
            host.Press(One, Buttons.DPadDown);
            host.Press(One, Buttons.DPadDown);
            Assert.Equal(1, select.Field<int>("selectedCheckpoint"));
            host.Press(One, Buttons.DPadUp);
            Assert.Equal(0, select.Field<int>("selectedCheckpoint"));
            host.Press(One, Buttons.Y);
            Assert.False(select.Field<bool>("showCheckpoints"));

            host.Press(One, Buttons.B);
            Wait(GameState.MainMenu);
        }

        [Fact]
        public void GameSelectRefusesALockedQuestInTrialModeAndOpensTheLobbyForATrialOne()
        {
            host.ToMainMenu();
            host.Press(One, Buttons.A);
            Wait(GameState.GameSelect);
            while (GameSelect.Field<int>("selectedQuest") > 0)
                host.Press(One, Buttons.DPadLeft);
            // Index 1 is Demon School, which is not trial enabled, so A keeps the game on this
            // screen.
            host.Press(One, Buttons.DPadRight);

            host.Press(One, Buttons.A);
            Assert.Equal(GameState.GameSelect, host.State);

            host.Press(One, Buttons.B);
            Wait(GameState.MainMenu);
            // Checkpoint index 1 of The Locked Room makes round 4 the starting round.
            ToLobby("The Locked Room", 1);
            Assert.Equal("The Locked Room", host.Game.Field<Quest>("currentQuest").Name);
            Assert.Equal(4, host.Game.Field<int>("startingRound"));
        }

        [Fact]
        public void TheLobbyStartsTheQuestForExactlyThePadsThatAreReady()
        {
            host.ToMainMenu();
            ToLobby("Halloween Quiz");
            var ready = host.Game.Field<ControllerSelect>("controllerSelect").Field<Dictionary<PlayerIndex, bool>>("players");

            // Only the main pad starts ready, and A toggles a pad. Two's second A and One's A
            // leave nobody ready, so Start then does nothing.
            Assert.Equal(new[] { true, false, false, false }, ready.Values);
            host.Press(Two, Buttons.A);
            Assert.True(ready[Two]);
            host.Press(Two, Buttons.A);
            host.Press(One, Buttons.A);
            Assert.False(ready[Two] || ready[One]);
            host.Press(One, Buttons.Start);
            Assert.Equal(GameState.ControllerSelect, host.State);

            host.Press(Three, Buttons.A);
            host.Press(Two, Buttons.A);
            // Start counts only from the main pad, and that pad need not be ready itself: the
            // players are just Two and Three.
            host.Press(Two, Buttons.Start);
            Assert.Equal(GameState.ControllerSelect, host.State);
            host.Press(One, Buttons.Start);

            Wait(GameState.GameQuestion);
            Assert.Equal(new[] { Two, Three }, GameManager.Field<Dictionary<PlayerIndex, Player>>("players").Keys);
        }

        [Fact]
        public void AQuestTakesOneOfferedVoteAPadAndItsItemsChangeTheAnswersOffered()
        {
            StartQuest("The Locked Room", 0, One, Two);

            // The door needs the key, so it is not offered yet.
            Assert.Equal(new[] { Buttons.A, Buttons.B }, AwaitAnswering(1));
            // X is not offered, so it casts no vote. A pad's first offered vote stands, so One's
            // later B leaves A in place.
            host.Press(One, Buttons.X);
            Assert.Empty(Votes);
            host.Press(One, Buttons.A);
            host.Press(One, Buttons.B);
            Assert.Equal(Buttons.A, Votes[One]);
            host.Press(Two, Buttons.A);

            // A round with one answer goes on at the first vote, once when both vote in one update.
            AwaitAnswering(2);
            BothVote(Buttons.A);
            // Picking up the key puts it in the inventory, and back in the first room X, the door,
            // is now offered.
            Assert.Equal(new[] { Buttons.A, Buttons.B, Buttons.X }, AwaitAnswering(1));
            Assert.Equal(new[] { "key" }, GameManager.Field<List<string>>("inventory"));
            BothVote(Buttons.X);

            // The corridor uses the key up.
            AwaitAnswering(4);
            BothVote(Buttons.B);
            // With the key used up, the door is gone again, and B ends the quest.
            Assert.Equal(new[] { Buttons.A, Buttons.B }, AwaitAnswering(1));
            BothVote(Buttons.B);

            Wait(GameState.GameResult);
            Assert.StartsWith("A guard hears you", ResultMessage);
        }

        [Fact]
        public void AQuestStartedFromALaterCheckpointStartsThereAndCanBeCompleted()
        {
            // Checkpoint index 1 starts at round 4, where A escapes.
            StartQuest("The Locked Room", 1, One, Two);

            AwaitAnswering(4);
            BothVote(Buttons.A);

            Wait(GameState.GameResult);
            Assert.EndsWith("You escaped!", ResultMessage);
        }

        [Fact]
        public void BackByTheMainPadLeavesTheQuestForTheResultsScreenWhoseBReturnsToTheMainMenu()
        {
            StartQuest("The Locked Room", 0, One, Two);
            AwaitAnswering(1);

            // Only the main pad's Back leaves the quest, and only its B leaves the results screen.
            host.Press(Two, Buttons.Back);
            Assert.Equal(GameState.GameQuestion, host.State);
            host.Press(One, Buttons.Back);

            Wait(GameState.GameResult);
            Assert.Equal("You quit the game you quitting quitter.", ResultMessage);
            host.Press(Two, Buttons.B);
            Assert.Equal(GameState.GameResult, host.State);
            host.Press(One, Buttons.B);
            Wait(GameState.MainMenu);
        }

        [Fact]
        public void AQuizAsksItsQuestionsOnceAndScoresTheGroupAndThePlayers()
        {
            QuestResults results = null;
            StartQuest("Halloween Quiz", 0, One, Two, Three);
            GameManager.OnQuestComplete += r => results = r;
            // Pads One to Three vote right (true) or wrong (false) in each of the three rounds.
            var asked = PlayQuiz(new[] { true, true, true }, new[] { true, true, false }, new[] { true, false, false });

            Assert.Equal(3, asked.Distinct().Count());
            // Two rounds of three went right: each player scores a point a right answer and a
            // bonus point for backing the group's right answer.
            Assert.True(results.Success);
            // The group was right in rounds one and two and wrong in round three, so the group
            // score is 2. Player 1 scores 3 right plus 2 bonuses, 5; Player 2 scores 2 plus 2, 4;
            // Player 3 scores 1 plus 1, 2. Two of three shows as 66%, not 67%.
            Assert.Equal(2, results.GroupScore);
            var nl = Environment.NewLine;
            Assert.Equal("66%" + nl + "Not bad!" + nl + nl + "1.  Player 1 [5 points]" + nl + "2.  Player 2 [4 points]" + nl + "3.  Player 3 [2 points]", ResultMessage);
        }
    }
}
