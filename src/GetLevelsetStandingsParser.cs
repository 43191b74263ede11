/*
 * Requests standings for a set of levels by ID and version under the "levelset" key. The reply is
 * a list of per-level entries, and it is reshaped into a map from level ID to a list of standings
 * whose values are all converted to int.
 */
using System.Collections.Generic;

public class GetLevelsetStandingsParser
{
    public static string NAME = "getlevelsetstandings";

    public static Dictionary<string, object> CreateRequest(Level[] aLevels)
    {
        Dictionary<string, object> request = new Dictionary<string, object>();
        List<Dictionary<string, int>> levels = new List<Dictionary<string, int>>();

        foreach (Level level in aLevels)
        {
            Dictionary<string, int> levelData = new Dictionary<string, int>();
            levelData["id"] = level.ID;
            levelData["version"] = level.Version;
            levels.Add(levelData);
        }

        // The key here is "levelset", unlike the "levels" key in the level-scores request,
        // although each element has the same shape.
        request["levelset"] = levels;

        return request;
    }

    /// <summary>
    /// Unlike the level-scores parser, this checks for no keys. Every entry must have "level_id"
    /// and "standings", or the indexer throws.
    /// </summary>
    public static Dictionary<int, List<Dictionary<string, int>>> ParseResponse(List<object> responseData)
    {
        Dictionary<int, List<Dictionary<string, int>>> returnValue = new Dictionary<int, List<Dictionary<string, int>>>();

        foreach (object obj in responseData)
        {
            Dictionary<string, object> levelStandingData = obj as Dictionary<string, object>;

            int levelID = System.Convert.ToInt32(levelStandingData["level_id"]);

            List<object> responseStandings = levelStandingData["standings"] as List<object>;

            List<Dictionary<string, int>> standings = new List<Dictionary<string, int>>();

            foreach (object standObj in responseStandings)
            {
                Dictionary<string, object> standData = standObj as Dictionary<string, object>;
                Dictionary<string, int> userStanding = new Dictionary<string, int>();

                // Every field of a standing is converted with Convert.ToInt32, so any non-numeric
                // value throws. A double is rounded to the nearest even integer, so 2.5 becomes 2.
                foreach(string key in standData.Keys)
                {
                    userStanding[key] = System.Convert.ToInt32(standData[key]);
                }

                standings.Add(userStanding);
            }

            // A repeated level_id replaces the earlier standings list.
            returnValue[levelID] = standings;
        }

        return returnValue;
    }
}
