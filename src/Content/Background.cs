/*
 * Background identifiers, numbered from zero in declaration order.
 */
namespace QuizQuest.Content
{
    public enum Background
    {
        Main = 0,
        Aeski,
        Halloween,
        LockedRoom,
        Title
    }
}
