namespace QuizQuest.Game
{
	/// <summary>
    /// Actions are informative results of PowerUps and Curses
	/// </summary>
	public class Action
	{
        /// <summary>
        /// Where the action is targetted
        /// </summary>
        public ActionType Type { get; private set; }

        /// <summary>
        /// What item is affected (player index etc...)
        /// </summary>
        public string Item { get; private set; }

        /// <summary>
        /// Set to true by the two-argument constructor.
        /// </summary>
        public bool Hidden { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public Action(ActionType type, string item, bool hidden)
        {
            this.Type = type;
            this.Item = item;
            this.Hidden = hidden;
        }

		/// <summary>
		/// Constructor
		/// </summary>
		public Action(ActionType type, string item)
		{
            this.Type = type;
            this.Item = item;
            this.Hidden = true;
		}
	}
}
