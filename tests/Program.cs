using System.Diagnostics;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using QuizQuest.Core;
using Xunit;

namespace QuizQuest.Tests
{
    /// <summary>
    /// Quitting ends the game's Run, so each quitting test drives a game in a process of its own:
    /// this program, started with the scenario's name.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var host = GameHost.Shared;
            if (args[0] == "main-menu-quit")
            {
                host.Press(PlayerIndex.One, Buttons.Start);
                GameHost.WaitFor(() => host.State == GameState.MainMenu);
                host.Press(PlayerIndex.One, Buttons.DPadDown);
                host.Press(PlayerIndex.One, Buttons.DPadDown);
                QuitWith(host, Buttons.A);
            }
            else
            {
                QuitWith(host, Buttons.Back);
            }
        }

        private static void QuitWith(GameHost host, Buttons button)
        {
            host.Hold(PlayerIndex.One, button, true);
            host.Frames(10);
            host.Hold(PlayerIndex.One, button, false);
            GameHost.WaitFor(() => host.Ended);
            Assert.Equal(GameState.Quitting, host.State);
        }

        /// <summary>
        /// Runs the scenario in a new process and says whether its game quit.
        /// </summary>
        public static bool Quits(string scenario)
        {
            var start = new ProcessStartInfo("dotnet", "exec \"" + Assembly.GetExecutingAssembly().Location + "\" " + scenario);
            using var process = Process.Start(start);
            return process.WaitForExit(60000) && process.ExitCode == 0;
        }
    }
}
