/*
 * Uploads replay data for a recorded score and returns the replay code the server assigns to it.
 */
using System.Collections.Generic;

public class SubmitReplayParser
{
    public static string NAME = "submitreplay";

    public static Dictionary<string, object> CreateRequest(int aScoreID, string aReplayJSON)
    {
        Dictionary<string, object> request = new Dictionary<string, object>();

        request["score_id"] = aScoreID;
        // The replay goes as one JSON string rather than a nested object.
        request["data"] = aReplayJSON;

        return request;
    }

    public static string ParseResponse(Dictionary<string, object> responseData)
    {
        // The code returned here is the value GetReplayParser.CreateRequest takes to fetch the
        // replay URL.
        return System.Convert.ToString(responseData["replay_code"]);
    }
}
