/*
 * Question screen for one round. It types out the round's message, then reveals the enabled answer
 * buttons one at a time at random intervals. It forwards each A, B, X or Y press, with the pad
 * that made it, to OnPlayerVote. StartRound must run first: it sets the round, the voting players
 * and the enabled answers, and resets the reveal state that CompleteDisplayingScreen advances on
 * each update. DrawQuestionAndAnswers lists the revealed answers and greys out players who have
 * answered. DrawProcessing and DrawFinalAnswer replace that list with a status line or the single
 * chosen answer.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using QuizQuest.Content;
using QuizQuest.Core;
using QuizQuest.Game;
using QuizQuest.Players;

namespace QuizQuest.Menu.Game;

public class GameScreen : MenuBase
{
    private Round currentRound;
    /// <summary>
    /// Number of message characters shown so far. It grows by two per update until it reaches the
    /// message length.
    /// </summary>
    private int descriptionLength;
    /// <summary>
    /// Answer buttons already revealed, in reveal order; these are the rows that get drawn.
    /// </summary>
    private List<Buttons> answerShown;
    private List<PlayerIndex> pendingPlayers;
    /// <summary>
    /// Milliseconds left before the next answer is revealed.
    /// </summary>
    private int ticker;
    private List<Buttons> enabledAnswers;

    public event Action<PlayerIndex, Buttons> OnPlayerVote;

    public void StartRound(Round round, List<PlayerIndex> players, List<Buttons> enabledAnswers)
    {
        answerShown = new List<Buttons>();
        pendingPlayers = players;
        currentRound = round;
        descriptionLength = 0;
        // The first answer waits a random 200 to 500 ms, counted only once the message is fully
        // typed. Later answers wait 150 to 250 ms.
        ticker = Randomiser.Int(200, 500);
        this.enabledAnswers = enabledAnswers;
    }

    public bool CompleteDisplayingScreen(GameTime gameTime)
    {
        // Returns true only when the message is fully shown, the ticker has run out and no answer
        // is left to reveal. Every other call returns false.
        if (descriptionLength >= currentRound.Message.Length)
        {
            ticker -= gameTime.ElapsedGameTime.Milliseconds;
            if (ticker <= 0)
            {
                ticker = Randomiser.Int(150, 250);
                // Answers are revealed in A, B, X, Y order, at most one per expired tick, and
                // disabled or already-shown buttons are skipped. For example, with A and X
                // enabled, the first tick shows A, the second shows X and the third returns true.
                if (AddAnswerShown(Buttons.A))
                    return false;
                if (AddAnswerShown(Buttons.B))
                    return false;
                if (AddAnswerShown(Buttons.X))
                    return false;
                if (AddAnswerShown(Buttons.Y))
                    return false;

                return true;
            }

            return false;
        }

        // Typing advances two characters per call. The count is clamped to the message length so
        // the Substring in DrawMain stays in range.
        descriptionLength += 2;
        if (descriptionLength > currentRound.Message.Length)
            descriptionLength = currentRound.Message.Length;

        return false;
    }

    public void DrawQuestionAndAnswers(SpriteBatch spriteBatch, Dictionary<PlayerIndex, Buttons> playerAnswers, Background background)
    {
        this.DrawMain(spriteBatch, this.DefaultTextColor, background);
        SpriteFont font = FontManager.Font(Fonts.MenuMain);
        // Measuring a string with tall and descending letters gives the full line height. Each row
        // then adds 10 pixels of padding.
        float lineHeight = font.MeasureString("agT1!y").Y;
        float rowHeight = lineHeight + 10f;
        // Four rows are reserved above the bottom border, one for each possible answer button.
        float rowY = spriteBatch.GraphicsDevice.Viewport.Height - this.ScreenBorder.Y - 4 * rowHeight;
        for (int index = 0; index < this.answerShown.Count; ++index)
        {
            // The row position advances only when an answer is drawn, so the drawn rows stay
            // packed together.
            if (this.enabledAnswers.Contains(this.answerShown[index]))
            {
                // The button icon is centred at one fifth of the width plus half its own width.
                // The answer text starts two icon widths past that fifth.
                this.DrawCenteredSprite(spriteBatch, SpriteManager.Sprite(this.answerShown[index]), new Vector2(spriteBatch.GraphicsDevice.Viewport.Width / 5 + SpriteManager.Sprite(this.answerShown[index]).Width / 2, rowY + lineHeight / 2f));
                spriteBatch.DrawString(font, this.currentRound.AvailableAnswers[this.answerShown[index]].Text, new Vector2(spriteBatch.GraphicsDevice.Viewport.Width / 5 + SpriteManager.Sprite(this.answerShown[index]).Width * 2, rowY), this.DefaultTextColor);
                rowY += rowHeight;
            }
        }
        // Player status icons are drawn only when more than one player is voting.
        if (this.pendingPlayers.Count <= 1)
            return;
        float y = this.TopNormalText + 32;
        int x = spriteBatch.GraphicsDevice.Viewport.Width - (int) this.ScreenBorder.X - 48;
        foreach (PlayerIndex pendingPlayer in this.pendingPlayers)
        {
            Profile profile = ProfileManager.Profile(pendingPlayer);
            // A player with no profile picture gets the generic sprite for that pad. Either image
            // turns grey once the player has an entry in playerAnswers.
            if (profile == null || profile.Image == null)
            {
                if (playerAnswers.ContainsKey(pendingPlayer))
                    this.DrawCenteredSprite(spriteBatch, SpriteManager.Sprite(pendingPlayer), new Vector2(x, y), Color.Gray);
                else
                    this.DrawCenteredSprite(spriteBatch, SpriteManager.Sprite(pendingPlayer), new Vector2(x, y));
            }
            else if (playerAnswers.ContainsKey(pendingPlayer))
                this.DrawCenteredSprite(spriteBatch, profile.Image, new Vector2(x, y), Color.Gray);
            else
                this.DrawCenteredSprite(spriteBatch, profile.Image, new Vector2(x, y));
            // Player icons stack downward in the right margin, 80 pixels apart.
            y += 80f;
        }
    }

    public void DrawProcessing(SpriteBatch spriteBatch, Background background)
    {
        this.DrawMain(spriteBatch, this.DefaultTextColor, background);
        SpriteFont font = FontManager.Font(Fonts.MenuMain);
        // Uses the same row layout as the answer list, so "Processing" appears where the first
        // answer would.
        float rowHeight = font.MeasureString("agT1!y").Y + 10f;
        float rowY = spriteBatch.GraphicsDevice.Viewport.Height - this.ScreenBorder.Y - 4 * rowHeight;
        this.DrawCentred(spriteBatch, "Processing", spriteBatch.GraphicsDevice.Viewport.Width / 2, (int) rowY, this.DefaultSelectedColor);
    }

    public void DrawFinalAnswer(SpriteBatch spriteBatch, Buttons answer, Background background)
    {
        // Looks the answer's text up in the current round. The other overload takes the text
        // directly.
        this.DrawFinalAnswer(spriteBatch, answer, this.currentRound.AvailableAnswers[answer].Text, background);
    }

    public void DrawFinalAnswer(SpriteBatch spriteBatch, Buttons answer, string answerText, Background background)
    {
        this.DrawMain(spriteBatch, this.DefaultTextColor, background);
        SpriteFont font = FontManager.Font(Fonts.MenuMain);
        float lineHeight = font.MeasureString("agT1!y").Y;
        float rowHeight = lineHeight + 10f;
        float rowY = spriteBatch.GraphicsDevice.Viewport.Height - this.ScreenBorder.Y - 4 * rowHeight;
        this.DrawCenteredSprite(spriteBatch, SpriteManager.Sprite(answer), new Vector2(spriteBatch.GraphicsDevice.Viewport.Width / 5 + SpriteManager.Sprite(answer).Width / 2, rowY + lineHeight / 2f));
        // The chosen answer is drawn in the selected colour, unlike the plain answer list.
        spriteBatch.DrawString(font, answerText, new Vector2(spriteBatch.GraphicsDevice.Viewport.Width / 5 + SpriteManager.Sprite(answer).Width * 2, rowY), this.DefaultSelectedColor);
    }

    /// <summary>
    /// Start does nothing on this screen.
    /// </summary>
    protected override void OnStartReleased(PlayerIndex index)
    {
    }

    protected override void OnBackReleased(PlayerIndex index)
    {
        // Only the controlling pad can leave, and it returns to the main menu.
        if (index != this.mainController)
            return;
        SfxManager.PlaySound(Sfx.Back);
        this.ChangeScreen(GameState.MainMenu);
    }

    protected override void OnAReleased(PlayerIndex index)
    {
        // Presses from any pad are forwarded here without checking the enabled answers or the
        // pending players.
        this.OnPlayerVote(index, Buttons.A);
    }

    protected override void OnBReleased(PlayerIndex index)
    {
        this.OnPlayerVote(index, Buttons.B);
    }

    protected override void OnXReleased(PlayerIndex index)
    {
        this.OnPlayerVote(index, Buttons.X);
    }

    protected override void OnYReleased(PlayerIndex index)
    {
        this.OnPlayerVote(index, Buttons.Y);
    }

    private string DrawMain(SpriteBatch spriteBatch, Color col, Background background)
    {
        this.DrawBackground(spriteBatch, background);
        this.DrawTitle(spriteBatch, this.currentRound.Title, this.DefaultTitleColor);
        int fifthWidth = spriteBatch.GraphicsDevice.Viewport.Width / 5;
        int sixthWidth = spriteBatch.GraphicsDevice.Viewport.Width / 6;
        // Only the typed-out prefix of the message is drawn, which produces the typing effect.
        string text = this.currentRound.Message.Substring(0, this.descriptionLength);
        // With a single player the text starts at one fifth of the width; with more players it
        // starts at one sixth.
        this.DrawBlock(spriteBatch, text, new Vector2(this.pendingPlayers.Count == 1 ? fifthWidth : sixthWidth, this.TopNormalText), 3 * fifthWidth, Fonts.MenuMain, col);
        return text;
    }

    private bool AddAnswerShown(Buttons button)
    {
        // Returns true only when the button is newly revealed, which makes
        // CompleteDisplayingScreen stop for this tick.
        if (this.answerShown.Contains(button) || !this.enabledAnswers.Contains(button))
            return false;
        this.answerShown.Add(button);
        return true;
    }
}
