/*
 * Tracks one pad's running score: it starts at zero, AddScore adds to it, and ResetData sets it
 * back to zero.
 */
using Microsoft.Xna.Framework;

namespace QuizQuest.Players;

public class Player
{
    public Player(PlayerIndex index)
    {
        this.Index = index;
        this.ResetData();
    }

    public int Score { get; private set; }

    public PlayerIndex Index { get; private set; }

    public void ResetData()
    {
        this.Score = 0;
    }

    public void AddScore(int score)
    {
        this.Score += score;
    }
}
