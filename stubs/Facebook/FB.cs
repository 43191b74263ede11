// Stand-in for the Facebook SDK: a sign-in service not rebuilt here: never logged in; Login and AppRequest answer cancelled and API an error, on the next frame (FBAnswers).
using System.Collections.Generic;
using Facebook;

/// <summary>
/// Imitates the Facebook SDK's FB class without contacting Facebook: unlike the SDK, no user is
/// ever logged in, Login and AppRequest answer cancelled, and API answers an error.
/// </summary>
public static class FB
{
	const string Cancelled = "{\"cancelled\":true}";

	static bool initialized;

	static void ResetStandIn()
	{
		initialized = false;
	}

	public static bool IsInitialized { get { return initialized; } }

	public static bool IsLoggedIn { get { return false; } }

	public static string UserId { get { return ""; } }

	public static string AccessToken { get { return ""; } }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		initialized = true;
		if (onInitComplete != null)
		{
			onInitComplete();
		}
	}

	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		Answer(callback, new FBResult(Cancelled));
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		Answer(callback, new FBResult(Cancelled));
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		Answer(callback, new FBResult("", "not logged in"));
	}

	static void Answer(FacebookDelegate callback, FBResult result)
	{
		if (callback != null)
		{
			FBAnswers.Post(delegate() { callback(result); });
		}
	}
}
