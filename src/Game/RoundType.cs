/*
 * Round kinds, numbered from zero: Normal, GameOver and QuestComplete.
 */
namespace QuizQuest.Game
{
    public enum RoundType
    {
        Normal = 0,
        GameOver,
        QuestComplete
    }
}
