/*
 * Wraps one shared Random so callers draw integers below an exclusive upper bound from a single
 * generator.
 */
using System;

namespace QuizQuest.Core
{
    public class Randomiser
    {
        private static readonly Random rnd = new Random();

        public static int Int(int max)
        {
            return rnd.Next(max);
        }

        public static int Int(int min, int max)
        {
            return rnd.Next(min, max);
        }
    }
}
