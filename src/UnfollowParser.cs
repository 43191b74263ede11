/*
 * Builds the "unfollow" request from a user ID and reads the server's "ok" flag as the result.
 */
using System.Collections.Generic;

public class UnfollowParser
{
    public static string NAME = "unfollow";

    public static Dictionary<string, object> CreateRequest(int aUserID)
    {
        Dictionary<string, object> request = new Dictionary<string, object>();
        request["user_id"] = aUserID;
        return request;
    }

    public static bool ParseResponse(Dictionary<string, object> responseData)
    {
        // Throws if "ok" is missing, or if it holds a string other than "true"/"false".
        return System.Convert.ToBoolean(responseData["ok"]);
    }
}
