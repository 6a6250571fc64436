/*
 * Music track identifiers numbered from zero; None comes last, after the eight named tracks.
 */
namespace QuizQuest.Content
{
    public enum Track
    {
        BloodAndIron = 0,
        BossRide,
        Bronzed,
        Darko,
        DarkRevile,
        HollowBreath,
        JoinTheClub,
        SummerDays,
        None
    }
}
