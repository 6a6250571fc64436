/*
 * Loads the two menu fonts once through the game's content manager into a shared static
 * dictionary, then hands them out by Fonts key. LoadFonts must run before Font, which otherwise
 * throws for the missing key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuizQuest.Content
{
    public static class FontManager
    {
        private static bool loaded = false;

        private static Dictionary<Fonts, SpriteFont> loadedFonts = new Dictionary<Fonts, SpriteFont>();

        public static int LoadFonts(Microsoft.Xna.Framework.Game game)
        {
            lock (loadedFonts)
            {
                // Without this guard a second call would add the same keys again, and
                // Dictionary.Add throws on duplicate keys.
                if(loaded)
                {
                    return loadedFonts.Count;
                }

                loadedFonts.Add(Fonts.MenuTitle, game.Content.Load<SpriteFont>("Fonts\\MenuTitle"));
                loadedFonts.Add(Fonts.MenuMain, game.Content.Load<SpriteFont>("Fonts\\MenuMain"));

                loaded = true;

                return loadedFonts.Count();
            }
        }

        public static List<Fonts> LoadedFonts
        {
            get
            {
                // ToList builds a new list, so callers cannot change the dictionary through it.
                return loadedFonts.Keys.ToList();
            }
        }

        public static SpriteFont Font(Fonts font)
        {
            if(!loadedFonts.ContainsKey(font))
            {
                throw new Exception("Attempted to use unknown font: " + font.ToString());
            }

            return loadedFonts[font];
        }
    }
}
