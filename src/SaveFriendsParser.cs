/*
 * Sends a list of friend IDs and returns the server's "friends" array as raw per-friend
 * dictionaries.
 */
using System.Collections.Generic;

public class SaveFriendsParser
{
    public static string NAME = "savefriends";

    public static Dictionary<string, object> CreateRequest(List<string> aFriendIDs)
    {
        Dictionary<string, object> request = new Dictionary<string, object>();

        // The caller's list object is stored directly, so changing it before serialisation changes
        // what is sent.
        request["friend_ids"] = aFriendIDs;

        return request;
    }

    public static List<Dictionary<string, object>> ParseResponse(Dictionary<string, object> responseData)
    {
        List<Dictionary<string, object>> returnValue = new List<Dictionary<string, object>>();

        // The "friends" key is required. A missing key throws, and a value of another type becomes
        // null and fails in the foreach.
        List<object> friends = responseData["friends"] as List<object>;

        foreach(object obj in friends)
        {
            Dictionary<string, object> friendData = obj as Dictionary<string, object>;

            returnValue.Add(friendData);
        }

        return returnValue;
    }
}
