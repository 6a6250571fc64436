/*
 * Checks the rules of a round by calling the game's own types directly rather than through the
 * pads. Each GameManager is built against the shared game, and its private fields are filled or
 * read by name through the reflection helpers in Fields. Answer.IsSatisfied is tested with a score
 * and the list of items held. The vote is tested through DetermineAnswer, the scoring through
 * CalculateRoundScore and the private PercentScore property, and the verdict through
 * PercentageHandler.Verdict.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using QuizQuest.Game;
using QuizQuest.Personality;
using QuizQuest.Players;
using Xunit;

namespace QuizQuest.Tests
{
    /// <summary>
    /// The rules a round rests on: which answers can be chosen, the vote, the score and the verdict.
    /// </summary>
    public class GameRulesTests
    {
        [Fact]
        public void AnAnswerNeedsTheScoreInItsRangeAndEveryRequiredItem()
        {
            // An answer with no range or requirements set is expected to accept every score from 0
            // to 100 inclusive and to reject the first value outside on each side.
            var open = new Answer("Open", 1);
            Assert.True(open.IsSatisfied(0, new List<string>()));
            Assert.True(open.IsSatisfied(100, new List<string>()));
            Assert.False(open.IsSatisfied(-1, new List<string>()));
            Assert.False(open.IsSatisfied(101, new List<string>()));

            var locked = new Answer("Locked", 1);
            locked.AddRequirement("key");
            locked.AddRequirement("lamp");
            // Every required item must be held: one of two is not enough, and the order of the
            // held list does not matter.
            Assert.False(locked.IsSatisfied(50, new List<string> { "key" }));
            Assert.True(locked.IsSatisfied(50, new List<string> { "lamp", "key" }));
            // Narrowing the range to 60–100 makes a score of 50 fail even with both items held, so
            // the range and the items are checked together.
            locked.SetScoreRange(60, 100);
            Assert.False(locked.IsSatisfied(50, new List<string> { "lamp", "key" }));
        }

        /// <summary>
        /// Vote i goes to PlayerIndex i, so Manager(B, X, B) gives One→B, Two→X, Three→B, and each
        /// voting pad gets a new Player. The field names must match GameManager's private fields,
        /// or GetField gives null and SetField fails.
        /// </summary>
        private static GameManager Manager(params Buttons[] votes)
        {
            var manager = new GameManager(GameHost.Shared.Game);
            var answers = new Dictionary<PlayerIndex, Buttons>();
            for (var i = 0; i < votes.Length; i++)
                answers.Add((PlayerIndex)i, votes[i]);
            manager.SetField("playerAnswers", answers);
            manager.SetField("players", answers.Keys.ToDictionary(index => index, index => new Player(index)));
            return manager;
        }

        [Fact]
        public void TheMostVotedAnswerWinsAndEachTiedAnswerCanWin()
        {
            // B has two votes against one for X, so B must win every time.
            Assert.Equal(Buttons.B, Manager(Buttons.B, Buttons.X, Buttons.B).Call("DetermineAnswer"));

            var tied = Manager(Buttons.A, Buttons.B);
            // The draw sleeps to pace the reveal, so the draws run side by side.
            var winners = new Buttons[24];
            // All threads call DetermineAnswer on the same manager, and 24 draws are expected to
            // produce both tied answers at least once.
            var threads = Enumerable.Range(0, winners.Length).Select(i => new Thread(() => winners[i] = (Buttons)tied.Call("DetermineAnswer"))).ToList();
            threads.ForEach(thread => thread.Start());
            threads.ForEach(thread => thread.Join());
            Assert.Equal(new[] { Buttons.A, Buttons.B }, winners.Distinct().OrderBy(b => b));
        }

        private static int PercentScore(GameManager manager)
        {
            // PercentScore is a private property, not a field, so Fields.Field cannot read it.
            return (int)typeof(GameManager).GetProperty("PercentScore", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
        }

        [Fact]
        public void TheGroupScoreStopsAtZeroAndThePercentageIsOfTheBestScoresOnOffer()
        {
            var manager = Manager(Buttons.A, Buttons.A);
            var round = new Round(1, "Round", "Choose", RoundType.Normal);
            round.AddAnswer(new Answer("Bad", 0, -5));
            round.AddAnswer(new Answer("Good", 0, 2));
            // Before any round is scored, the percentage is expected to be 100.
            Assert.Equal(100, PercentScore(manager));

            manager.SetField("selectedAnswer", Buttons.A);
            // Both players chose A, worth -5, so the group score would be -5 but is expected to
            // stop at 0.
            manager.Call("CalculateRoundScore", round, Buttons.A);
            Assert.Equal(0, manager.Field<int>("groupScore"));
            Assert.Equal(0, PercentScore(manager));
            // Both players are tied below zero, and either can be the star.
            Assert.Equal(2, Enumerable.Range(0, 50).Select(i => manager.Call("GetStarPlayer")).Distinct().Count());

            // Only pad One now votes, choosing B, worth 2. The group score goes from 0 to 2, and
            // the best on offer over the two rounds is 2 + 2 = 4, so the percentage is 2 / 4 = 50.
            manager.SetField("playerAnswers", new Dictionary<PlayerIndex, Buttons> { { PlayerIndex.One, Buttons.B } });
            manager.SetField("selectedAnswer", Buttons.B);
            manager.Call("CalculateRoundScore", round, Buttons.B);
            Assert.Equal(2, manager.Field<int>("groupScore"));
            Assert.Equal(50, PercentScore(manager));
            // The player lost 5, then won 2 and the bonus point for backing the group's answer.
            Assert.Equal(-2, manager.Field<Dictionary<PlayerIndex, Player>>("players")[PlayerIndex.One].Score);
        }

        [Fact]
        public void TheVerdictFollowsThePercentageBands()
        {
            // Each key is a percentage and its value the expected verdict. The keys sit on both
            // sides of band edges, such as 96 and 95.
            var bands = new Dictionary<int, string>
            {
                { 100, "A perfect score!" }, { 96, "Excellent score!" }, { 95, "A great score!" }, { 90, "Good score!" },
                { 80, "Not bad!" }, { 60, "Okay score" }, { 50, "Poor score" }, { 35, "That was dreadful" }
            };
            foreach (var band in bands)
                Assert.Equal(band.Value, PercentageHandler.Verdict(band.Key));

            // 51 falls in the same band as 60. With PersonalityTypes.None it gives the plain
            // wording, while PrimarySchool has its own wording for that band.
            Assert.Equal("Okay score", PercentageHandler.Verdict(51, PersonalityTypes.None));
            Assert.Equal("Not bad. Lets try and do better next time!", PercentageHandler.Verdict(51, PersonalityTypes.PrimarySchool));
        }
    }
}
