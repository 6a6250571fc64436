/*
 * Checks the shared game's startup. The state must have moved past Initialising, and every
 * background, font, button sprite and pad sprite must be loaded. The quest loader must turn the
 * six quest files into six quests sorted by name, three of them quizzes, two open in trial mode,
 * and each with rounds.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using QuizQuest.Content;
using QuizQuest.Core;
using QuizQuest.Game.Quests;
using Xunit;

namespace QuizQuest.Tests
{
    [Collection("Game")]
    public class StartupTests
    {
        [Fact]
        public void StartingTheGameLoadsEveryAssetAndReachesTheStartMenu()
        {
            var host = GameHost.Shared;

            Assert.NotEqual(GameState.Initialising, host.State);
            foreach (var background in new[] { Background.Main, Background.Halloween, Background.Title, Background.Aeski, Background.LockedRoom })
                Assert.NotNull(BackgroundManager.BG(background));
            // The loaded fonts must be exactly these two, in this order.
            Assert.Equal(new[] { Fonts.MenuTitle, Fonts.MenuMain }, FontManager.LoadedFonts);
            foreach (var button in new[] { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Start })
                Assert.NotNull(SpriteManager.Sprite(button));
            for (var index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
                Assert.NotNull(SpriteManager.Sprite(index));
            // The sound and music loaders are called again here and must return 7 and 8.
            Assert.Equal(7, SfxManager.LoadSfx(host.Game));
            Assert.Equal(8, MusicManager.LoadMusic(host.Game));
        }

        [Fact]
        public void TheSixFilesLoadIntoSixQuestsSortedByName()
        {
            var quests = new QuestFileLoader().LoadQuestFiles(GameHost.Shared.Game);

            Assert.Equal(new[] { "Adventures in Text", "Demon School", "Gamers Quiz", "Halloween Quiz", "International Quiz", "The Locked Room" }, quests.Select(q => q.Name));
            Assert.Equal(new[] { false, false, true, true, true, false }, quests.Select(QuizTryCast.IsQuiz));
            Assert.Equal(new[] { "Halloween Quiz", "The Locked Room" }, quests.Where(q => q.TrialEnabled).Select(q => q.Name));
            Assert.All(quests, q => Assert.NotEmpty(q.Rounds));
        }
    }
}
