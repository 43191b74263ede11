using System;
using System.Collections.Generic;

/// <summary>
/// Facebook helpers. The parameters are those of FB.AppRequest.
/// </summary>
public static class BBFacebookUtils
{
	/// <summary>
	/// Opens Facebook's request dialog to invite friends to the game; the callback gets its result.
	/// </summary>
	public static void InviteFriends(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", Action<FBResult> callback = null)
	{
		FB.AppRequest(message, to, filters, excludeIds, maxRecipients, data ?? string.Empty, title, delegate(FBResult aResult) {
			if (callback != null)
			{
				callback(aResult);
			}
		});
	}
}
