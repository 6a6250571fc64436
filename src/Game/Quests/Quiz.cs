/*
 * A quest with a fixed question count, set once in the constructor along with the inherited name,
 * description and background fields.
 */
using QuizQuest.Content;

namespace QuizQuest.Game.Quests
{
    public class Quiz : Quest
    {
        /// <summary>
        /// The private setter means only this class writes it; subclasses read it and outside code
        /// uses QuestionCount.
        /// </summary>
        protected int questionCount { get; private set; }

        public Quiz(string name, string desc, Background background, int count)
        {
            this.name = name;
            description = desc;
            this.background = background;
            questionCount = count;
        }

        public int QuestionCount
        {
            get
            {
                return questionCount;
            }
        }
    }
}
