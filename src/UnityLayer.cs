using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Parse;

/// <summary>
/// Bridge to the game's server. Every call is a Parse cloud function, built and read by the parser
/// class of that function where there is one. The task may complete on another thread, so a
/// coroutine on this object waits for it and hands the answer back on the main loop: to the
/// success event of the call, or to its failure event when the task faulted or the answer can't be
/// read.
/// </summary>
public class UnityLayer : ProtectedSingleton<UnityLayer>
{
	public delegate void VoidDelegate();

	public delegate void FailureDelegate(int aErrorCode, string aMessage, Exception e = null);

	public delegate void ScoreDelegate(RecordScore aScore);

	public delegate void ProductsDelegate(IEnumerable<BBProduct> aProducts);

	public delegate void TreasuresDelegate(IEnumerable<Treasure> aTreasures);

	public delegate void FragmentsDelegate(IEnumerable<Fragment> aFragments);

	public delegate void ProductIDDelegate(string aProductID);

	public static event ScoreDelegate ScoreSubmittedEvent;
	public static event FailureDelegate ScoreSubmitFailedEvent;
	public static event VoidDelegate LitkuSynced;
	public static event FailureDelegate LitkuSyncFailed;
	public static event VoidDelegate CoinSynced;
	public static event FailureDelegate CoinSyncFailed;
	public static event ProductsDelegate ProductsLoaded;
	public static event TreasuresDelegate TreasuresLoaded;
	public static event FragmentsDelegate FragmentsLoaded;
	public static event ProductIDDelegate ReceiptValidated;
	public static event ProductIDDelegate ReceiptValidationFailed;

	// Error codes as Parse numbers them: no connection, and an answer that can't be read.
	private const int CONNECTION_FAILED = 100;
	private const int INVALID_ANSWER = 107;

	private static bool _isAuthenticated;

	/// <summary>
	/// True once the server has answered the version handshake.
	/// </summary>
	public static bool IsAuthenticated
	{
		get { return _isAuthenticated; }
	}

	void Start()
	{
		// The treasure catalogue listens for the handshake to load the server's treasures.
		TreasureManager.EnsureInstanceIsReady();
		Authenticate();
	}

	/// <summary>
	/// The version handshake. When the server answers, ConnectionManager tells the managers to load
	/// their data and the player's social lists are loaded.
	/// </summary>
	private static void Authenticate()
	{
		Call(GameVersionParser.NAME, GameVersionParser.CreateRequest(), a => GameVersionParser.ParseResponse(AsDictionary(a)), delegate(int aServerVersion) {
			_isAuthenticated = true;
			if (aServerVersion > PlayerData.GameVersion)
			{
				Debug.LogWarning("UnityLayer: the server expects game version " + aServerVersion + ", this is " + PlayerData.GameVersion);
			}
			ConnectionManager.FireServerConnectionReady();
			LoadUsers(GetFollowingParser.NAME, GetFollowingParser.CreateRequest(), a => GetFollowingParser.ParseResponse(AsList(a)), UserInfoCache.Instance.Following, null);
			LoadUsers(GetFollowersParser.NAME, GetFollowersParser.CreateRequest(), a => GetFollowersParser.ParseResponse(AsDictionary(a)).TruncatedList, UserInfoCache.Instance.Followers, null);
			LoadUsers(GetFollowSuggestionsParser.NAME, GetFollowSuggestionsParser.CreateRequest(), a => GetFollowSuggestionsParser.ParseResponse(AsList(a)), UserInfoCache.Instance.FollowSuggestions, null);
		}, null);
	}

	#region Scores
	/// <summary>
	/// Loads every known player's scores on all levels into PlayerData, which then fires
	/// ScoresUpdatedEvent.
	/// </summary>
	public static void GetLevelScores()
	{
		List<Level> levels = new List<Level>(LevelData.Instance.AllLevels);
		Call(GetLevelScoresParser.NAME, GetLevelScoresParser.CreateRequest(levels), a => GetLevelScoresParser.ParseResponse(AsDictionary(a)), delegate(Dictionary<int, List<RecordScore>> aScores) {
			PlayerData.Instance.SetLevelScores(aScores);
		}, null);
	}

