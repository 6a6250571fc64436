/*
 * Feeds quest and quiz file lines through QuestFileParser and checks the parsed results: details,
 * rounds and answers, answer limits, actions, checkpoints and the trial flag. Each line is split
 * on "::", detail fields are joined by "||", and each field must be a name and value around one
 * '='. Bad input must be refused. Because xUnit's Assert.Throws matches the exact type, the
 * refusals here must be a plain Exception, except a bad question count, which must be a
 * FormatException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using QuizQuest.Content;
using QuizQuest.Game;
using QuizQuest.Game.Quests;
using Xunit;

namespace QuizQuest.Tests
{
    public class QuestFileParserTests
    {
        private static Quest Quest(params string[] lines)
        {
            return new QuestFileParser().ParseQuestFile(lines.ToList(), "test");
        }

        private static Quiz Quiz(params string[] lines)
        {
            return new QuestFileParser().ParseQuizFile(lines.ToList(), "test");
        }

        [Fact]
        public void DetailsSetTheRoundAndAnswerLinesFillTheButtonsInOrder()
        {
            // Round 2 comes before round 1, and round 1 has two details lines. The second line
            // sets only the message, so the title, type and track from the first line stay. The
            // name's spaces are trimmed, and "Darko(Boss)" still reads as Track.Darko.
            var quest = Quest(
                "quest::name:: Cells ",
                "quest::description::Get out",
                "quest::background::LockedRoom",
                "round::2::answer::1=Back",
                "round::1::details::title=Start||msg=Hello||type=Normal||track=Darko(Boss)",
                "round::1::details::message=Again",
                "round::1::answer::2=One",
                "round::1::answer::2=Two",
                "round::1::answer::2=Three",
                "round::1::answer::2=Four");

            Assert.Equal("Cells", quest.Name);
            Assert.Equal("Get out", quest.Description);
            Assert.Equal(Background.LockedRoom, quest.Background);
            var first = quest.Rounds.Single(r => r.ID == 1);
            Assert.Equal("Start", first.Title);
            Assert.Equal("Again", first.Message);
            Assert.Equal(RoundType.Normal, first.RoundType);
            Assert.Equal(Track.Darko, first.Track);
            // Answers take A, B, X and Y in line order, so a fifth answer line has no button left
            // and the quest is refused.
            Assert.Equal(new[] { "One", "Two", "Three", "Four" }, new[] { Buttons.A, Buttons.B, Buttons.X, Buttons.Y }.Select(b => first.AvailableAnswers[b].Text));
            // A round with answer lines only keeps its placeholder details and ends the game.
            Assert.Equal(RoundType.GameOver, quest.Rounds.Single(r => r.ID == 2).RoundType);

            Assert.Throws<Exception>(() => Quest("round::1::answer::2=A", "round::1::answer::2=B", "round::1::answer::2=C", "round::1::answer::2=D", "round::1::answer::2=E"));
        }

        [Fact]
        public void AQuestAnswerLeadsToItsNextRoundWhileAQuizAnswerIsWorthItsValue()
        {
            // In a quest, the number before '=' is the next round, and Score is optional, 0 when
            // absent. In a quiz, that number is the answer's score, NextRound stays 0, and the
            // Score option is ignored, giving 2 rather than 9.
            var questAnswer = Quest("round::1::answer::7=Go on::Score=3").Rounds[0].AvailableAnswers[Buttons.A];
            Assert.Equal(7, questAnswer.NextRound);
            Assert.Equal(3, questAnswer.Score);
            Assert.Equal(0, Quest("round::1::answer::7=Go on").Rounds[0].AvailableAnswers[Buttons.A].Score);

            var quizAnswer = Quiz("round::1::answer::2=Paris::Score=9").Rounds[0].AvailableAnswers[Buttons.A];
            Assert.Equal(0, quizAnswer.NextRound);
            Assert.Equal(2, quizAnswer.Score);

            Assert.Throws<Exception>(() => Quest("round::1::answer::x=Go on"));
            Assert.Throws<Exception>(() => Quest("round::1::answer::7=Go on::Score=lots"));
            Assert.Throws<Exception>(() => Quest("round::one::answer::7=Go on"));
        }

        [Fact]
        public void MinScoreMaxScoreAndRequiredItemLimitWhenAnAnswerCanBeChosen()
        {
            var answers = Quest(
                "round::1::answer::2=Brave::MinScore=50::MaxScore=80",
                "round::1::answer::2=Locked::RequiredItem=key::RequiredItem=lamp",
                "round::1::answer::2=Open").Rounds[0].AvailableAnswers;
            var none = new List<string>();

            // MinScore and MaxScore are inclusive: 49 fails, 80 passes, 81 fails. Repeated
            // RequiredItem lines all apply, whatever order the items are held in. An answer with
            // no limits passes at score 0 with no items.
            Assert.False(answers[Buttons.A].IsSatisfied(49, none));
            Assert.True(answers[Buttons.A].IsSatisfied(80, none));
            Assert.False(answers[Buttons.A].IsSatisfied(81, none));
            Assert.False(answers[Buttons.B].IsSatisfied(100, new List<string> { "key" }));
            Assert.True(answers[Buttons.B].IsSatisfied(100, new List<string> { "lamp", "key" }));
            Assert.True(answers[Buttons.X].IsSatisfied(0, none));

            Assert.Throws<Exception>(() => Quest("round::1::answer::2=Brave::MinScore=half"));
        }

        [Fact]
        public void PickupItemAndUseItemBecomeTheRoundsActions()
        {
            // Only the PickupItem and UseItem fields become actions, in field order; the
            // lower-case "pickupitem" field adds none.
            var actions = Quest("round::1::details::PickupItem=key||UseItem=lamp||pickupitem=coin||title=Hall").Rounds[0].Actions;

            Assert.Equal(new[] { ActionType.PickupItem, ActionType.UseItem }, actions.Select(a => a.Type));
            Assert.Equal(new[] { "key", "lamp" }, actions.Select(a => a.Item));
        }

        [Fact]
        public void CheckpointsAreReadAndRoundZeroIsRefused()
        {
            // A checkpoint line with no text adds no checkpoint, so only round 3 is kept.
            var quest = Quest("checkpoint::3::The hall", "checkpoint::4", "round::1::details::title=Hall");

            Assert.Equal(3, quest.Checkpoints.Single().RoundId);
            Assert.Equal("The hall", quest.Checkpoints.Single().Text);
            Assert.Throws<Exception>(() => Quest("checkpoint::0::Start"));
            Assert.Throws<Exception>(() => Quest("checkpoint::first::Start"));
        }

        [Fact]
        public void TrialIsOnlyForTrueYesOrEnabled()
        {
            // Case is ignored; "false" or no trial line leaves the flag off.
            Assert.True(Quest("trial::YES").TrialEnabled);
            Assert.True(Quiz("trial::enabled").TrialEnabled);
            Assert.False(Quest("trial::false").TrialEnabled);
            Assert.False(Quest("quest::name::Free").TrialEnabled);
        }

        [Fact]
        public void UnknownBackgroundRoundTypeOrTrackIsRefused()
        {
            Assert.Throws<Exception>(() => Quest("quest::background::space"));
            Assert.Throws<Exception>(() => Quest("round::1::details::type=Maybe"));
            Assert.Throws<Exception>(() => Quest("round::1::details::track=Silence"));
            // "GameComplete" is accepted and read as QuestComplete.
            Assert.Equal(RoundType.QuestComplete, Quest("round::1::details::type=GameComplete").Rounds[0].RoundType);
        }

        [Fact]
        public void AFieldWithoutExactlyOneEqualsSignIsRefused()
        {
            Assert.Throws<Exception>(() => Quest("round::1::details::title"));
            Assert.Throws<Exception>(() => Quest("round::1::details::title=a=b"));
        }

        [Fact]
        public void QuestionCountIsReadForQuizzes()
        {
            // Spaces around the count are trimmed, and a quiz without a questioncount line keeps
            // 0.
            Assert.Equal(3, Quiz("quest::questioncount:: 3").QuestionCount);
            Assert.Equal(0, Quiz("quest::name::Quiz").QuestionCount);
            Assert.Throws<FormatException>(() => Quiz("quest::questioncount::three"));
        }
    }
}
