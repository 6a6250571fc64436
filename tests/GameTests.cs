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

namespace QuizQuest.Tests
{
    /// <summary>
    /// Ways through the one game of this process, played with the stand-in pads.
    /// </summary>
    public abstract class GameTests
    {
        protected const PlayerIndex One = PlayerIndex.One;
        protected const PlayerIndex Two = PlayerIndex.Two;
        protected const PlayerIndex Three = PlayerIndex.Three;
        protected readonly GameHost host = GameHost.Shared;

        protected int MainMenuOption
        {
            get { return Convert.ToInt32(host.Game.Field<MainMenu>("mainMenu").Field<object>("selectedOption")); }
        }

        protected GameSelect GameSelect
        {
            get { return host.Game.Field<GameSelect>("gameSelect"); }
        }

        protected GameManager GameManager
        {
            get { return host.Game.Field<GameManager>("gameManager"); }
        }

        protected Round CurrentRound
        {
            get { return GameManager.Field<QuestManager>("questManager").CurrentRound; }
        }

        protected string ResultMessage
        {
            get { return host.Game.Field<GameEnded>("gameEnded").Field<string>("finalMessage"); }
        }

        protected void Wait(GameState state)
        {
            GameHost.WaitFor(() => host.State == state);
        }

        /// <summary>
        /// From the main menu to the lobby of the named quest, at the given checkpoint.
        /// </summary>
        protected void ToLobby(string quest, int checkpoint = 0)
        {
            host.Press(One, Buttons.A);
            Wait(GameState.GameSelect);
            while (GameSelect.Field<List<Quest>>("loadedQuests")[GameSelect.Field<int>("selectedQuest")].Name != quest)
                host.Press(One, Buttons.DPadRight);
            if (checkpoint > 0)
            {
                host.Press(One, Buttons.Y);
                for (var i = 0; i < checkpoint; i++)
                    host.Press(One, Buttons.DPadDown);
            }
            host.Press(One, Buttons.A);
            Wait(GameState.ControllerSelect);
        }

        protected void StartQuest(string quest, int checkpoint, params PlayerIndex[] pads)
        {
            host.ToMainMenu();
            ToLobby(quest, checkpoint);
            // The main pad is ready already.
            foreach (var pad in pads.Where(pad => pad != One))
                host.Press(pad, Buttons.A);
            host.Press(One, Buttons.Start);
            Wait(GameState.GameQuestion);
        }

        /// <summary>
        /// Waits for the round to take votes and returns the answers it offers.
        /// </summary>
        protected List<Buttons> AwaitAnswering(int roundId)
        {
            GameHost.WaitFor(() => CurrentRound.ID == roundId && GameManager.Field<object>("currentPhase").ToString() == "Answering");
            return GameManager.Field<GameScreen>("gameScreen").Field<List<Buttons>>("enabledAnswers");
        }

        protected Dictionary<PlayerIndex, Buttons> Votes
        {
            get { return GameManager.Field<Dictionary<PlayerIndex, Buttons>>("playerAnswers"); }
        }

        /// <summary>
        /// Pads One and Two vote in the same update.
        /// </summary>
        protected void BothVote(Buttons answer)
        {
            host.PressTogether(answer, One, Two);
        }

        /// <summary>
        /// Plays the quiz's rounds, each pad voting right (true) or wrong (false) in its turn, and
        /// returns the rounds asked.
        /// </summary>
        protected List<int> PlayQuiz(params bool[][] rounds)
        {
            var asked = new List<int>();
            foreach (var votes in rounds)
            {
                var round = CurrentRound;
                AwaitAnswering(round.ID);
                asked.Add(round.ID);
                for (var pad = 0; pad < votes.Length; pad++)
                    host.Press((PlayerIndex)pad, round.AvailableAnswers.Single(a => a.Value.Score > 0 == votes[pad]).Key);
                if (asked.Count < rounds.Length)
                    GameHost.WaitFor(() => CurrentRound != round);
            }
            Wait(GameState.GameResult);
            return asked;
        }
    }
}
