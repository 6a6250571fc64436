/*
 * Timed message popup drawn at the bottom centre of the screen, optionally over a solid box sized
 * to the text. Timing starts in the constructor. Each Draw call checks the elapsed wall-clock
 * time; once the duration in seconds has passed, it releases the box texture and raises
 * OnTimerExpired instead of drawing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using QuizQuest.Content;

namespace QuizQuest.Menu.Game;

public class InGamePopups:ScreenBase
{
    private string text;
    private double duration;
    private InGamePopupsPositions position;
    private DateTime startTime;
    private Vector2 dimensions;
    private Color textColour = Color.White;
    private Color bgColour = Color.Navy;
    public event Action OnTimerExpired;
    bool useTexture;
    private Texture2D rectangleTexture;

    public InGamePopups(string text, double duration, InGamePopupsPositions position)
    {
        SetupPopup(text, duration, position);
        useTexture = false;
    }

    public InGamePopups(string text, double duration, InGamePopupsPositions position,GraphicsDevice gfx)
    {
        SetupPopup(text, duration, position);
        // The box is 1.1 times the measured text size in each dimension, so a 200 × 40 text gives
        // a 220 × 44 box.
        this.dimensions = FontManager.Font(Fonts.MenuMain).MeasureString(text)*1.1f;
        rectangleTexture = new Texture2D(gfx, (int) this.dimensions.X, (int) this.dimensions.Y);
        // Builds one white pixel for every texel of the box texture.
        Color[] data = new Color[(int) this.dimensions.X * (int) this.dimensions.Y];
        for (int i = 0; i < data.Length; i++)
            data[i] = Color.White;
        rectangleTexture.SetData(data);
        useTexture = true;
    }

    public void Draw(SpriteBatch spriteBatch)
    {
        // Expiry is measured with DateTime.Now, so it follows wall-clock time rather than
        // GameTime.
        if ((DateTime.Now - startTime) > TimeSpan.FromSeconds(duration))
        {
            // An expired popup is never drawn again, so its box texture is released here.
            rectangleTexture?.Dispose();
            OnTimerExpired();
            return;
        }
        switch (position)
        {
            case InGamePopupsPositions.BottomCenter:
            {
                if (useTexture)
                    DrawCenteredSprite(spriteBatch, rectangleTexture,
                        new Vector2(ScreenPositionCentreX(spriteBatch),ScreenPositionBaseY(spriteBatch)- dimensions.Y/2));
                DrawBase(spriteBatch,text,textColour);
            }
                break;
            default:
                // Only BottomCenter is handled. Any other position throws on a Draw made before
                // expiry.
                throw new Exception("Popup position not supported");
        }
    }

    private void SetupPopup(string text, double duration, InGamePopupsPositions position)
    {
        this.text = text;
        this.duration = duration;
        this.position = position;
        this.startTime= DateTime.Now;
    }
}
