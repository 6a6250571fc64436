/*
 * Contract for a menu screen: initialised for the primary player, then updated and drawn with a
 * SpriteBatch, raising OnNewGameState to request a change of state.
 */
using System;
using QuizQuest.Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuizQuest.Menu
{
    public interface IMenu
    {
        event Action<GameState> OnNewGameState;

        void Initialise(PlayerIndex primaryPlayer);

        void Update(GameTime gameTime);
        void Draw(SpriteBatch spriteBatch);
    }
}
