using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using QuizQuest.Core;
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
            WaitFor(() => State == GameState.StartMenu, 60);
        }

        public GameState State
        {
            get { return Field<GameState>(Game, "state"); }
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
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

    [CollectionDefinition("Game")]
    public class GameCollection
    {
    }
}
