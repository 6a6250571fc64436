/*
 * Ten sound effect identifiers, numbered from zero in declaration order.
 */
namespace QuizQuest.Content
{
    public enum Sfx
    {
        Start = 0,
        Back,
        Tick,
        DPad,
        Select,
        SelectFail,

        Vote1,
        Vote2,
        Vote3,
        Vote4
    }
}
