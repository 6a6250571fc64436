/*
 * Entry point: creates the game manager, runs its loop and disposes of it when Run returns.
 */
namespace QuizQuest
{
    internal static class Program
    {
        static void Main(string[] args)
        {
            using (QuizQuestManager manager = new QuizQuestManager())
            {
                manager.Run();
            }
        }
    }
}
