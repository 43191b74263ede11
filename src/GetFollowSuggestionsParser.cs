/*
 * Wraps the "getfollowsuggestions" call. It sends an empty request, offers an include descriptor
 * naming the method, and turns the returned list into a list of raw per-user dictionaries.
 */
using System.Collections.Generic;

public class GetFollowSuggestionsParser
{
    public static string NAME = "getfollowsuggestions";

    public static Dictionary<string, object> CreateRequest()
    {
        Dictionary<string, object> request = new Dictionary<string, object>();

        return request;
    }

    /// <summary>
    /// The include holds only the method name. It carries no parameters, so it matches the empty
    /// request.
    /// </summary>
    public static Dictionary<string, object> CreateInclude()
    {
        Dictionary<string, object> include = new Dictionary<string, object>();
        include["method"] = NAME;
        return include;
    }

    public static List<Dictionary<string, object>> ParseResponse(List<object> responseData)
    {
        List<Dictionary<string, object>> suggestedUsers = new List<Dictionary<string, object>>();

        // Items are copied in order. The "as" cast turns any item that is not a string-keyed
        // dictionary into a null entry rather than throwing.
        foreach (object obj in responseData)
        {
            Dictionary<string, object> followData = obj as Dictionary<string, object>;

            suggestedUsers.Add(followData);
        }

        return suggestedUsers;
    }
}
