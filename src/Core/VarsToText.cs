/*
 * Extension method turning a controller slot into a display label such as "Player 2", with a
 * fallback for any other value.
 */
using Microsoft.Xna.Framework;

namespace QuizQuest.Core
{
    public static class VarsToText
    {
        public static string PlayerName(this PlayerIndex index)
        {
            switch (index)
            {
                case PlayerIndex.One:
                    return "Player 1";
                case PlayerIndex.Two:
                    return "Player 2";
                case PlayerIndex.Three:
                    return "Player 3";
                case PlayerIndex.Four:
                    return "Player 4";
            }
            // Reached only for values outside the four named slots.
            return "Unknown Player";
        }
    }
}
