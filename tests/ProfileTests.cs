using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using QuizQuest.Core;
using QuizQuest.Menu;
using QuizQuest.Menu.FrontEnd;
using QuizQuest.Players;
using Xunit;

namespace QuizQuest.Tests
{
    /// <summary>
    /// Gamers signed in through the gamer-services stand-in, as the game sees them.
    /// </summary>
    [Collection("Game")]
    public class ProfileTests : GameTests
    {
        private static readonly Color Grey = new Color(128, 128, 128);
        private static readonly Color GuestBlue = new Color(40, 80, 220);
        private static readonly Color HintYellow = new Color(220, 200, 40);

        /// <summary>
        /// Signs the gamer in and waits for the game to fetch the profile, which it returns.
        /// </summary>
        private GamerProfile SignIn(PlayerIndex pad, string gamertag)
        {
            GamerProfile profile = null;
            host.OnGameThread(() => profile = SignedInGamer.SignIn(pad, gamertag).GetProfile());
            // The ?. covers a pad that has no profile entry yet. WaitFor polls every 10 ms and
            // fails after 20 seconds.
            GameHost.WaitFor(() => ProfileManager.Profile(pad)?.GotProfile == true);
            return profile;
        }

        private void SignOut(params PlayerIndex[] pads)
        {
            host.OnGameThread(() => Array.ForEach(pads, pad => SignedInGamer.SignOut(pad)));
        }

        /// <summary>
        /// Draws the screen as the game does, into an 800x480 picture, and reads one pixel.
        /// </summary>
        private Color Pixel(MenuBase screen, int x, int y)
        {
            // Pixels are stored row by row, so (320, 151) is read at index 151 × 800 + 320 =
            // 121120.
            var pixels = new Color[800 * 480];
            host.OnGameThread(() =>
            {
                var device = host.Game.GraphicsDevice;
                using var target = new RenderTarget2D(device, 800, 480);
                using var batch = new SpriteBatch(device);
                device.SetRenderTarget(target);
                batch.Begin();
                screen.Draw(batch);
                batch.End();
                // Puts the back buffer back so that the game's next draw reaches the screen again.
                device.SetRenderTarget(null);
                target.GetData(pixels);
            });
            return pixels[y * 800 + x];
        }

        [Fact]
        public void TheLobbyShowsASignedInPadWithItsProfileAndAnEmptyPadAsAGuest()
        {
            try
            {
                // Rebuilding the menus first means each test starts from the start screen and the
                // main menu, whatever the previous test left.
                host.ToMainMenu();
                var profile = SignIn(Two, "Ada");
                profile.GamerScore = 120;
                profile.Motto = "Hello";
                ToLobby("Halloween Quiz");

                var lobby = host.Game.Field<ControllerSelect>("controllerSelect");
                var shown = ProfileManager.Profile(Two);
                Assert.Equal(("Ada", 120, "Hello"), (shown.Name, shown.GamerScore, shown.Motto));
                // Pad Two's column shows the gamer picture, pad Three's its blue guest icon.
                Assert.Equal(Grey, Pixel(lobby, 320, 151));
                Assert.Equal(GuestBlue, Pixel(lobby, 480, 167));
            }
            finally
            {
                SignOut(Two);
            }
        }

        [Fact]
        public void APadWhoseProfileCannotBeFetchedShowsItsGamertagWithTheGuestIcon()
        {
            try
            {
                host.ToMainMenu();
                // Set before signing in, so the game's profile fetch throws. The helper SignIn is
                // not used here because it waits for GotProfile to become true, which never
                // happens.
                SignedInGamer.ProfilesUnreachable = true;
                host.OnGameThread(() => SignedInGamer.SignIn(Three, "Cy"));
                ToLobby("Halloween Quiz");

                // The gamertag still comes from the sign-in even though no profile could be read.
                Assert.Equal(("Cy", false), (ProfileManager.Profile(Three).Name, ProfileManager.Profile(Three).GotProfile));
                Assert.Equal(GuestBlue, Pixel(host.Game.Field<ControllerSelect>("controllerSelect"), 480, 167));
            }
            finally
            {
                // Reset even on failure, or every later profile fetch would throw.
                SignedInGamer.ProfilesUnreachable = false;
                SignOut(Three);
            }
        }

        [Fact]
        public void QuizResultsRankASignedInPlayerByGamertag()
        {
            try
            {
                SignIn(One, "Ada");
                StartQuest("Halloween Quiz", 0, One, Two);

                // Three rounds, with both pads choosing the right answer in each.
                PlayQuiz(new[] { true, true }, new[] { true, true }, new[] { true, true });

                // With both players on 6 points, pad One is expected to be listed by its gamertag
                // and pad Two under its default name.
                Assert.EndsWith("1.  Ada [6 points]" + Environment.NewLine + "2.  Player 2 [6 points]", ResultMessage);
            }
            finally
            {
                SignOut(One);
            }
        }

        [Fact]
        public void OnlyTheMainPlayerSigningOutReturnsToTheStartScreen()
        {
            try
            {
                // A main player of an earlier visit to the menus is no longer the main player.
                host.ToMainMenu(Two);
                host.ToMainMenu(One);
                SignIn(One, "Ada");
                SignIn(Two, "Bo");
                var menu = host.Game.Field<MainMenu>("mainMenu");

                // Pad Two is not the main player, so ten updates later the game must still be on
                // the main menu.
                SignOut(Two);
                host.Frames(10);
                Assert.Equal(GameState.MainMenu, host.State);

                SignOut(One);
                Wait(GameState.StartMenu);
                // A new MainMenu object shows that the game's objects were rebuilt, not just that
                // the screen changed.
                Assert.NotSame(menu, host.Game.Field<MainMenu>("mainMenu"));
            }
            finally
            {
                SignOut(One, Two);
            }
        }

        [Fact]
        public void BuyGameInTrialModeReportsThatTheMarketplaceCannotBeReached()
        {
            var output = new StringWriter();
            var console = Console.Out;
            try
            {
                host.ToMainMenu();
                var menu = host.Game.Field<MainMenu>("mainMenu");
                // The yellow Y hint stands above the bottom right corner in trial mode only.
                Assert.Equal(HintYellow, Pixel(menu, 724, 414));
                // Leaving trial mode should remove the hint. It is restored before any button is
                // pressed.
                Guide.IsTrialMode = false;
                Assert.NotEqual(HintYellow, Pixel(menu, 724, 414));
                Guide.IsTrialMode = true;

                Console.SetOut(output);
                host.Press(Two, Buttons.Y);
                // With pad Two not signed in, Y must bring up no message box at all.
                Assert.Equal("", output.ToString());

                SignIn(Two, "Bo");
                host.Press(Two, Buttons.Y);
                Assert.Contains("Bo" + Environment.NewLine + "Unable to purchase the game." + Environment.NewLine + "No marketplace can be reached.", output.ToString());
                // The failed purchase must neither leave trial mode nor change the screen.
                Assert.True(Guide.IsTrialMode);
                Assert.Equal(GameState.MainMenu, host.State);
            }
            finally
            {
                Guide.IsTrialMode = true;
                Console.SetOut(console);
                SignOut(Two);
            }
        }
    }
}
