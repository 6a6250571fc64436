/*
 * Turns the lines of one quest or quiz text file into a Quest or Quiz, scanning the whole list
 * once per kind of entry rather than in a single pass. Each line splits on "::" into segments, and
 * the first segment picks the kind: quest header lines (name, description, background,
 * questioncount), trial, checkpoint, and round lines, which are either details or answers. Round
 * details split further on "||" into key=value fields, and answers carry value=text plus optional
 * key=value segments. Malformed entries throw exceptions that name the file and line, while lines
 * with an unknown first segment, blank ones included, are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuizQuest.Content;

namespace QuizQuest.Game.Quests
{
    public class QuestFileParser
    {
        /// <summary>
        /// Delimiters nest: "::" separates the segments of a line, "||" separates fields inside a
        /// round details segment, and "=" separates a key from its value.
        /// </summary>
        private const string MainDelim = "::";
        private const string FieldDelim = "||";
        private const string ParamDelim = "=";

        /// <summary>
        /// Builds a Quest from header values, rounds parsed in quest mode, the trial flag and
        /// checkpoints; header entries missing from the file leave the defaults below.
        /// </summary>
        public Quest ParseQuestFile(List<string> lines, string fileName)
        {
            var questName = "Unknown";
            var questDesc = "No description found in file";
            var questBg = Background.Main;

            GetQuestGenericDetails(ref questName, ref questDesc, ref questBg, lines, fileName);

            var quest = new Quest(questName, questDesc, LoadRounds(lines, fileName, false), questBg);

            if (GetTrialEnabled(lines))
            {
                quest.TrialEnabled = true;
            }

            var checkpoints = GetCheckpoints(lines, fileName);

            foreach (var checkpoint in checkpoints)
            {
                quest.AddCheckpoint(checkpoint);
            }

            return quest;
        }

        /// <summary>
        /// Same flow as ParseQuestFile plus the questioncount header, which gives a count of 0 when
        /// absent; answers are parsed in quiz mode and no checkpoint lines are read.
        /// </summary>
        public Quiz ParseQuizFile(List<string> lines, string fileName)
        {
            var questName = "Unknown";
            var questDesc = "No description found in file";
            var questBg = Background.Main;
            var questionCount = 0;

            GetQuestGenericDetails(ref questName, ref questDesc, ref questBg, lines, fileName);
            GetQuestQuizDetails(ref questionCount, lines, fileName);

            var quest = new Quiz(questName, questDesc, questBg, questionCount);

            if (GetTrialEnabled(lines))
            {
                quest.TrialEnabled = true;
            }

            var loadedRounds = LoadRounds(lines, fileName, true);

            foreach (var round in loadedRounds)
            {
                quest.AddRound(round);
            }

            return quest;
        }

        /// <summary>
        /// Scans every line, so the last quest::questioncount line wins; lines of other kinds fail
        /// the first check in GetQuizQuestionCount and change nothing.
        /// </summary>
        private void GetQuestQuizDetails(ref int questionCount, List<string> lines, string fileName)
        {
            foreach (var line in lines)
            {
                GetQuizQuestionCount(line, fileName, ref questionCount);
            }
        }

        /// <summary>
        /// Tries name, then description, then background on each quest line, stopping at the first
        /// that matches; a repeated key is overwritten, so its last occurrence counts. A quest line
        /// with any other second segment passes through all three unchanged.
        /// </summary>
        private void GetQuestGenericDetails(ref string questName, ref string questDesc, ref Background questBackground, List<string> lines, string fileName)
        {
            foreach (var line in lines)
            {
                if (!IsLineQuest(line))
                {
                    continue;
                }

                if (GetQuestName(line, fileName, ref questName))
                {
                    continue;
                }

                if (GetQuestDesc(line, fileName, ref questDesc))
                {
                    continue;
                }

                GetQuestBg(line, fileName, ref questBackground);
            }
        }

        /// <summary>
        /// Returns true at the first trial line whose value is true, yes or enabled in any case; a
        /// trial line with another value does not end the scan, so a later enabling line still
        /// counts. A trial line needs a second segment or indexing segments[1] throws.
        /// </summary>
        private bool GetTrialEnabled(List<string> lines)
        {
            foreach (var line in lines)
            {
                var segments = SplitLine(line);

                if (segments[0].Equals("trial", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (segments[1].Equals("true", StringComparison.CurrentCultureIgnoreCase) ||
                        segments[1].Equals("yes", StringComparison.CurrentCultureIgnoreCase) ||
                        segments[1].Equals("enabled", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Collects checkpoint lines with exactly three segments in file order, silently ignoring
        /// checkpoint lines with any other segment count. For example checkpoint::4::Hall gives
        /// round 4 with text Hall, while a round ID of 0 or one that isn't an integer throws.
        /// </summary>
        private List<Checkpoint> GetCheckpoints(List<string> lines, string fileName)
        {
            var checkpoints = new List<Checkpoint>();

            foreach (var line in lines)
            {
                var segments = SplitLine(line);

                if (segments.Length == 3 && segments[0].Equals("checkpoint", StringComparison.CurrentCultureIgnoreCase))
                {
                    var roundId = 0;

                    bool success = int.TryParse(segments[1], out roundId);

                    if (!success || roundId == 0)
                        throw new Exception("Invalid checkpoint round ID value for " + fileName + ": " + line);

                    checkpoints.Add(new Checkpoint(roundId, segments[2]));
                }
            }

            return checkpoints;
        }

        /// <summary>
        /// Quest header lines need a second segment naming the key and a third holding the value,
        /// which is trimmed; a bare quest line throws on segments[1].
        /// </summary>
        private bool GetQuestName(string line, string fileName, ref string questName)
        {
            var segments = SplitLine(line);

            if (segments[0].Equals("quest", StringComparison.CurrentCultureIgnoreCase) &&
                segments[1].Equals("name", StringComparison.CurrentCultureIgnoreCase))
            {
                questName = segments[2].Trim();

                return true;
            }

            return false;
        }

        private bool GetQuestDesc(string line, string fileName, ref string questDesc)
        {
            var segments = SplitLine(line);

            if (segments[0].Equals("quest", StringComparison.CurrentCultureIgnoreCase) &&
                segments[1].Equals("description", StringComparison.CurrentCultureIgnoreCase))
            {
                questDesc = segments[2].Trim();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Background values are trimmed and lower-cased before matching, so " Halloween " and
        /// "halloween" both give Background.Halloween; any value outside the four known names
        /// throws rather than keeping the default.
        /// </summary>
        private bool GetQuestBg(string line, string fileName, ref Background questBg)
        {
            var segments = SplitLine(line);

            if (segments[0].Equals("quest", StringComparison.CurrentCultureIgnoreCase) &&
                segments[1].Equals("background", StringComparison.CurrentCultureIgnoreCase))
            {
                var bgValue = segments[2].Trim().ToLower();

                if (bgValue.Equals("main"))
                {
                    questBg = Background.Main;
                }
                else if (bgValue.Equals("halloween"))
                {
                    questBg = Background.Halloween;
                }
                else if (bgValue.Equals("lockedroom"))
                {
                    questBg = Background.LockedRoom;
                }
                else if (bgValue.Equals("aeski"))
                {
                    questBg = Background.Aeski;
                }
                else
                {
                    throw new Exception("Unknown background type: " + bgValue + " [line: " + line + "]");
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// The count is parsed as Int16, so it must be a whole number from -32768 to 32767 or Parse
        /// throws; the result is then widened into questionCount.
        /// </summary>
        private bool GetQuizQuestionCount(string line, string fileName, ref int questionCount)
        {
            var segments = SplitLine(line);

            if (segments[0].Equals("quest", StringComparison.CurrentCultureIgnoreCase) &&
                segments[1].Equals("questioncount", StringComparison.CurrentCultureIgnoreCase))
            {
                questionCount = Int16.Parse(segments[2].Trim());

                return true;
            }

            return false;
        }

        /// <summary>
        /// Groups round lines by numeric ID into one Round each, creating a placeholder the first
        /// time an ID appears so details and answers can arrive in any order. A details line
        /// replaces the Round with a new one built from the old values updated by its fields,
        /// keeping the old answers and actions, while an answer line adds to the existing Round.
        /// The returned list comes from the dictionary's values and is not sorted by ID.
        /// </summary>
        private List<Round> LoadRounds(List<string> lines, string fileName, bool isQuiz)
        {
            var rounds = new Dictionary<int, Round>();

            foreach (var line in lines)
            {
                if (!IsLineRound(line))
                {
                    continue;
                }

                var roundId = GetRoundId(line, fileName);

                if (!rounds.ContainsKey(roundId))
                {
                    // Placeholder values persist for any round that never gets a details line, so
                    // a round with only answer lines stays a GameOver round titled UnknownRound.
                    rounds.Add(roundId, new Round(roundId, "UnknownRound", "Details not loaded", RoundType.GameOver));
                }

                // Current values are read first so a details line only changes the keys it names;
                // for example a second details line with just title=Cellar keeps the message and
                // type from the first.
                var roundTitle = rounds[roundId].Title;
                var roundMsg = rounds[roundId].Message;
                var roundRoundType = rounds[roundId].RoundType;
                var roundTrack = rounds[roundId].Track;

                var roundAnswers = rounds[roundId].AvailableAnswers;

                if (IsLineRoundDetails(line))
                {
                    var segments = SplitLine(line);
                    // The fields sit in segment 3, so a details line needs at least four segments.
                    // Every field is offered to each parser below, and each throws unless the
                    // field holds exactly one '=', so an empty field or a value containing '='
                    // fails the whole file.
                    var fields = SplitField(segments[3]);

                    var actions = rounds[roundId].Actions;

                    foreach (var field in fields)
                    {
                        ParseFieldForStringParameter(field, "title", ref roundTitle, line, fileName);
                        // If a field list holds both msg and message, whichever comes later wins.
                        ParseFieldForStringParameter(field, "msg", ref roundMsg, line, fileName);
                        ParseFieldForStringParameter(field, "message", ref roundMsg, line, fileName);  //allow both instead of a horrible mess of code

                        ParseFieldForRoundType(field, ref roundRoundType, line, fileName);
                        ParseFieldForTrack(field, ref roundTrack, line, fileName);

                        // Fields whose key isn't a known action give null and add nothing.
                        var act = ParseFieldForAction(field, line, fileName);

                        if (act != null)
                        {
                            actions.Add(act);
                        }
                    }

                    rounds[roundId] = new Round(roundId, roundTitle, roundMsg, roundRoundType, roundTrack, roundAnswers);

                    // Actions gathered on the old Round, from earlier details lines and this one,
                    // are re-added to the replacement through AddAction.
                    foreach (var a in actions)
                    {
                        rounds[roundId].AddAction(a);
                    }
                }
                else if (IsLineRoundAnswer(line))
                {
                    Answer respAnswer;

                    // In quiz mode the value from value=text goes in the third constructor
                    // argument with 0 second and any Score segment is not read; in quest mode the
                    // value goes second and the Score segment third.
                    if (isQuiz)
                    {
                        respAnswer = new Answer(ParseForAnswerText(line, fileName), 0, ParseForAnswerValue(line, fileName));
                    }
                    else
                    {
                        respAnswer = new Answer(ParseForAnswerText(line, fileName), ParseForAnswerValue(line, fileName),
                            RetrieveAnswerAdditionalParamScore(line, fileName));
                    }

                    // Min and max score and required items are applied after construction in both
                    // modes.
                    RetrieveAndSetAnswerAdditionalParam(line, fileName, ref respAnswer);

                    rounds[roundId].AddAnswer(respAnswer);                            
                }
            }

            return rounds.Values.ToList();
        }

        /// <summary>
        /// The second segment must be an integer, for example 3 in round::3::details::title=Hall;
        /// anything else throws.
        /// </summary>
        private int GetRoundId(string line, string fileName)
        {
            var segments = SplitLine(line);

            int roundId;

            if (!Int32.TryParse(segments[1], out roundId))
                throw new Exception("Missing round ID for " + fileName + ": " + line);

            return roundId;
        }

        private bool IsLineQuest(string line)
        {
            var segments = SplitLine(line);

            return segments[0].Equals("quest", StringComparison.CurrentCultureIgnoreCase);
        }

        private bool IsLineRound(string line)
        {
            var segments = SplitLine(line);

            return segments[0].Equals("round", StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Needs a third segment, so a round line holding only an ID throws here on segments[2].
        /// </summary>
        private bool IsLineRoundDetails(string line)
        {
            var segments = SplitLine(line);

            if (segments[0].Equals("round", StringComparison.CurrentCultureIgnoreCase) &&
                segments[2].Equals("details", StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }

        private bool IsLineRoundAnswer(string line)
        {
            var segments = SplitLine(line);

            if (segments[0].Equals("round", StringComparison.CurrentCultureIgnoreCase) &&
                segments[2].Equals("answer", StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Trims key and value and matches the key ignoring case, returning whether it matched.
        /// </summary>
        private bool ParseFieldForStringParameter(string field, string valueKey, ref string valueToUpdate, string line, string fileName)
        {
            var param = SplitParam(field);

            if (param.Length != 2)
                throw new Exception("Dodgy parameter for " + fileName + ": " + line);

            var paramName = param[0].Trim();
            var paramValue = param[1].Trim();

            if (paramName.Equals(valueKey, StringComparison.CurrentCultureIgnoreCase))
            {
                valueToUpdate = paramValue;

                return true;
            }

            return false;
        }


        /// <summary>
        /// Action keys are matched case-sensitively after trimming, unlike the other field keys;
        /// for example PickupItem=Key gives a PickupItem action with value Key.
        /// </summary>
        private Action ParseFieldForAction(string field, string line, string fileName)
        {
            var param = SplitParam(field);

            if (param.Length != 2)
                throw new Exception("Dodgy parameter for " + fileName + ": " + line);

            var paramName = param[0].Trim();
            var paramValue = param[1].Trim();

            ActionType actionType = ActionType.Unknown;

            switch (paramName)
            {
                case "PickupItem":
                    actionType = ActionType.PickupItem;
                    break;
                case "UseItem":
                    actionType = ActionType.UseItem;
                    break;
                default:
                    return null;
            }

            return new Action(actionType, paramValue);
        }

        /// <summary>
        /// Key and value are not trimmed here, so a Type field must be written with no spaces
        /// around '='.
        /// </summary>
        private bool ParseFieldForRoundType(string field, ref RoundType currentRoundType, string line, string fileName)
        {
            var param = SplitParam(field);

            if (param.Length != 2)
                throw new Exception("Dodgy parameter for " + fileName + ": " + line);

            var paramName = param[0];
            var paramValue = param[1];

            if (paramName.Equals("Type", StringComparison.CurrentCultureIgnoreCase))
            {
                if (paramValue.Equals("Normal", StringComparison.CurrentCultureIgnoreCase))
                    currentRoundType = RoundType.Normal;
                else if (paramValue.Equals("QuestComplete", StringComparison.CurrentCultureIgnoreCase))
                    currentRoundType = RoundType.QuestComplete;
                else if (paramValue.Equals("GameComplete", StringComparison.CurrentCultureIgnoreCase))
                    currentRoundType = RoundType.QuestComplete;
                else if (paramValue.Equals("GameOver", StringComparison.CurrentCultureIgnoreCase))
                    currentRoundType = RoundType.GameOver;
                else
                    throw new Exception("Unknown type for " + fileName + ": " + line);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same untrimmed matching as ParseFieldForRoundType; a Track key with an unlisted
        /// value throws.
        /// </summary>
        private bool ParseFieldForTrack(string field, ref Track currentTrack, string line, string fileName)
        {
            var param = SplitParam(field);

            if (param.Length != 2)
                throw new Exception("Dodgy parameter for " + fileName + ": " + line);

            var paramName = param[0];
            var paramValue = param[1];

            if (paramName.Equals("Track", StringComparison.CurrentCultureIgnoreCase))
            {
                if (paramValue.Equals("BloodAndIron", StringComparison.CurrentCultureIgnoreCase))
                    currentTrack = Track.BloodAndIron;
                else if (paramValue.Equals("BossRide", StringComparison.CurrentCultureIgnoreCase))
                    currentTrack = Track.BossRide;
                else if (paramValue.Equals("Bronzed", StringComparison.CurrentCultureIgnoreCase))
                    currentTrack = Track.Bronzed;
                else if (paramValue.Equals("Darko", StringComparison.CurrentCultureIgnoreCase))
                    currentTrack = Track.Darko;
                else if (paramValue.Equals("Darko(Boss)", StringComparison.CurrentCultureIgnoreCase))
                    currentTrack = Track.Darko;
                else if (paramValue.Equals("DarkRevile", StringComparison.CurrentCultureIgnoreCase))
                    currentTrack = Track.DarkRevile;
                else if (paramValue.Equals("JoinTheClub", StringComparison.CurrentCultureIgnoreCase))
                    currentTrack = Track.JoinTheClub;
                else if (paramValue.Equals("SummerDays", StringComparison.CurrentCultureIgnoreCase))
                    currentTrack = Track.SummerDays;
                else if (paramValue.Equals("HollowBreath", StringComparison.CurrentCultureIgnoreCase))
                    currentTrack = Track.HollowBreath;
                else
                    throw new Exception("Unknown type for " + fileName + ": " + line);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Segment 3 has the form value=text, for example 1=Open the door gives 1; a value that
        /// isn't an integer throws.
        /// </summary>
        private int ParseForAnswerValue(string line, string fileName)
        {
            var segments = SplitLine(line);

            if (segments[2].Equals("Answer", StringComparison.CurrentCultureIgnoreCase))
            {
                var answerFlags = SplitParam(segments[3]);

                int answerValue;
                
                if(!int.TryParse(answerFlags[0], out answerValue))
                    throw new Exception("Invalid Answer value for " + fileName + ": " + line);

                return answerValue;
            }

            throw new Exception("Asked to get Answer ID");
        }

        /// <summary>
        /// Returns the part between the first and second '=' without trimming, so any text after a
        /// second '=' is dropped, and a segment with no '=' throws on answerFlags[1].
        /// </summary>
        private string ParseForAnswerText(string line, string fileName)
        {
            var segments = SplitLine(line);

            if (segments[2].Equals("Answer", StringComparison.CurrentCultureIgnoreCase))
            {
                var answerFlags = SplitParam(segments[3]);

                return answerFlags[1];
            }

            throw new Exception("Asked to get Answer ID");
        }

        /// <summary>
        /// Searches every segment, the first four included, for the first Score=N and returns N, or
        /// 0 if none is found; for example round::2::answer::1=Fight::Score=10 gives 10.
        /// </summary>
        private int RetrieveAnswerAdditionalParamScore(string line, string fileName)
        {
            var segments = SplitLine(line);
            var scoreValue = 0;

            if (segments.Length > 3 && segments[2].Equals("Answer", StringComparison.CurrentCultureIgnoreCase))
            {
                for (int i = 0; i < segments.Length; i++)
                {
                    var answerFlags = SplitParam(segments[i]);

                    if (answerFlags.Length > 1 && answerFlags[0].Equals("Score", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (!int.TryParse(answerFlags[1], out scoreValue))
                            throw new Exception("Invalid Score value for " + fileName + ": " + line);

                        break;
                    }
                }
            }

            return scoreValue;
        }

        /// <summary>
        /// Defaults the range to 0 to 100, lets MinScore and MaxScore segments override it with a
        /// later repeat winning, and adds one requirement per RequiredItem segment. The range is
        /// set on every answer line with more than three segments, even when neither key is
        /// present.
        /// </summary>
        private void RetrieveAndSetAnswerAdditionalParam(string line, string fileName, ref Answer answer)
        {
            int minScore = 0;
            int maxScore = 100;


            var segments = SplitLine(line);

            if (segments.Length > 3 && segments[2].Equals("Answer", StringComparison.CurrentCultureIgnoreCase))
            {
                for (int i = 0; i < segments.Length; i++)
                {
                    var answerFlags = SplitParam(segments[i]);

                    if (answerFlags.Length > 1 && answerFlags[0].Equals("MinScore", StringComparison.CurrentCultureIgnoreCase))
                    {
                        int result;

                        if (!int.TryParse(answerFlags[1], out result))
                            throw new Exception("Invalid Score value for " + fileName + ": " + line);

                        minScore = result;
                    }

                    if (answerFlags.Length > 1 && answerFlags[0].Equals("MaxScore", StringComparison.CurrentCultureIgnoreCase))
                    {
                        int result;

                        if (!int.TryParse(answerFlags[1], out result))
                            throw new Exception("Invalid Score value for " + fileName + ": " + line);

                        maxScore = result;
                    }

                    if (answerFlags.Length > 1 && answerFlags[0].Equals("RequiredItem", StringComparison.CurrentCultureIgnoreCase))
                        answer.AddRequirement(answerFlags[1]);

                }

                answer.SetScoreRange(minScore, maxScore);
            }
        }

        private string[] SplitLine(string line)
        {
            // StringSplitOptions.None keeps empty entries, so a line without "::" becomes one
            // segment and a blank line becomes a single empty segment that matches no entry kind.
            return line.Split(new[] { MainDelim }, StringSplitOptions.None);
        }

        private string[] SplitField(string segment)
        {
            return segment.Split(new[] { FieldDelim }, StringSplitOptions.None);
        }

        private string[] SplitParam(string param)
        {
            return param.Split(new[] { ParamDelim }, StringSplitOptions.None);
        }

    }
}
