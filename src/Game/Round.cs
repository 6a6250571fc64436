/*
 * Holds one quiz round: its text, its type, an optional music track, its actions and the answers
 * mapped to face buttons. The constructors differ only in which of type, answers and track they
 * take. Omitted values default to an empty dictionary, RoundType.Normal or Track.None, and
 * AddAnswer fills the next free button.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using QuizQuest.Content;

namespace QuizQuest.Game
{
    public class Round
    {
        // Properties
        public int ID { get; private set; }
        public string Title { get; private set; }
        public string Message { get; private set; }
        /// <summary>
        /// A passed-in dictionary is kept by reference, so later AddAnswer calls also change the
        /// caller's dictionary; a null one makes AddAnswer throw NullReferenceException.
        /// </summary>
        public Dictionary<Buttons, Answer> AvailableAnswers { get; private set; } 
        public RoundType RoundType { get; private set; }
        public List<Action> Actions { get; private set; }
        public Track Track { get; private set; }

        // Methods
        // Constructor
        public Round(int id, string title, string msg, RoundType type) {
            ID = id;
            Title = title;
            Message = msg;
            RoundType = type;
            AvailableAnswers = new Dictionary<Buttons, Answer>();
            Actions = new List<Action>();
            // There is no track by default; only the song-round constructor sets one.
            Track = Track.None;
        }

        // Constructor, normal round
        public Round(int id, string title, string msg, Dictionary<Buttons, Answer> answers) {
            ID = id;
            Title = title;
            Message = msg;
            AvailableAnswers = answers;
            RoundType = RoundType.Normal;
            Actions = new List<Action>();
            Track = Track.None;
        }

        // Normal round
        public Round(int id, string title, string msg, RoundType type, Dictionary<Buttons, Answer> answers) {
            ID = id;
            Title = title;
            Message = msg;
            AvailableAnswers = answers;
            RoundType = type;
            Actions = new List<Action>();
            Track = Track.None;
        }

        // Song round
        public Round(int id, string title, string msg, RoundType type, Track track, Dictionary<Buttons, Answer> answers) {
            ID = id;
            Title = title;
            Message = msg;
            AvailableAnswers = answers;
            RoundType = type;
            Track = track;
            Actions = new List<Action>();
        }

        // Add answer
        public void AddAnswer(Answer newAnswer) {
            // Slots are tried in the order A, B, X, Y, whichever were taken first. For example,
            // with A and X already used, the next two answers land on B and then Y, and a third
            // throws.
            if (!AvailableAnswers.ContainsKey(Buttons.A)) {
                AvailableAnswers.Add(Buttons.A, newAnswer);
                return;
            }
            if (!AvailableAnswers.ContainsKey(Buttons.B)) {
                AvailableAnswers.Add(Buttons.B, newAnswer);
                return;
            }
            if (!AvailableAnswers.ContainsKey(Buttons.X)) {
                AvailableAnswers.Add(Buttons.X, newAnswer);
                return;
            }
            if (!AvailableAnswers.ContainsKey(Buttons.Y)) {
                AvailableAnswers.Add(Buttons.Y, newAnswer);
                return;
            }
            else {
                // At most four answers fit, because only A, B, X and Y are offered; the message
                // names the answer and the round for tracing.
                throw new Exception($"Ran out of buttons adding answer {newAnswer.Text} to round {Title} [{ID}]");
            }
        }

        // Add action
        public void AddAction(Action newAction) {
            Actions.Add(newAction);
        }
    }
}