	/// <summary>
	/// Submits the score, then the replay of the run as JSON when it is the own player's latest run
	/// on that level. Once the score is accepted, the zipped replay file is saved through Parse.
	/// </summary>
	public static void SubmitScore(RecordScore aScore, ParseFile aReplayFile)
	{
		FailureDelegate failed = delegate(int aCode, string aMessage, Exception e) {
			aScore.SavedToServer = false;
			if (ScoreSubmitFailedEvent != null) ScoreSubmitFailedEvent(aCode, aMessage, e);
		};
		Level level = LevelData.Instance.GetLevelByID(aScore.level);
		if (level == null || aScore.userInfo == null)
		{
			failed(INVALID_ANSWER, "Unknown level or user in " + aScore, null);
			return;
		}
		UserInfo user = aScore.userInfo;
		List<string> gear = new List<string> { user.CurrentHat, user.CurrentFender, user.CurrentBobopult };
		Call(SubmitScoreParser.NAME, SubmitScoreParser.CreateRequest(aScore, level, gear), a => SubmitScoreParser.ParseResponse(AsDictionary(a)), delegate(int aScoreID) {
			if (aReplayFile != null)
			{
				aReplayFile.SaveAsync();
			}
			Replay replay = ReplayManager.Instance.CurrentPlayerLatestReplay;
			if (user != PlayerData.OwnUser || replay == null || replay.LevelID != aScore.level)
			{
				ScoreSubmitted(aScore);
				return;
			}
			Call(SubmitReplayParser.NAME, SubmitReplayParser.CreateRequest(aScoreID, replay.ToJSONString()), a => SubmitReplayParser.ParseResponse(AsDictionary(a)), delegate(string aReplayCode) {
				ScoreSubmitted(aScore);
			}, failed);
		}, failed);
	}

	private static void ScoreSubmitted(RecordScore aScore)
	{
		aScore.SavedToServer = true;
		if (ScoreSubmittedEvent != null) ScoreSubmittedEvent(aScore);
	}

	public static void DebugGetLotsOfGhosts(UserInfo aUser)
	{
		Dictionary<string, object> request = new Dictionary<string, object>();
		request["user_id"] = aUser.ObjectId;
		Call("debuggetlotsofghosts", request, a => a, delegate(object aAnswer) { GetLevelScores(); }, null);
	}
	#endregion

	#region Wallet and store
	/// <summary>
	/// Sends a batch of litku changes; the answer holds the account balances after it, which are
	/// set on the own player before LitkuSynced fires.
	/// </summary>
	public static void SyncLitku(int aConsumes, int aFreeIncrements, int aBoughtIncrements)
	{
		Call("synclitku", SyncRequest(aConsumes, aFreeIncrements, aBoughtIncrements), a => Balances(a, "free_litku", "bought_litku"), delegate(int[] aBalances) {
			PlayerData.OwnUser.freeLitku = aBalances[0];
			PlayerData.OwnUser.boughtLitku = aBalances[1];
			if (LitkuSynced != null) LitkuSynced();
		}, delegate(int aCode, string aMessage, Exception e) {
			if (LitkuSyncFailed != null) LitkuSyncFailed(aCode, aMessage, e);
		});
	}

	public static void SyncCoins(int aConsumes, int aFreeIncrements, int aBoughtIncrements)
	{
		Call("synccoins", SyncRequest(aConsumes, aFreeIncrements, aBoughtIncrements), a => Balances(a, "free_coins", "bought_coins"), delegate(int[] aBalances) {
			PlayerData.OwnUser.freeCoins = aBalances[0];
			PlayerData.OwnUser.boughtCoins = aBalances[1];
			if (CoinSynced != null) CoinSynced();
		}, delegate(int aCode, string aMessage, Exception e) {
			if (CoinSyncFailed != null) CoinSyncFailed(aCode, aMessage, e);
		});
	}

