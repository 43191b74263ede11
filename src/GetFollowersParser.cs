/*
 * Wraps the "getfollowers" call. The request carries an optional limit, and the include names the
 * method. The response parser pulls the "followers" array into raw dictionaries and pairs it with
 * the server's "total_count".
 */
using System.Collections.Generic;

public class GetFollowersParser
{
    public static string NAME = "getfollowers";

    /// <summary>
    /// TotalCount is read from the server on its own and is not derived from TruncatedList.Count,
    /// so the two can differ.
    /// </summary>
    public struct ReturnValue
    {
        public int TotalCount;
        public List<Dictionary<string, object>> TruncatedList;
    }

    public static Dictionary<string, object> CreateRequest(int aLimit = 0)
    {
        Dictionary<string, object> request = new Dictionary<string, object>();

        // A limit of 0 or below leaves the key out entirely. The default call CreateRequest()
        // therefore sends an empty request.
        if (aLimit > 0)
        {
            request["limit"] = aLimit;
        }

        return request;
    }

    public static Dictionary<string, object> CreateInclude()
    {
        Dictionary<string, object> include = new Dictionary<string, object>();
        include["method"] = NAME;
        return include;
    }

    public static ReturnValue ParseResponse(Dictionary<string, object> responseData)
    {
        List<Dictionary<string, object>> followers = new List<Dictionary<string, object>>();

        // A missing "followers" key throws KeyNotFoundException. A value that is not a
        // List<object> becomes null, and the foreach then throws.
        List<object> responseFollowers = responseData["followers"] as List<object>;

        foreach (object obj in responseFollowers)
        {
            Dictionary<string, object> followerData = obj as Dictionary<string, object>;

            followers.Add(followerData);
        }

        // Both "followers" and "total_count" must be present. For example, a total_count of 250
        // with 20 entries gives TotalCount 250 and a list of 20.
        return new ReturnValue()
        {
            TotalCount = System.Convert.ToInt32(responseData["total_count"]),
            TruncatedList = followers
        };
    }
}
