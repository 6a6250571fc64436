/*
 * Maps a score percentage to a verdict sentence, worded in the style of a chosen personality or
 * generically. Every verdict method checks bands from the top: exactly 100 first, then strict
 * greater-than thresholds, ending with a fallback for the lowest scores.
 */
namespace QuizQuest.Personality
{
    public static class PercentageHandler
    {
        /// <summary>
        /// The single-argument form always uses the generic wording.
        /// </summary>
        public static string Verdict(int percentage)
        {
            return GenericVerdict(percentage);
        }

        /// <summary>
        /// PersonalityTypes.None and any value without a case get the generic verdict.
        /// </summary>
        public static string Verdict(int percentage, PersonalityTypes personality)
        {
            switch (personality)
            {
                case PersonalityTypes.None:
                    return GenericVerdict(percentage);
                case PersonalityTypes.OldFashioned:
                    return OldFashionedVerdict(percentage);
                case PersonalityTypes.PrimarySchool:
                    return PrimarySchoolVerdict(percentage);
                case PersonalityTypes.SourPuss:
                    return SourPussVerdict(percentage);
            }

            return GenericVerdict(percentage);
        }

        /// <summary>
        /// Because each test is strict, a boundary score falls to the band below: 95 fails &gt; 95
        /// but passes &gt; 90, giving A great score!, and 35 or less gives the last line. A value
        /// above 100 isn't 100 but passes &gt; 95, so it reads Excellent score!, while a negative
        /// value gets the lowest verdict.
        /// </summary>
        private static string GenericVerdict(int percentage)
        {
            if (percentage == 100)
            {
                return "A perfect score!";
            }

            if (percentage > 95)
            {
                return "Excellent score!";
            }

            if (percentage > 90)
            {
                return "A great score!";
            }

            if (percentage > 80)
            {
                return "Good score!";
            }

            if (percentage > 60)
            {
                return "Not bad!";
            }

            if (percentage > 50)
            {
                return "Okay score";
            }

            if (percentage > 35)
            {
                return "Poor score";
            }

            return "That was dreadful";
        }

        /// <summary>
        /// Uses the same thresholds as GenericVerdict: 95, 90, 80, 60, 50 and 35.
        /// </summary>
        private static string SourPussVerdict(int percentage)
        {
            if (percentage == 100)
            {
                return "A perfect score! You must have only got easy questions.";
            }

            if (percentage > 95)
            {
                return "Not perfect but well done anyway.";
            }

            if (percentage > 90)
            {
                return "A great score but if you were a bit smarter you may have got full marks";
            }

            if (percentage > 80)
            {
                return "Pretty good I guess. Maybe next time you'll get a great score.";
            }

            if (percentage > 60)
            {
                return "Not a bad score but you are still a disappointment.";
            }

            if (percentage > 50)
            {
                return "Mediocre would be a positive way to describe that performance.";
            }

            if (percentage > 35)
            {
                return "That was pretty poor. Not surprising really.";
            }

            return "That was beyond woeful. You suck.";
        }

        /// <summary>
        /// Uses wider bands at 85, 70, 60, 50 and 35, so a score of 90 gives the second-best line
        /// here but only Good score! generically.
        /// </summary>
        private static string PrimarySchoolVerdict(int percentage)
        {
            if (percentage == 100)
            {
                return "A perfect score! Aren't you a clever one?!";
            }

            if (percentage > 85)
            {
                return "Very well done! You must be very smart";
            }

            if (percentage > 70)
            {
                return "Really well done! I bet you can do event better as well!!!";
            }

            if (percentage > 60)
            {
                return "A very good try and well done!";
            }

            if (percentage > 50)
            {
                return "Not bad. Lets try and do better next time!";
            }

            if (percentage > 35)
            {
                return "Aww unlucky. I'm sure the game was being mean to you.";
            }

            return "Don't let the score get you down. Keep trying!";
        }

        /// <summary>
        /// Shares the primary school thresholds, so 71 gives the third line and 70 drops to the
        /// fourth.
        /// </summary>
        private static string OldFashionedVerdict(int percentage)
        {
            if (percentage == 100)
            {
                return "By golly you got a perfect score!";
            }

            if (percentage > 85)
            {
                return "Well I must say - bravo! A jolly good performance.";
            }

            if (percentage > 70)
            {
                return "Good try there sport. By jove I'm sure you'll do better next time!";
            }

            if (percentage > 60)
            {
                return "Not bad there but one ought to aim to do better!";
            }

            if (percentage > 50)
            {
                return "Well I dare that that is a little underwhelming.";
            }

            if (percentage > 35)
            {
                return "Chin up and lets see if we can do better next time!";
            }

            return "Well I say that is most unforunate!";
        }
    }
}
