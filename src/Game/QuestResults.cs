/*
 * Holds how a quest ended: whether it succeeded, the quest, the star player, the group score and a
 * message. The constructor sets all five values and nothing else in the class changes them.
 */
using Microsoft.Xna.Framework;
using QuizQuest.Game.Quests;

namespace QuizQuest.Game;

public class QuestResults
{
    public QuestResults(bool success, Quest quest, PlayerIndex starPlayer, int groupScore, string message)
    {
        this.Success = success;
        this.Quest = quest;
        this.StarPlayer = starPlayer;
        this.GroupScore = groupScore;
        this.Message = message;
    }

    public bool Success { get; private set; }

    public Quest Quest { get; private set; }

    public PlayerIndex StarPlayer { get; private set; }

    public int GroupScore { get; private set; }

    public string Message { get; private set; }
}
