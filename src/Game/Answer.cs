/*
 * Holds one answer choice: its text, the round it leads to, the score it carries and the
 * conditions for offering it. IsSatisfied first checks a score percentage against an inclusive
 * range, 0 to 100 unless SetScoreRange changes it, and then checks that the inventory holds every
 * required item.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace QuizQuest.Game
{
    public class Answer
    {
        public string Text { get; private set; }
        public int NextRound { get; private set; }
        public int Score { get; private set; }
        int minScore = 0;
        int maxScore = 100;
        List<string> requiredItems = new List<string>();
        
        public Answer(string text, int next)
        {
            Text = text;
            NextRound = next;
            Score = 0;
        }

        public Answer(string text, int next, int score)
        {
            Text = text;
            NextRound = next;
            Score = score;
        }

        public void SetScoreRange(int min, int max)
        {
            minScore = min;
            maxScore = max;
        }

        public void AddRequirement(string requirement)
        {
            requiredItems.Add(requirement);
        }

        public bool IsSatisfied(int scorePercentage, List<string> inventory)
        {
            // Both bounds are inclusive. With a range of 40 to 60, the scores 40 and 60 pass and
            // 39 fails.
            if (scorePercentage < minScore || scorePercentage > maxScore)
            {
                return false;
            }

            // With no requirements the inventory is never read, so a null inventory is accepted
            // only in this case.
            if (requiredItems.Count == 0)
            {
                return true;
            }

            foreach(string requirement in requiredItems)
            {
                if(!inventory.Contains(requirement))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
