/*
 * Returns true when the Quest casts to Quiz; a failed cast is caught and gives false.
 */
namespace QuizQuest.Game.Quests
{
    public static class QuizTryCast
    {
        public static bool IsQuiz(Quest quest)
        {
            try
            {
                Quiz q = (Quiz)quest;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
