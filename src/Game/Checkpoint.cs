namespace QuizQuest.Game
{
    /// <summary>
    /// A checkpoint is a round that can be selected from the start menu to provide
    /// flexible restart points
    /// </summary>
    public class Checkpoint
    {
        /// <summary>
        /// Label shown in the checkpoint list.
        /// </summary>
        public string Text { get; private set; }
        /// <summary>
        /// The round the quest starts from when this checkpoint is chosen.
        /// </summary>
        public int RoundId { get; private set; }

        public Checkpoint(int round, string text)
        {
            this.Text = text;
            this.RoundId = round;
        }
    }
}
