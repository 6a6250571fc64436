/*
 * Personality options, with None as value zero ahead of three named types.
 */
namespace QuizQuest.Personality
{
    public enum PersonalityTypes
    {
        None = 0,
        SourPuss,
        PrimarySchool,
        OldFashioned
    }
}
