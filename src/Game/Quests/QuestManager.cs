using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System.Linq;
using QuizQuest.Content;
using QuizQuest.Core;
using QuizQuest.Players;

namespace QuizQuest.Game.Quests
{
    /// <summary>
    /// Manages moving through a quest
    /// </summary>
    public class QuestManager : IQuestManager, IDisposable
    {
        /// <summary>
        /// Fired when a quest/quiz has been completed
        /// </summary>
        public event Action<Quest, string> OnQuestComplete;

        /// <summary>
        /// Fired when the game is over
        /// </summary>
        public event Action<Quest, string> OnGameOver;

        #region Member Data
        /// <summary>
        /// All Quests by name and most importantly the complete question table
        /// </summary>
        private Dictionary<string, Quest> availableQuests;

        /// <summary>
        /// Available rounds organised by quest then round ID
        /// </summary>
        private Dictionary<string, Dictionary<int, Round>> availableRounds;

        /// <summary>
        /// All Rounds to choose from used for Quizzes
        /// </summary>
        private Dictionary<int, Round> quizRounds;

        /// <summary>
        /// The quest currently being undertaken
        /// </summary>
        private Quest currentQuest;

        /// <summary>
        /// The round presently being played
        /// </summary>
        private Round currentRound;

        /// <summary>
        /// How many rounds have been played
        /// </summary>
        private int roundCount = 0;

        /// <summary>
        /// Have we been disposed yet?
        /// </summary>
        private bool disposed = false;
        #endregion

        /// <summary>
        /// Initialises the Quest Manager - this will automatically load XML 
        /// files describing quests and place them in the collection of available quests 
        /// </summary>
        public void Initialise(Microsoft.Xna.Framework.Game game)
        {
            // Rebuilds the lookup tables; Add throws on two quests with the same name or two
            // rounds with the same ID in one quest.
            this.availableQuests = new Dictionary<string, Quest>();
            this.availableRounds = new Dictionary<string, Dictionary<int, Round>>();
            QuestFileLoader loader = new QuestFileLoader();

            List<Quest> quests = loader.LoadQuestFiles(game);
            foreach (Quest quest in quests)
            {
                this.availableQuests.Add(quest.Name, quest);

                if (this.availableRounds.ContainsKey(quest.Name) == false)
                {
                    this.availableRounds.Add(quest.Name, new Dictionary<int, Round>());
                }

                foreach (Round round in quest.Rounds)
                {
                    this.availableRounds[quest.Name].Add(round.ID, round);
                }
            }
            // Left empty until StartQuest fills it for the chosen quest.
            this.quizRounds = new Dictionary<int, Round>();
        }

        /// <summary>
        /// Sets ourselves up ready to play the given quest
        /// </summary>
        public void StartQuest(Quest quest)
        {
            this.currentQuest = quest;
            // A quest without rounds cannot start.
            if (this.currentQuest.Rounds.Count == 0)
            {
                // ERROR
                throw new Exception("Starting a quest with no rounds!");
            }
            // The quest is looked up by name in the loaded table, so it must be one loaded by
            // Initialise.
            this.currentRound = this.availableQuests[this.currentQuest.Name].Rounds[0];
            this.roundCount = 0;

            // Quiz rounds are rebuilt each start so rounds removed in an earlier game come back.
            this.quizRounds = new Dictionary<int, Round>();
            foreach (Round round in availableQuests[currentQuest.Name].Rounds)
            {
                this.quizRounds.Add(round.ID, round);
            }
        }

        /// <summary>
        /// Forces the round that the quest is playing.
        /// </summary>
        /// <param name="roundId">Where to continue from.</param>
        public void SetRound(int roundId)
        {
            // An unknown roundId leaves the current round unchanged without any error.
            foreach (Round round in availableQuests[currentQuest.Name].Rounds)
            {
                if (round.ID == roundId)
                {
                    this.currentRound = round;
                    return;
                }
            }
        }

        /// <summary>
        /// When an answer has been given this method should be called, it will
        /// return the next round, either taken from the current rounds 
        /// AvailableAnswers collection or picked randomly from a list of Quiz 
        /// questions
        /// </summary>
        public Round AnswerGiven(Buttons answerButton)
        {
            if (QuizTryCast.IsQuiz(currentQuest))
            {
                return NextQuizRound();
            }
            else
            {
                return NextQuestRound(answerButton);
            }
        }

