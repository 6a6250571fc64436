/*
 * Loads controller-button and guest icon textures once into static dictionaries, then serves them
 * by key. LoadSprites must run before lookups return anything. Each Sprite overload returns null
 * for a key with no loaded texture, so callers that use the result directly need that key to be
 * loaded.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace QuizQuest.Content
{
    public static class SpriteManager
    {
        // Properties
        const int MaxEffects = 15;
        /// <summary>
        /// Set only after every texture has been added, so a later LoadSprites call returns before
        /// Add could throw on a duplicate key.
        /// </summary>
        static bool loaded = false;
        static Dictionary<Sprite, Texture2D> loadedSprites = new Dictionary<Sprite, Texture2D>();
        static Dictionary<Buttons, Texture2D> loadedButtonSprites = new Dictionary<Buttons, Texture2D>();
        static Dictionary<PlayerIndex, Texture2D> loadedGuestSprites = new Dictionary<PlayerIndex, Texture2D>();

        // Methods
        public static void LoadSprites(Microsoft.Xna.Framework.Game game) {
            // The lock around the loaded check makes concurrent callers load only once; a second
            // caller waits, then sees loaded as true and returns.
            lock (loadedSprites) {
                if (loaded) return;
                loadedButtonSprites.Add(Buttons.A, game.Content.Load<Texture2D>(@"Sprites\Buttons\xboxControllerButtonA"));
                loadedButtonSprites.Add(Buttons.B, game.Content.Load<Texture2D>(@"Sprites\Buttons\xboxControllerButtonB"));
                loadedButtonSprites.Add(Buttons.X, game.Content.Load<Texture2D>(@"Sprites\Buttons\xboxControllerButtonX"));
                loadedButtonSprites.Add(Buttons.Y, game.Content.Load<Texture2D>(@"Sprites\Buttons\xboxControllerButtonY"));
                loadedButtonSprites.Add(Buttons.Start, game.Content.Load<Texture2D>(@"Sprites\Buttons\xboxControllerStart"));

                // Guest icons are keyed by controller slot, one for each PlayerIndex from One to
                // Four.
                loadedGuestSprites.Add(PlayerIndex.One, game.Content.Load<Texture2D>(@"Sprites\GuestIcons\Guest1"));
                loadedGuestSprites.Add(PlayerIndex.Two, game.Content.Load<Texture2D>(@"Sprites\GuestIcons\Guest2"));
                loadedGuestSprites.Add(PlayerIndex.Three, game.Content.Load<Texture2D>(@"Sprites\GuestIcons\Guest3"));
                loadedGuestSprites.Add(PlayerIndex.Four, game.Content.Load<Texture2D>(@"Sprites\GuestIcons\Guest4"));   

                loaded = true;
            }
        }

        // Access method
        public static Texture2D Sprite(Sprite sprite) {
            // The ContainsKey guard turns a missing key into null rather than a
            // KeyNotFoundException.
            if (loadedSprites.ContainsKey(sprite)) return loadedSprites[sprite];
            return null;
        }
        public static Texture2D Sprite(Buttons button) {
            if (loadedButtonSprites.ContainsKey(button)) return loadedButtonSprites[button];
            return null;
        }
        public static Texture2D Sprite(PlayerIndex index) {
            if (loadedGuestSprites.ContainsKey(index)) return loadedGuestSprites[index];
            return null;
        }


    }
}
