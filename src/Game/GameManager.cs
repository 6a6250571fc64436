/*
 * Runs one quest session for a group of local players: StartQuest creates a Player per controller
 * slot, starts the quest and sets up the first round. Each round moves through StagePhase values:
 * Update waits for the question display to finish, then hands control to the game screen, whose
 * OnPlayerVote events record one vote per player. Once every player has voted, or the round has a
 * single answer, a worker thread picks the winning answer, scores it, pauses on the results,
 * advances the quest, applies the round's item actions and sets up the next round. Draw reads
 * currentPhase, selectedAnswer, playerAnswers and currentGroupScore on the game loop while that
 * worker writes them. Quest completion, game over and quitting each raise OnQuestComplete with a
 * QuestResults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using QuizQuest.Content;
using QuizQuest.Core;
using QuizQuest.Game.Quests;
using QuizQuest.Menu.Game;
using QuizQuest.Personality;
using QuizQuest.Players;

namespace QuizQuest.Game
{
    public class GameManager
    {
        #region Nested classes

        /// <summary>
        /// Processing is set as resolution starts, Results only by the worker thread; Nothing is a
        /// gap between resolving a round and setting up the next, during which Update and Draw do
        /// nothing.
        /// </summary>
        private enum StagePhase
        {
            Displaying,
            Answering,
            Processing,
            Results,
            Nothing
        }

        #endregion

        // Event.
        public event Action<QuestResults> OnQuestComplete;

        // Constants.
        private const int BonusPointPlayer = 1;

        // Instances.
        QuestManager questManager;
        /// <summary>
        /// Raises votes and game-state changes back into this class and draws each phase.
        /// </summary>
        GameScreen gameScreen;

        // Values.
        StagePhase currentPhase;
        Dictionary<PlayerIndex, Player> players;
        /// <summary>
        /// One accepted answer per player for the current round; SetupRound replaces it with an
        /// empty dictionary.
        /// </summary>
        Dictionary<PlayerIndex, Buttons> playerAnswers;
        /// <summary>
        /// Winning answer of the last resolved round, shown by Draw during Results.
        /// </summary>
        Buttons selectedAnswer = Buttons.X;
        /// <summary>
        /// Running team total, never below zero: a negative round can pull it down to 0 but no
        /// further.
        /// </summary>
        int groupScore;
        /// <summary>
        /// Sum, over scored rounds, of the best score each round offered (at least 0 per round);
        /// the denominator of PercentScore.
        /// </summary>
        int maxScore;
        /// <summary>
        /// Team points from the latest resolved round only, shown in the Results message and reset
        /// to 0 by SetupRound.
        /// </summary>
        int currentGroupScore;
        Background currentBackground;

        // Extendability code.
        List<string> inventory;

        #region Constructors

        /// <summary>
        /// Wires the events once; StartQuest must still run before any vote arrives, because
        /// players is only created there and OnPlayerVote reads it.
        /// </summary>
        public GameManager(Microsoft.Xna.Framework.Game game)
        {
            questManager = new QuestManager();
            questManager.Initialise(game);
            questManager.OnGameOver += OnGameOverHandler;
            questManager.OnQuestComplete += OnQuestCompleteHandler;

            gameScreen = new GameScreen();
            gameScreen.OnPlayerVote += OnPlayerVote;
            gameScreen.OnNewGameState += OnNewGameState;

            playerAnswers = new Dictionary<PlayerIndex, Buttons>();

            currentPhase = StagePhase.Displaying;
        }

        #endregion

        #region Public methods

        public void StartQuest(Quest quest, List<PlayerIndex> players, PlayerIndex primaryPlayer, int startingRound)
        {
            // A list naming the same slot twice would make Dictionary.Add throw, so each slot must
            // appear once.
            this.players = new Dictionary<PlayerIndex, Player>();

            foreach (var index in players)
            {
                this.players.Add(index, new Player(index));
            }

            currentBackground = quest.Background;

            questManager.StartQuest(quest);

            // A starting round of 0 or less leaves the round that questManager.StartQuest chose.
            if (startingRound > 0)
            {
                questManager.SetRound(startingRound);
            }

            gameScreen.Initialise(primaryPlayer);

            // Scores and inventory are reset before SetupRound because it filters answers using
            // PercentScore and the inventory.
            groupScore = 0;
            maxScore = 0;
            inventory = new List<string>();

            SetupRound();
        }

        public void Update(GameTime gameTime)
        {
            switch (currentPhase)
            {
                // The question stays on screen until the game screen reports the display finished;
                // only then are votes accepted.
                case StagePhase.Displaying:
                    if (gameScreen.CompleteDisplayingScreen(gameTime))
                    {
                        currentPhase = StagePhase.Answering;
                    }
                    break;
                case StagePhase.Answering:
                    gameScreen.Update(gameTime);
                    break;

                // Processing and Results are handled in separate threads.
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            switch (currentPhase)
            {
                case StagePhase.Displaying:
                case StagePhase.Answering:
                    gameScreen.DrawQuestionAndAnswers(spriteBatch, playerAnswers, currentBackground);
                    break;

                case StagePhase.Processing:
                    gameScreen.DrawProcessing(spriteBatch, currentBackground);
                    break;

                case StagePhase.Results:
                    if (questManager.IsCurrentlyQuiz)
                    {
                        // In a quiz any positive round score counts as correct and 0 or less as
                        // wrong, so 1 shows "Correct - 1 point" and 0 shows "Wrong - 0 points".
                        if (currentGroupScore > 0)
                        {
                            gameScreen.DrawFinalAnswer(spriteBatch, selectedAnswer, "Correct - " + currentGroupScore + " " + (currentGroupScore == 1 ? "point" : "points"), currentBackground);
                        }
                        else
                        {
                            gameScreen.DrawFinalAnswer(spriteBatch, selectedAnswer, "Wrong - " + currentGroupScore + " " + (currentGroupScore == 1 ? "point" : "points"), currentBackground);
                        }
                    }
                    else
                    {
                        // Outside a quiz only the chosen answer is shown, without a score line.
                        gameScreen.DrawFinalAnswer(spriteBatch, selectedAnswer, currentBackground);
                    }
                    break;
            }
        }

        #endregion

        public List<Quest> LoadedQuests
        {
            get
            {
                return questManager.Quests;
            }
        }

        #region Response Event Handlers

        private void OnQuestCompleteHandler(Quest quest, string message)
        {
            // For a quiz the message gives the percentage, a verdict from PercentageHandler and a
            // ranking by score, e.g. "75%", the verdict, then "1.  Player 1 [12 points]". A quiz
            // passes only above 50 percent, so exactly 50 fails.
            if (QuizTryCast.IsQuiz(quest))
            {
                var finalMessage = string.Format("{0}%", PercentScore);
                var passed = false;
                if (PercentScore > 50)
                {
                    passed = true;
                }

                finalMessage += Environment.NewLine + PercentageHandler.Verdict(PercentScore) + Environment.NewLine;

                ushort position = 1;

                var sortedPlayers = from player in players.Values orderby player.Score descending select player;
                foreach (var player in sortedPlayers)
                {
                    var profile = ProfileManager.Profile(player.Index);
                    // Players without a profile are listed by their slot label instead.
                    var name = (profile == null ? player.Index.PlayerName() : profile.Name);

                    finalMessage += Environment.NewLine + position.ToString() + ".  " + name + " [" + player.Score + " points]";
                    position++;
                }

                OnQuestComplete(new QuestResults(passed, quest, GetStarPlayer(), groupScore, finalMessage));
            }
            else
            {
                // Any other quest that completes counts as passed and passes on the quest
                // manager's message.
                OnQuestComplete(new QuestResults(true, quest, GetStarPlayer(), groupScore, message));
            }
        }

        private void OnGameOverHandler(Quest quest, string message)
        {
            // Game over always reports a failure with the quest manager's message.
            OnQuestComplete(new QuestResults(false, quest, GetStarPlayer(), groupScore, message));
        }

        private void OnPlayerVote(PlayerIndex index, Buttons answer)
        {
            // Votes that come after resolution has started, later in the same update, are ignored.
            if (players.ContainsKey(index) && currentPhase == StagePhase.Answering)
            {
                // A vote is accepted only once per player, only for an answer the round defines,
                // and only if that answer's condition holds for the current percentage and
                // inventory; anything else plays the failure sound.
                if (!playerAnswers.ContainsKey(index) && questManager.CurrentRound.AvailableAnswers.ContainsKey(answer) && questManager.CurrentRound.AvailableAnswers[answer].IsSatisfied(PercentScore, inventory))
                {
                    playerAnswers.Add(index, answer);
                    SfxManager.PlayVoteSound(index);

                    // With a single answer in the round, the first accepted vote resolves it
                    // without waiting for the others; this counts all the round's answers, not
                    // only those shown as available.
                    if (playerAnswers.Count == players.Count || questManager.CurrentRound.AvailableAnswers.Count == 1)
                    {
                        // Runs on a separate thread because resolution sleeps to pace the reveal
                        // and must not block Update and Draw; the phase changes here first, so
                        // resolution starts only once.
                        currentPhase = StagePhase.Processing;
                        var workerThread = new Thread(() =>
                        {
                            MoveToNextRound();
                        });
                        workerThread.Start();
                    }
                }
                else
                {
                    SfxManager.PlaySound(Sfx.SelectFail);
                }
            }
        }

        private void MoveToNextRound()
        {
            // DetermineAnswer also sleeps in steps, pacing the reveal while the Processing screen
            // is shown.
            selectedAnswer = DetermineAnswer();

            // If only 1 answer possible, there is no reason to perform these calculations.
            if (questManager.CurrentRound.AvailableAnswers.Count > 1)
            {
                // Scoring and the results screen happen only in this branch, so a single-answer
                // round adds nothing to groupScore, maxScore or any player.
                CalculateRoundScore(questManager.CurrentRound, selectedAnswer);

                // Results is set before the pause so Draw shows the outcome while this thread
                // sleeps; the pause's first argument grows by 350 per voter, e.g. 4 voters give
                // 1650 against the 2000 passed second.
                currentPhase = StagePhase.Results;

                // Make the user read the results.
                Thread.Sleep(Randomiser.Int((playerAnswers.Count * 350) + 250, 2000));
            }

            // Nothing keeps Update and Draw idle while the quest advances and the next round is
            // built.
            currentPhase = StagePhase.Nothing;

            questManager.AnswerGiven(selectedAnswer);
            // Actions are read from whichever round is current after AnswerGiven has processed the
            // answer.
            PerformActions();

            SetupRound();
        }

        /// <summary>
        /// Tallies votes per face button, scans A, B, X, Y in that order keeping every answer tied
        /// on the highest count, and picks one tie at random. Example: A 1, B 2, X 2, Y 0 leaves B
        /// and X, and either can win. Resolution starts only after an accepted vote, so the top
        /// count is at least 1 and every candidate is an answer a player chose, which
        /// CalculateRoundScore relies on when it looks the answer up.
        /// </summary>
        private Buttons DetermineAnswer()
        {
            var votes = new Dictionary<Buttons, int>();
            votes.Add(Buttons.A, 0);
            votes.Add(Buttons.B, 0);
            votes.Add(Buttons.X, 0);
            votes.Add(Buttons.Y, 0);

            // Could squash this step into previous step... but this is clearer.
            foreach (var pair in playerAnswers)
            {
                // Tally. Hate the repition here.
                switch (pair.Value)
                {
                    case Buttons.A:
                        votes[Buttons.A]++;
                        break;
                    case Buttons.B:
                        votes[Buttons.B]++;
                        break;
                    case Buttons.X:
                        votes[Buttons.X]++;
                        break;
                    case Buttons.Y:
                        votes[Buttons.Y]++;
                        break;
                }
            }

            // Randomising can't be done in previous step because we don't know if there are gonna be draws.
            var highestVote = votes[Buttons.A];
            var highestAnswers = new List<Buttons>();
            highestAnswers.Add(Buttons.A);

            // The pause arguments shrink as the leading count rises, e.g. (4 - 2) * 150 = 300 when
            // two votes lead.
            Thread.Sleep(Randomiser.Int((4 - highestVote) * 150));

            if (votes[Buttons.B] == highestVote)
            {
                highestAnswers.Add(Buttons.B);
            }
            if (votes[Buttons.B] > highestVote)
            {
                highestVote = votes[Buttons.B];
                highestAnswers = new List<Buttons>();
                highestAnswers.Add(Buttons.B);
            }

            Thread.Sleep(Randomiser.Int((4 - highestVote) * 150));

            if (votes[Buttons.X] == highestVote)
            {
                highestAnswers.Add(Buttons.X);
            }
            if (votes[Buttons.X] > highestVote)
            {
                highestVote = votes[Buttons.X];
                highestAnswers = new List<Buttons>();
                highestAnswers.Add(Buttons.X);
            }

            Thread.Sleep(Randomiser.Int((4 - highestVote) * 250));

            if (votes[Buttons.Y] == highestVote)
            {
                highestAnswers.Add(Buttons.Y);
            }
            if (votes[Buttons.Y] > highestVote)
            {
                highestVote = votes[Buttons.Y];
                highestAnswers = new List<Buttons>();
                highestAnswers.Add(Buttons.Y);
            }

            Thread.Sleep(Randomiser.Int(highestVote * 250));

            // The upper bound is exclusive, so every tied answer can be drawn.
            var index = Randomiser.Int(highestAnswers.Count);
            return highestAnswers[index];
        }

        private void SetupRound()
        {
            // A fresh dictionary drops the previous round's votes before the new round can accept
            // any.
            playerAnswers = new Dictionary<PlayerIndex, Buttons>();

            // Only answers whose conditions hold for the current percentage and inventory are
            // offered on screen.
            var availableAnswers = new List<Buttons>();
            foreach(var answer in questManager.CurrentRound.AvailableAnswers)
            {
                if (answer.Value.IsSatisfied(PercentScore, inventory))
                {
                    availableAnswers.Add(answer.Key);
                }
            }

            // Rounds with Track.None keep whatever music is already playing.
            if (questManager.CurrentRound.Track != Track.None)
            {
                MusicManager.Play(questManager.CurrentRound.Track);
            }

            gameScreen.StartRound(questManager.CurrentRound, players.Keys.ToList(), availableAnswers);
            // Setting Displaying last means votes stay refused until the new round is fully
            // prepared.
            currentPhase = StagePhase.Displaying;
            currentGroupScore = 0;
        }

        /// <summary>
        /// The best possible score starts at 0 and is taken over all the round's answers, including
        /// those hidden by unmet conditions, so a round whose answers are all negative adds 0 to
        /// maxScore. Example: answers worth 3, 0 and -1 with 3 chosen: group total +3, maxScore +3,
        /// a player who chose it gets 4 with the bonus, one who chose 0 gets 0 and one who chose -1
        /// gets -1.
        /// </summary>
        private void CalculateRoundScore(Round round, Buttons answer)
        {
            var highestScore = 0;
            foreach (var roundAnswer in round.AvailableAnswers)
            {
                if (roundAnswer.Value.Score > highestScore)
                {
                    highestScore = roundAnswer.Value.Score;
                }
            }

            currentGroupScore = round.AvailableAnswers[selectedAnswer].Score;

            groupScore += currentGroupScore;
            if (groupScore < 0)
            {
                groupScore = 0;
            }

            foreach(var pair in playerAnswers)
            {
                // Each player earns the score of their own answer, not of the team's choice; the
                // bonus goes only to players who backed a positive winning answer.
                var score = round.AvailableAnswers[pair.Value].Score;

                if (pair.Value == selectedAnswer && score > 0)
                {
                    score += BonusPointPlayer;
                }

                players[pair.Key].AddScore(score);
            }

            maxScore += highestScore;
        }

        private PlayerIndex GetStarPlayer()
        {
            var highestScorePlayers = new List<PlayerIndex>();
            // Starting below every score means the best player qualifies even when all scores are
            // negative, and players on the best score tie.
            var highestScore = int.MinValue;
            foreach (var player in players)
            {
                if (player.Value.Score == highestScore)
                {
                    highestScorePlayers.Add(player.Key);
                }
                else if (player.Value.Score > highestScore)
                {
                    highestScorePlayers.Clear();
                    highestScorePlayers.Add(player.Key);
                    highestScore = player.Value.Score;
                }
            }

            // Ties are broken at random among the best-scoring players.
            var randomPlayerIndex = Randomiser.Int(highestScorePlayers.Count);
            return highestScorePlayers[randomPlayerIndex];
        }

        private void OnNewGameState(GameState newState)
        {
            // Any state change raised by the game screen ends the quest as a failure; newState
            // itself is not examined.
            OnQuestComplete(new QuestResults(false, questManager.CurrentQuest, GetStarPlayer(), groupScore, "You quit the game you quitting quitter."));
        }

        #endregion


        /// <summary>
        /// Integer percentage of the best possible score, truncated: 7 of 9 gives 700 / 9 = 77, and
        /// before any scored round it reads 100. Each round adds at most its best score to
        /// groupScore and the floor only lifts the total to 0, so the value stays within 0 to 100.
        /// </summary>
        private int PercentScore
        {
            get
            {
                if (maxScore == 0)
                {
                    return 100;
                }
                else
                {
                    return 100 * groupScore / maxScore;
                }
            }
        }

        private void PerformActions()
        {
            var actions = questManager.CurrentRound.Actions;
            if (actions.Count == 0)
            {
                return;
            }

            foreach (var action in actions)
            {
                switch (action.Type)
                {
                    case ActionType.PickupItem:
                        // An item can be held more than once; UseItem removes one matching entry,
                        // and using an item not held changes nothing.
                        inventory.Add(action.Item);
                        break;
                    case ActionType.UseItem:
                        inventory.Remove(action.Item);
                        break;
                    default:
                        // Any action type other than pickup or use stops resolution with an
                        // exception.
                        throw new Exception("Tried performing unknown action");
                }
            }
        }
    }
}
