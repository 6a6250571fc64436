/*
 * Item action kinds, plus Unknown, numbered from zero.
 */
namespace QuizQuest.Game
{
    public enum ActionType
    {
        PickupItem = 0,
        UseItem,
        Unknown
    }
}
