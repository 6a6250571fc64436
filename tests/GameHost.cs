using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using QuizQuest.Core;
using QuizQuest.Stubs;
using Xunit;

namespace QuizQuest.Tests
{
    /// <summary>
    /// Runs the one game of this test process, as Program starts it, on a thread of its own; the
    /// content managers keep content in static fields, so a process can hold only one game.
    /// </summary>
    public sealed class GameHost
    {
        private static readonly Lazy<GameHost> shared = new Lazy<GameHost>(() => new GameHost());
        private readonly ConcurrentQueue<System.Action> actions = new ConcurrentQueue<System.Action>();
        private readonly Dictionary<PlayerIndex, VirtualGamePad> pads = new Dictionary<PlayerIndex, VirtualGamePad>();
        private long frames;

        public static GameHost Shared
        {
            get { return shared.Value; }
        }

        public QuizQuestManager Game { get; private set; }

        public bool Ended { get; private set; }

        private GameHost()
        {
            // QuestFileLoader opens its files relative to the current directory.
            Environment.CurrentDirectory = AppContext.BaseDirectory;
            var created = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                Game = new QuizQuestManager();
                Game.Components.Add(new Driver(this));
                created.Set();
                Game.Run();
                Ended = true;
            });
            thread.IsBackground = true;
            thread.Start();
            created.Wait();
            // Four virtual pads, read as PlayerIndex One to Four in attach order: the game registers
            // each before the next is attached.
            for (var index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
            {
                var pad = index;
                OnGameThread(() => pads[pad] = VirtualGamePad.Attach());
                Frames(2);
            }
            WaitFor(() => State == GameState.StartMenu, 60);
        }

        /// <summary>
        /// Holds the button for a little game time: face buttons act on release, the D-pad on press.
        /// </summary>
        public void Press(PlayerIndex pad, Buttons button)
        {
            PressTogether(button, pad);
        }

        /// <summary>
        /// Presses and releases the button on every given pad in the same updates.
        /// </summary>
        public void PressTogether(Buttons button, params PlayerIndex[] together)
        {
            OnGameThread(() => Array.ForEach(together, pad => pads[pad].Set(button, true)));
            Frames(10);
            OnGameThread(() => Array.ForEach(together, pad => pads[pad].Set(button, false)));
            Frames(3);
        }

        public void Hold(PlayerIndex pad, Buttons button, bool down)
        {
            OnGameThread(() => pads[pad].Set(button, down));
        }

        public void Stick(PlayerIndex pad, float x, float y)
        {
            OnGameThread(() => pads[pad].SetLeftStick(x, y));
            Frames(3);
            OnGameThread(() => pads[pad].SetLeftStick(0, 0));
            Frames(3);
        }

        /// <summary>
        /// Back to the start screen with the game's objects rebuilt, as the main menu's Back does.
        /// </summary>
        public void Restart()
        {
            OnGameThread(() => Game.GetType().GetMethod("OnNewGameState", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Game, new object[] { GameState.Initialising }));
            WaitFor(() => State == GameState.StartMenu);
        }

        public void ToMainMenu(PlayerIndex main = PlayerIndex.One)
        {
            Restart();
            Press(main, Buttons.Start);
            WaitFor(() => State == GameState.MainMenu);
        }

        public GameState State
        {
            get { return Game.Field<GameState>("state"); }
        }

        public static void WaitFor(Func<bool> condition, double seconds = 20)
        {
            var deadline = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < deadline, "Timed out waiting for the game");
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Runs the action on the game's thread, between two of its updates.
        /// </summary>
        public void OnGameThread(System.Action action)
        {
            Exception error = null;
            using var done = new ManualResetEventSlim();
            actions.Enqueue(() =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
                done.Set();
            });
            Assert.True(done.Wait(TimeSpan.FromSeconds(20)), "The game stopped updating");
            if (error != null)
                throw new Exception("Failed on the game thread", error);
        }

        /// <summary>
        /// Lets the game run the given number of updates.
        /// </summary>
        public void Frames(int count)
        {
            long target = Interlocked.Read(ref frames) + count;
            WaitFor(() => Interlocked.Read(ref frames) >= target);
        }

        private class Driver : GameComponent
        {
            private readonly GameHost host;

            public Driver(GameHost host) : base(host.Game)
            {
                this.host = host;
            }

            public override void Update(GameTime gameTime)
            {
                while (host.actions.TryDequeue(out var action))
                    action();
                Interlocked.Increment(ref host.frames);
            }
        }
    }

    public static class Fields
    {
        /// <summary>
        /// Reads a private field, to see what the game's own code decided.
        /// </summary>
        public static T Field<T>(this object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static void SetField(this object owner, string name, object value)
        {
            owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, value);
        }

        public static object Call(this object owner, string name, params object[] arguments)
        {
            return owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, arguments);
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection
    {
    }
}
