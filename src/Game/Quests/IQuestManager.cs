/*
 * Contract for a quest runner that is initialised with the game, takes answer buttons and returns
 * a Round for each, and raises events carrying a string on quest completion or game over.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace QuizQuest.Game.Quests
{
    public interface IQuestManager : IDisposable
    {
        event Action<Quest, string> OnQuestComplete;
        event Action<Quest, string> OnGameOver;

        void Initialise(Microsoft.Xna.Framework.Game game);
        void StartQuest(Quest quest);
        void SetRound(int roundId);

        Round AnswerGiven(Buttons answerButton);
    }
}