        /// <summary>
        /// When an answer has been given this method should be called, it will
        /// return the next round, either taken from the current rounds 
        /// AvailableAnswers collection or picked randomly from a list of Quiz 
        /// questions
        /// </summary>
        public Round AnswerGiven(Buttons answerButton, bool count)
        {
            // The count flag is not used; this behaves the same as the overload above.
            if (QuizTryCast.IsQuiz(currentQuest))
            {
                return NextQuizRound();
            }
            else
            {
                return NextQuestRound(answerButton);
            }
        }

        /// <summary>
        /// Returns the loaded Quests
        /// </summary>
        public List<Quest> Quests
        {
            // A new list sorted by name is built on each read.
            get { return this.availableQuests.Values.OrderBy(o => o.Name).ToList(); }
        }

        /// <summary>
        /// Exposes the currently selected Quest
        /// </summary>
        public Quest CurrentQuest
        {
            get { return this.currentQuest; }
        }

        /// <summary>
        /// Exposes the currently selected Round
        /// </summary>
        public Round CurrentRound
        {
            get { return this.currentRound; }
        }

        /// <summary>
        /// Provides an indication of whether the current quest being undertaken is recognised as a QUIZ.
        /// </summary>
        /// <returns>A true or false value, indicating whether the current quest is a quiz or not.</returns>
        public bool IsCurrentlyQuiz
        {
            get
            {
                return QuizTryCast.IsQuiz(currentQuest);
            }
        }

        #region Private Methods
        /// <summary>
        /// When playing a quiz the next round needs to be taken from the set of quiz rounds
        /// </summary>
        private Round NextQuizRound()
        {
            // First check that we havent reached the maximum questions asked
            if (++this.roundCount >= ((Quiz)this.currentQuest).QuestionCount)
            {
                // Invoked without a null check; a handler must be attached.
                this.OnQuestComplete(this.currentQuest, "All questions have been answered.");
                return this.currentRound;
            }

            // remove the current from the quiz round list to stop repeats
            if (this.quizRounds.ContainsKey(this.currentRound.ID))
            {
                this.quizRounds.Remove(this.currentRound.ID);        
            }

            // Now pick the next quiz round randomly
            int targetId = Randomiser.Int(this.quizRounds.Count);
            int count = 0;
            foreach (KeyValuePair<int, Round> tmp in this.quizRounds)
            {
                if (count++ == targetId)
                {
                    this.currentRound = tmp.Value;
                    return this.currentRound;
                }
            }
            // Reached when no rounds remain to choose from.
            throw new Exception("Unable to find new round");      
        }

        /// <summary>
        /// Moves to the round that the given answer leads to, raising the game over
        /// or quest complete events when that round ends the quest
        /// </summary>
        private Round NextQuestRound(Buttons answerButton)
        {
            // The dictionary indexer throws if the current round has no answer for this button.
            int nextRound = this.currentRound.AvailableAnswers[answerButton].NextRound;

            if (this.availableRounds[this.currentQuest.Name].ContainsKey(nextRound) == false)
            {
                throw new Exception("Answer given but no new quest");
            }
            
            // temp round as we may be starting a new quest
            Round tmpRound = this.availableRounds[this.currentQuest.Name][nextRound];
            
            // Set up new quest-related variables AFTER round completion events
            switch (tmpRound.RoundType)
            {
                case RoundType.GameOver:
                    this.OnGameOver(this.currentQuest, tmpRound.Message);
                    break;
                case RoundType.QuestComplete:
                    this.OnQuestComplete(this.currentQuest, tmpRound.Message);
                    break;
                default:
                    break;
            }
            
            // The quest's end round becomes current even after GameOver or QuestComplete.
            this.currentRound = tmpRound;
            return this.currentRound;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Clean up event handlers here
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            // Only a flag is set; there is nothing to release.
            this.disposed = true;
        }

        ~QuestManager()
        {
            this.Dispose(false);
        }
        #endregion
    }
}