	private static Dictionary<string, object> SyncRequest(int aConsumes, int aFreeIncrements, int aBoughtIncrements)
	{
		Dictionary<string, object> request = new Dictionary<string, object>();
		request["consumes"] = aConsumes;
		request["free_increments"] = aFreeIncrements;
		request["bought_increments"] = aBoughtIncrements;
		return request;
	}

	private static int[] Balances(object aAnswer, string aFreeKey, string aBoughtKey)
	{
		Dictionary<string, object> answer = AsDictionary(aAnswer);
		return new int[] { Convert.ToInt32(answer[aFreeKey]), Convert.ToInt32(answer[aBoughtKey]) };
	}

	/// <summary>
	/// The server's catalogue: a list of products in BBProduct's JSON form.
	/// </summary>
	public static void GetProducts()
	{
		Call("getproducts", new Dictionary<string, object>(), a => ReadList<BBProduct>(a, json => new BBProduct(json)), delegate(List<BBProduct> aProducts) {
			if (ProductsLoaded != null) ProductsLoaded(aProducts);
		}, null);
	}

	public static void GetTreasures()
	{
		Call("gettreasures", new Dictionary<string, object>(), a => ReadList<Treasure>(a, json => new Treasure(json)), delegate(List<Treasure> aTreasures) {
			if (TreasuresLoaded != null) TreasuresLoaded(aTreasures);
		}, null);
	}

	public static void GetFragments()
	{
		Call("getfragments", new Dictionary<string, object>(), a => ReadList<Fragment>(a, json => new Fragment(json)), delegate(List<Fragment> aFragments) {
			if (FragmentsLoaded != null) FragmentsLoaded(aFragments);
		}, null);
	}

	public static void TrackPurchase(BBProduct aProduct)
	{
		Dictionary<string, object> request = new Dictionary<string, object>();
		request["product_id"] = aProduct.productID;
		request["real_price"] = aProduct.realPrice;
		Call("trackpurchase", request, a => a, null, null);
	}

	/// <summary>
	/// Asks the server to check a store receipt; the answer says whether it is "valid".
	/// </summary>
	public static void VerifyIAP(string aProductID, string aReceipt, string aSignature)
	{
		Dictionary<string, object> request = new Dictionary<string, object>();
		request["product_id"] = aProductID;
		request["receipt"] = aReceipt;
		request["signature"] = aSignature;
		Call("verifyiap", request, a => Convert.ToBoolean(AsDictionary(a)["valid"]), delegate(bool aValid) {
			if (aValid && ReceiptValidated != null) ReceiptValidated(aProductID);
			if (!aValid && ReceiptValidationFailed != null) ReceiptValidationFailed(aProductID);
		}, delegate(int aCode, string aMessage, Exception e) {
			if (ReceiptValidationFailed != null) ReceiptValidationFailed(aProductID);
		});
	}
	#endregion

	#region Player
	/// <summary>
	/// Saves the record through Parse; a saved record is no longer dirty.
	/// </summary>
	public static void SaveUserInfo(UserInfo aUser)
	{
		UnityLayer layer = Instance;
		Task task = aUser.SaveAsync();
		if (layer == null)
		{
			return;
		}
		layer.StartCoroutine(WaitFor(task, delegate {
			if (task.IsFaulted || task.IsCanceled)
			{
				Debug.LogWarning("UnityLayer: saving " + aUser + " failed: " + Message(task));
				return;
			}
			aUser.IsDirty = false;
			UserInfoCache.Instance.Add(aUser);
		}));
	}

	public static void SetLastActive()
	{
		Call("setlastactive", new Dictionary<string, object>(), a => a, null, null);
	}

	/// <summary>
	/// Sends a log line to the server. A failure is not logged, since that would log again.
	/// </summary>
	public static void Log(string aLogString, string aStackTrace, LogType aType)
	{
		Dictionary<string, object> request = new Dictionary<string, object>();
		request["message"] = aLogString;
		request["stacktrace"] = aStackTrace;
		request["type"] = aType.ToString();
		Call("log", request, a => a, null, null, true);
	}

