/*
 * The game's states, from Initialising through the menus and quiz rounds to Quitting. IMenu
 * implementations raise OnNewGameState with one of these values.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace QuizQuest.Core
{
    public enum GameState
    {
        Initialising = 0,
        StartMenu,
        Loading,
        MainMenu,
        ControllerSelect,
        Help,
        GameSelect,
        GameQuestion,
        GameResult,
        Quitting
    }
}
