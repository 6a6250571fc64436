/*
 * Holds a quest's name, description, ordered rounds, checkpoints and background, with a default
 * constructor that fills placeholder values. The lists are stored and handed out by reference, so
 * AddRound, AddCheckpoint and any caller holding a returned list all change the same objects.
 */
using System.Collections.Generic;
using QuizQuest.Content;

namespace QuizQuest.Game.Quests
{
    public class Quest
    {
        protected string name;
        protected string description;
        protected List<Round> rounds;
        protected List<Checkpoint> checkpoints;
        protected Background background;

        // Extendability code
        public bool TrialEnabled = false;
        
        public Quest()
        {
            name = "Unknown";
            description = "Unknown quest";
            rounds = new List<Round>();
            checkpoints = new List<Checkpoint>();
            background = Background.Main;
        }

        /// <summary>
        /// The rounds list is kept as passed, not copied, so later changes to the caller's list
        /// show up in the quest; checkpoints always start empty.
        /// </summary>
        public Quest(string name, string desc, List<Round> rounds, Background background)
        {
            this.name = name;
            description = desc;
            this.rounds = rounds;
            checkpoints = new List<Checkpoint>();
            this.background = background;
        }

        public void AddRound(Round round)
        {
            rounds.Add(round);
        }

        public void AddCheckpoint(Checkpoint checkpoint)
        {
            checkpoints.Add(checkpoint);
        }

        #region Properties

        public string Name
        {
            get
            {
                return name;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
        }

        /// <summary>
        /// Returns the live list, with rounds in the order they were supplied or added.
        /// </summary>
        public List<Round> Rounds
        {
            get
            {
                return rounds;
            }
        }

        public List<Checkpoint> Checkpoints
        {
            get
            {
                return checkpoints;
            }
        }

        public Background Background
        {
            get
            {
                return background;
            }
        }
        #endregion
    }
}
