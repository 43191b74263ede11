/*
 * Sends a replay code and reads back the "replay_url" string for that replay.
 */
using System.Collections.Generic;

public class GetReplayParser
{
    public static string NAME = "getreplay";

    public static Dictionary<string, object> CreateRequest(string aReplayCode)
    {
        Dictionary<string, object> request = new Dictionary<string, object>();

        request["replay_code"] = aReplayCode;

        return request;
    }

    public static string ParseResponse(Dictionary<string, object> responseData)
    {
        // Convert.ToString returns an empty string for a null value, but a missing key still
        // throws.
        return System.Convert.ToString(responseData["replay_url"]);
    }
}
