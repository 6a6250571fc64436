/*
 * Loads a fixed set of background textures once through the game's content pipeline and hands them
 * out by enum key afterwards. LoadBackgrounds must run before BG returns anything, because until
 * then every lookup yields null.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuizQuest.Content
{
    /*
	 * Handles loading and caching Backgrounds
     */
    public static class BackgroundManager
    {
        static bool loaded = false;
        static Dictionary<Background, Texture2D> loadedBackgrounds = new Dictionary<Background, Texture2D>();

        public static void LoadBackgrounds(Microsoft.Xna.Framework.Game game)
        {
            // The dictionary also serves as the lock object, and the loaded flag is read inside
            // the lock, so callers racing on this method still load the textures only once.
            lock(loadedBackgrounds)
            {
                if(loaded)
                {
                    return;
                }
                loadedBackgrounds.Add(Background.Main, game.Content.Load<Texture2D>(@"Backgrounds\MainBackground"));
                loadedBackgrounds.Add(Background.Halloween, game.Content.Load<Texture2D>(@"Backgrounds\Halloween"));
                loadedBackgrounds.Add(Background.Title, game.Content.Load<Texture2D>(@"Backgrounds\Title"));
                loadedBackgrounds.Add(Background.Aeski, game.Content.Load<Texture2D>(@"Backgrounds\Aeski"));
                loadedBackgrounds.Add(Background.LockedRoom, game.Content.Load<Texture2D>(@"Backgrounds\LockedRoom"));

                loaded = true;
            }
        }

        public static Texture2D BG(Background background)
        {
            // This read takes no lock. A key outside the five added above, or any key before
            // loading, gives null, so callers must handle a missing texture.
            if (loadedBackgrounds.ContainsKey(background))
            {
                return loadedBackgrounds[background];
            }
            else
            {
                return null;
            }
        }
    }
}
