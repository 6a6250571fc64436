/*
 * Reads each named quest and quiz text file under the game's content root into lines and hands
 * them to a parser, returning all results in one list sorted by name. The fixed name lists set in
 * the constructor decide which files load, and each name serves both as the file name and as the
 * name passed to the parser. A fresh parser is made on every LoadQuestFiles call, and the two
 * private loaders rely on that call having created it first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;

namespace QuizQuest.Game.Quests
{
    public class QuestFileLoader
    {
        private readonly List<string> questFiles;
        private readonly List<string> quizFiles;

        private QuestFileParser questFileParser;

        public QuestFileLoader()
        {
            questFiles = new List<string>
                         {
                             "The Locked Room",
                             "Demon School",
                             "Adventures in Text"
                         };

            quizFiles = new List<string>
                        {
                            "Halloween Quiz",
                            "International Quiz",
                            "Gamers Quiz"
                        };
        }

        public List<Quest> LoadQuestFiles(Microsoft.Xna.Framework.Game game)
        {
            questFileParser = new QuestFileParser();

            var loadedQuestFiles = new List<Quest>();

            foreach (var questFile in questFiles)
            {
                // Quest files live under Data/Quests and quiz files under Data/Quizes, each with a
                // .txt suffix; a missing file makes the StreamReader throw and stops the whole
                // load.
                var path = Path.Combine(game.Content.RootDirectory, "Data/Quests/" + questFile + ".txt");

                var quest = LoadQuestFile(path, questFile);

                loadedQuestFiles.Add(quest);
            }

            foreach (var quizFile in quizFiles)
            {
                var path = Path.Combine(game.Content.RootDirectory, "Data/Quizes/" + quizFile + ".txt");

                var quiz = LoadQuizFile(path, quizFile);

                loadedQuestFiles.Add(quiz);
            }

            // Sorting by Name mixes quests and quizzes together, so an entry's position does not
            // tell which kind it is.
            return loadedQuestFiles.OrderBy(o => o.Name).ToList();
        }

        private Quest LoadQuestFile(string path, string fileName)
        {
            var lines = new List<string>();

            using (var sr = new StreamReader(path))
            {
                string line;

                while ((line = sr.ReadLine()) != null)
                {
                    lines.Add(line);
                }
            }

            // get the quest from the text file
            return questFileParser.ParseQuestFile(lines, fileName);
        }

        private Quiz LoadQuizFile(string path, string fileName)
        {
            var lines = new List<string>();

            using (var sr = new StreamReader(path))
            {
                string line;

                while ((line = sr.ReadLine()) != null)
                {
                    lines.Add(line);
                }
            }

            // get the quiz from the text file
            return questFileParser.ParseQuizFile(lines, fileName);
        }
    }
}