	/// <summary>
	/// The friends the server links to the player's external accounts, as ExternalFriends.
	/// </summary>
	internal static void GetFriends(Action aDone)
	{
		LoadUsers(GetFriendsParser.NAME, GetFriendsParser.CreateRequest(), a => GetFriendsParser.ParseResponse(AsList(a)), UserInfoCache.Instance.ExternalFriends, aDone);
	}

	/// <summary>
	/// Fills a social list of UserInfoCache with the users of the answer, each in UserInfo's JSON
	/// form. aDone runs after success or failure.
	/// </summary>
	private static void LoadUsers(string aName, Dictionary<string, object> aRequest, Func<object, List<Dictionary<string, object>>> aParse, List<UserInfo> aTarget, Action aDone)
	{
		Call(aName, aRequest, aParse, delegate(List<Dictionary<string, object>> aUsers) {
			aTarget.Clear();
			foreach (Dictionary<string, object> data in aUsers)
			{
				if (data != null)
				{
					aTarget.Add(UserInfoCache.Instance.Add(new UserInfo(new TJSON(data))));
				}
			}
			EnvironmentManager.FireNewFriendsAddedEvent();
			if (aDone != null) aDone();
		}, delegate(int aCode, string aMessage, Exception e) {
			if (aDone != null) aDone();
		});
	}
	#endregion

	#region Calls
	private static void Call<T>(string aName, IDictionary<string, object> aRequest, Func<object, T> aParse, Action<T> aSuccess, FailureDelegate aFailure, bool aQuiet = false)
	{
		UnityLayer layer = Instance;
		if (layer == null)
		{
			Fail(aName, aFailure, CONNECTION_FAILED, "No UnityLayer", null, aQuiet);
			return;
		}
		Task<object> task = ParseCloud.CallFunctionAsync<object>(aName, aRequest);
		layer.StartCoroutine(WaitFor(task, delegate {
			if (task.IsFaulted || task.IsCanceled)
			{
				Exception e = task.Exception != null ? task.Exception.GetBaseException() : null;
				ParseException parseException = e as ParseException;
				Fail(aName, aFailure, parseException != null ? (int)parseException.Code : CONNECTION_FAILED, Message(task), e, aQuiet);
				return;
			}
			T result;
			try
			{
				result = aParse(task.Result);
			}
			catch (Exception e)
			{
				Fail(aName, aFailure, INVALID_ANSWER, e.Message, e, aQuiet);
				return;
			}
			if (aSuccess != null) aSuccess(result);
		}));
	}

	private static IEnumerator WaitFor(Task aTask, Action aDone)
	{
		while (!aTask.IsCompleted)
		{
			yield return null;
		}
		aDone();
	}

	private static void Fail(string aName, FailureDelegate aFailure, int aCode, string aMessage, Exception e, bool aQuiet)
	{
		if (!aQuiet)
		{
			Debug.LogWarning("UnityLayer: " + aName + " failed (" + aCode + "): " + aMessage);
		}
		if (aFailure != null) aFailure(aCode, aMessage, e);
	}

	private static string Message(Task aTask)
	{
		return aTask.Exception != null ? aTask.Exception.GetBaseException().Message : "cancelled";
	}

	private static Dictionary<string, object> AsDictionary(object aAnswer)
	{
		Dictionary<string, object> result = aAnswer as Dictionary<string, object>;
		if (result == null) throw new FormatException("The answer is not an object: " + aAnswer);
		return result;
	}

	private static List<object> AsList(object aAnswer)
	{
		List<object> result = aAnswer as List<object>;
		if (result == null) throw new FormatException("The answer is not a list: " + aAnswer);
		return result;
	}

	private static List<T> ReadList<T>(object aAnswer, Func<TJSON, T> aCreate)
	{
		List<T> result = new List<T>();
		foreach (object item in AsList(aAnswer))
		{
			result.Add(aCreate(new TJSON(AsDictionary(item))));
		}
		return result;
	}
	#endregion
}
