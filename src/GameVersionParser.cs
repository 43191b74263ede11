/*
 * Sends the client's game version and reads back the server's version number from the
 * "gameversion" field.
 */
using System.Collections.Generic;

public class GameVersionParser
{
    public static string NAME = "gameversion";

    public static Dictionary<string, object> CreateRequest()
    {
        Dictionary<string, object> request = new Dictionary<string, object>();

        // The value is read from PlayerData at the moment this is called, not captured earlier.
        request["version"] = PlayerData.GameVersion;

        return request;
    }

    public static int ParseResponse(Dictionary<string, object> responseData)
    {
        // The reply key "gameversion" differs from the request key "version". Both sides must use
        // their own key.
        return System.Convert.ToInt32(responseData["gameversion"]);
    }
}
