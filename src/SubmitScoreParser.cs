/*
 * Builds a score submission from a RecordScore, its Level and the gear in use, and returns the
 * score ID the server assigns.
 */
using System.Collections.Generic;

public class SubmitScoreParser
{
    public static string NAME = "submitscore";

    public static Dictionary<string, object> CreateRequest(RecordScore aScore, Level aLevel, List<string> aGearList)
    {
        Dictionary<string, object> request = new Dictionary<string, object>();

        Dictionary<string, bool> boolDict = new Dictionary<string, bool>();

        // The star slots are positional: 0 is completion, 1 is par coins, 2 is par time. stars
        // must hold at least three entries.
        boolDict["completed"] = aScore.stars[0];
        boolDict["par_coins"] = aScore.stars[1];
        boolDict["par_time"] = aScore.stars[2];

        // The gear list and boosters are stored as references, not copied.
        request["gear"] = aGearList;
        request["products"] = aScore.boosters;
        request["time"] = aScore.finalTime;
        request["tokens"] = aScore.gems;
        request["score"] = aScore.score;
        request["stars"] = boolDict;
        request["level_id"] = aLevel.ID;
        // The level version goes with the ID so the score is tied to that exact revision of the
        // level.
        request["level_version"] = aLevel.Version;

        return request;
    }

    public static int ParseResponse(Dictionary<string, object> responseData)
    {
        // This ID is the aScoreID that SubmitReplayParser.CreateRequest expects.
        return System.Convert.ToInt32(responseData["score_id"]);
    }
}
