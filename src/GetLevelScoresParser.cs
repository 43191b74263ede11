/*
 * Asks for the recorded scores of several levels at once, identifying each level by ID and
 * version. The reply is grouped into a map from level ID to its RecordScore list, each score going
 * through TJSON and RecordScore.CreateFromJSON.
 */
using System.Collections.Generic;

public class GetLevelScoresParser
{
    public static string NAME = "getlevelscores";

    public static Dictionary<string, object> CreateRequest(List<Level> aLevels)
    {
        Dictionary<string, object> request = new Dictionary<string, object>();
        // Each level becomes {"id", "version"}, so the server can tell versions of the same level
        // apart.
        List<Dictionary<string, int>> levels = new List<Dictionary<string, int>>();

        foreach (Level level in aLevels)
        {
            Dictionary<string, int> levelData = new Dictionary<string, int>();
            levelData["id"] = level.ID;
            levelData["version"] = level.Version;
            levels.Add(levelData);
        }

        request["levels"] = levels;

        return request;
    }

    /// <summary>
    /// Every level in the reply gets an entry. A reply with no "levels" key gives an empty map
    /// instead of throwing.
    /// </summary>
    public static Dictionary<int, List<RecordScore>> ParseResponse(Dictionary<string, object> responseData)
    {
        Dictionary<int, List<RecordScore>> returnValue = new Dictionary<int, List<RecordScore>>();

        if (responseData.ContainsKey("levels"))
        {
            List<object> responseLevels = responseData["levels"] as List<object>;

            foreach (object obj in responseLevels)
            {
                Dictionary<string, object> levelData = obj as Dictionary<string, object>;

                // If the reply repeats a level_id, the later entry overwrites the earlier one when
                // it is assigned below.
                int levelID = System.Convert.ToInt32(levelData["level_id"]);

                List<RecordScore> recordScores = new List<RecordScore>();

                // A level without "scores" still maps to an empty list, so callers can index by
                // any returned level ID.
                if (levelData.ContainsKey("scores"))
                {
                    List<object> scores = levelData["scores"] as List<object>;

                    foreach (object scoreObj in scores)
                    {
                        Dictionary<string, object> scoreData = scoreObj as Dictionary<string, object>;
                        // Each score object is wrapped in TJSON because RecordScore.CreateFromJSON
                        // takes that type rather than a dictionary.
                        TJSON scoreJSON = new TJSON(scoreData);
                        recordScores.Add(RecordScore.CreateFromJSON(scoreJSON));
                    }
                }

                returnValue[levelID] = recordScores;
            }
        }

        return returnValue;
    }
}
