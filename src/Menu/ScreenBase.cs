/*
 * Supplies shared drawing helpers for screens: centred titles and text, bottom-line text,
 * word-wrapped blocks, centred sprites, backgrounds and button prompts, all laid out against the
 * viewport and a fixed border. Every text helper first turns [NL] markers into newlines through
 * KeywordReplace, so measurements include the line breaks. Wrapped blocks go through WrapText,
 * which breaks on spaces, and DrawCenteredBlock then centres each resulting line through
 * DrawCentred.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using QuizQuest.Content;
using System;
using System.Text;

namespace QuizQuest.Menu
{
    public abstract class ScreenBase
    {
        // Default Colours
        protected readonly Color DefaultTitleColor = Color.White;
        protected readonly Color DefaultTextColor = Color.White;
        protected readonly Color DefaultSelectedColor = Color.Lime;
        protected readonly Color DefaultDisabledColor = Color.Gray;
        protected readonly Color DefaultErrorColor = Color.Red;
        protected readonly Color DefaultNoteColor = Color.LightGray;
        protected readonly Color DefaultInputColor = Color.LightGray;

        // Some Measurements
        protected readonly int TopNormalText = 120;
        /// <summary>
        /// Margin in pixels from the viewport edges: X is used for the right-hand button prompts,
        /// and Y for the title's top and the bottom text line.
        /// </summary>
        protected readonly Vector2 ScreenBorder = new Vector2() {X= 60f, Y = 50f };


        // MEEEETHODS
        // Title
        protected void DrawTitle(SpriteBatch spriteBatch, string titleText, Color col) {
            KeywordReplace(ref titleText);
            int screenCentre = spriteBatch.GraphicsDevice.Viewport.Width / 2;
            // Centres the title horizontally: with a 1280-pixel viewport and a 300-pixel title, x
            // is 640 - 150 = 490, and the top sits at the border's Y.
            float titleCentreX = screenCentre - FontManager.Font(Fonts.MenuTitle).MeasureString(titleText).X / 2;
            spriteBatch.DrawString(FontManager.Font(Fonts.MenuTitle), titleText, new Vector2(titleCentreX, ScreenBorder.Y), col);
        }

        // Draw text centred at a point (accepts newlines)
        protected void DrawCentred(SpriteBatch spriteBatch, string text, int middleX, int middleY, Color col) {
            KeywordReplace(ref text);
            // Subtracting half the measured size puts the text's centre at the given point,
            // treating multi-line text as one box.
            float textCentreX = middleX - FontManager.Font(Fonts.MenuMain).MeasureString(text).X / 2;
            float textCentreY = middleY - FontManager.Font(Fonts.MenuMain).MeasureString(text).Y / 2;
            spriteBatch.DrawString(FontManager.Font(Fonts.MenuMain), text, new Vector2(textCentreX, textCentreY), col);
        }
        // Draw text centred at a point (accepts newlines)
        protected void DrawCentred(SpriteBatch spriteBatch, string text, int middleX, int middleY, Fonts font, Color col) {
            KeywordReplace(ref text);
            float textCentreX = middleX - FontManager.Font(font).MeasureString(text).X / 2;
            float textCentreY = middleY - FontManager.Font(font).MeasureString(text).Y / 2;
            spriteBatch.DrawString(FontManager.Font(font), text, new Vector2(textCentreX, textCentreY), col);
        }

        // Draw text at the bottom of the screen
        protected void DrawBase(SpriteBatch spriteBatch, string text, Color col) {
            KeywordReplace(ref text);
            float textCentreX, textCentreY;
            textCentreX = spriteBatch.GraphicsDevice.Viewport.Width / 2 - FontManager.Font(Fonts.MenuMain).MeasureString(text).X / 2;
            // The text is vertically centred on a line one border above the bottom; for a
            // 720-pixel viewport that line is 670.
            textCentreY = spriteBatch.GraphicsDevice.Viewport.Height - ScreenBorder.Y - FontManager.Font(Fonts.MenuMain).MeasureString(text).Y / 2;
            spriteBatch.DrawString(FontManager.Font(Fonts.MenuMain), text, new Vector2(textCentreX, textCentreY), col);
        }
        protected void DrawBlock(SpriteBatch spriteBatch, string text, Vector2 position, int maxWidth, Fonts font, Color col) {
            // Drawn from the top-left position; WrapText applies the keyword replacement, so it is
            // not repeated here.
            string wrappedText = WrapText(text, maxWidth, FontManager.Font(font));
            spriteBatch.DrawString(FontManager.Font(font), wrappedText, position, col);
        }
        protected void DrawCenteredBlock(SpriteBatch spriteBatch, string text, Vector2 position, int maxWidth, Fonts font, Color col) {
            SpriteFont sFont = FontManager.Font(font);

            string wrappedText = WrapText(text, maxWidth, FontManager.Font(font));
            string[] splitText = wrappedText.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

            // Starts half the wrapped block's height above position.Y so the block as a whole is
            // vertically centred there.
            float heightPos = position.Y - sFont.MeasureString(wrappedText).Y / 2;
            foreach (string str in splitText) {
                // Each line is centred on its own, so lines of different widths stay centred, and
                // on the middle of its own line height.
                DrawCentred(spriteBatch, str, (int)position.X, (int)(heightPos + sFont.MeasureString(str).Y / 2), font, col);
                heightPos += sFont.MeasureString(str).Y;
            }
        }

        // Draw sprite centred at a point
        protected void DrawCenteredSprite(SpriteBatch spriteBatch, Texture2D sprite, Vector2 position) {
            DrawCenteredSprite(spriteBatch, sprite, position, Color.White);
        }
        protected void DrawCenteredSprite(SpriteBatch spriteBatch, Texture2D sprite, Vector2 position, Color col) {
            // Uses integer halves of the texture size, so a 65-pixel-wide sprite is shifted left
            // by 32.
            float topCornerX = position.X - (sprite.Width / 2);
            float topCornerY = position.Y - (sprite.Height / 2);
            spriteBatch.Draw(sprite, new Vector2(topCornerX, topCornerY), col);
        }

        // Draw background
        protected void DrawBackground(SpriteBatch spriteBatch, Background background) {
            // A missing background is skipped instead of drawn.
            if (BackgroundManager.BG(background) != null) { 
                spriteBatch.Draw(BackgroundManager.BG(background), spriteBatch.GraphicsDevice.Viewport.Bounds, Color.White);
            }
        }

        // Draw a button
        protected void DrawInputHelper(SpriteBatch spriteBatch, Buttons button, string text, int position) {
            // Only buttons that SpriteManager has loaded work here; for any other button the null
            // texture makes the Width read throw NullReferenceException.
            Texture2D buttonSprite = SpriteManager.Sprite(button);
            float iconPosX = (spriteBatch.GraphicsDevice.Viewport.Width) - ScreenBorder.X - buttonSprite.Width / 2;
            // Prompts stack upwards from the bottom line by one sprite width per position. With a
            // 1280x720 viewport and a 64x64 sprite at position 1, x is 1280 - 60 - 32 = 1188 and y
            // is (670 - 32) - 64 = 574.
            int iconPosY = (ScreenPositionBaseY(spriteBatch) - buttonSprite.Height/2) - buttonSprite.Width * position;

            DrawCenteredSprite(spriteBatch, buttonSprite, new Vector2(iconPosX, iconPosY), Color.White);
            Vector2 measurement = FontManager.Font(Fonts.MenuMain).MeasureString(text);
            // The text is right-aligned to end 0.4 of the border, 24 pixels, left of the icon's
            // centre, and is vertically centred on the icon.
            float textPosX = iconPosX - ScreenBorder.X*0.4f - measurement.X;
            float textPosY = iconPosY - measurement.Y / 2;
            spriteBatch.DrawString(FontManager.Font(Fonts.MenuMain), text, new Vector2(textPosX, textPosY), DefaultInputColor);
        }


        // Convinience methods
        protected int ScreenPositionCentreX(SpriteBatch spriteBatch) {
            return spriteBatch.GraphicsDevice.Viewport.Width / 2;
        }
        protected int ScreenPositionBaseY(SpriteBatch spriteBatch) {
            return spriteBatch.GraphicsDevice.Viewport.Height  - (int)ScreenBorder.Y;
        }
        private string WrapText(string text, float maxWidth, SpriteFont font) {
            KeywordReplace(ref text);
            // Splits only on spaces; each word is appended with a trailing space, and lineWidth
            // tracks the running line width including those spaces.
            string[] words = text.Split(' ');
            StringBuilder wrappedText = new StringBuilder();
            float spaceWidth = font.MeasureString(" ").X;
            float lineWidth = 0f;

            foreach (string word in words) {
                float wordWidth = font.MeasureString(word).X;

                // If the word has a newline in it already split it up
                if (word.Contains(Environment.NewLine)) {
                    string[] splitWord = word.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
                    if (lineWidth + font.MeasureString(splitWord[0]).X > maxWidth) {
                        wrappedText.Append(Environment.NewLine);
                        lineWidth = 0f;
                    }
                    wrappedText.Append(splitWord[0]);

                    if (splitWord.Length > 1) {
                        for (int i = 1; i < splitWord.Length; i++) {
                            wrappedText.Append(Environment.NewLine + splitWord[i] + ' ');
                            lineWidth = font.MeasureString(splitWord[i]).X + spaceWidth;
                        }
                    }
                }
                else {
                    // A word fits only if the line stays strictly under maxWidth. With maxWidth
                    // 100, a space width of 10 and words of 30, 40 and 40, the third word sees 90
                    // + 40 = 130 and starts a new line with lineWidth 50.
                    if (lineWidth + wordWidth < maxWidth) {
                        wrappedText.Append(word + ' ');
                        lineWidth += wordWidth + spaceWidth;
                    }
                    else {
                        wrappedText.Append(Environment.NewLine + word + ' ');
                        lineWidth = wordWidth + spaceWidth;
                    }
                }
            }

            return wrappedText.ToString();
        }

        // These keywords are accepted in any text blurb to be replaced with some content
        private void KeywordReplace(ref string text) {
            // Runs before any measuring, so text sizes reflect the inserted line breaks.
            text = text.Replace("[NL]", Environment.NewLine);
        }
    }
}
