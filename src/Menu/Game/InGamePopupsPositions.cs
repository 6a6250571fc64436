/*
 * Positions for in-game popups; BottomCenter, with value zero, is the only member.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using QuizQuest.Core;
using QuizQuest.Game.Quests;
using QuizQuest.Content;
using QuizQuest.Personality;

namespace QuizQuest.Menu.Game
{
    public enum InGamePopupsPositions
    {
        BottomCenter = 0
    }
}
