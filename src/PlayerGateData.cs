/*
 * Holds one user's lock state for one gate as a Parse object: the owner, the gate id, whether the
 * gate is locked, an optional unlock-timer time, how the gate was unlocked, and whether the unlock
 * has been seen. Instances come from Parse, from a gate id for a new locked gate, or from TJSON,
 * and getData writes the same keys back out. Equality and hashing use only the Parse ObjectId.
 */
using System;
using Parse;

[ParseClassName("PlayerGateData")]
public class PlayerGateData : ParseObject
{
	public const string CLASS_NAME = "PlayerGateData";
	public const string USER_INFO_KEY = "userInfo"; // Pointer to UserInfo
	public const string LOCKED_KEY = "locked";
	public const string GATE_ID_KEY = "gateID";
	public const string UNLOCKTIMERACTIVATED_KEY = "unlockTimerActivated";
	public const string UNLOCK_METHOD_KEY = "unlockMethod";
	public const string UNLOCK_SEEN_KEY = "hasSeenUnlock";

	/// <summary>
	/// These are plain strings that unLock and the constructors store in unlockMethod. The gate-id
	/// constructor uses Locked.
	/// </summary>
	public struct UnlockMethodCollection
	{
		public static string EnoughStars = "EnoughStars";
		public static string Bought = "Bought";
		public static string Locked = "Locked";
		public static string ErrorFix = "ErrorFix";
		public static string Default = "Default";
	}
	
	public PlayerGateData ()
	{
	}
	
	/// <summary>
	/// PlayerGateData constructor used for bootstrapping the base gate.
	/// </summary>
	public PlayerGateData (string aGateID)
	{
		gateID = aGateID;
		locked = true;
		unlockTimerActivated = null;
		unlockMethod = UnlockMethodCollection.Locked;
		hasSeenUnlock = false;
	}

	public PlayerGateData(TJSON json)
	{
		// The owner arrives as an id string and is resolved through UserInfoCache. When the timer
		// key is absent, unlockTimerActivated is left unassigned, which matches getData leaving
		// the key out when the timer is null.
		userInfo = UserInfoCache.Instance.GetUserInfo(json.GetString(USER_INFO_KEY));
		gateID = json.GetString(GATE_ID_KEY);
		locked = json.GetBool(LOCKED_KEY);

		if (json.ContainsKey(UNLOCKTIMERACTIVATED_KEY))
			unlockTimerActivated = json.GetDateTime(UNLOCKTIMERACTIVATED_KEY);

		unlockMethod = json.GetString(UNLOCK_METHOD_KEY);
		hasSeenUnlock = json.GetBool(UNLOCK_SEEN_KEY);
	}

	[ParseFieldName(USER_INFO_KEY)]
	public UserInfo userInfo
	{
		get { return GetProperty<UserInfo>(USER_INFO_KEY); }
		set { SetProperty<UserInfo>(value, USER_INFO_KEY); }
	}

	[ParseFieldName(LOCKED_KEY)]
	public bool locked
	{
		get { return GetProperty<bool>(LOCKED_KEY); }
		set { SetProperty<bool>(value, LOCKED_KEY); }
	}

	[ParseFieldName(GATE_ID_KEY)]
	public string gateID
	{
		get { return GetProperty<string>(GATE_ID_KEY); }
		set { SetProperty<string>(value, GATE_ID_KEY); }
	}

	[ParseFieldName(UNLOCKTIMERACTIVATED_KEY)]
	public System.Nullable<DateTime> unlockTimerActivated
	{
		get { return GetProperty<System.Nullable<DateTime>>(UNLOCKTIMERACTIVATED_KEY); }
		set { SetProperty<System.Nullable<DateTime>>(value, UNLOCKTIMERACTIVATED_KEY); }
	}

	[ParseFieldName(UNLOCK_METHOD_KEY)]
	public string unlockMethod
	{
		get { return GetProperty<string>(UNLOCK_METHOD_KEY); }
		set { SetProperty<string>(value, UNLOCK_METHOD_KEY); }
	}

	[ParseFieldName(UNLOCK_SEEN_KEY)]
	public bool hasSeenUnlock
	{
		get { return GetProperty<bool>(UNLOCK_SEEN_KEY); }
		set { SetProperty<bool>(value, UNLOCK_SEEN_KEY); }
	}

	public override string ToString ()
	{
		return String.Format("[PlayerGateData: gateId={2}, locked={1}, unlockTimerActivated={3}, unlockMethod={4}, hasSeenUnlock={5}]",
		                      userInfo.ObjectId, locked, gateID, unlockTimerActivated, unlockMethod, hasSeenUnlock);
	}

	/// <summary>
	/// Two records are equal when their ObjectIds match, whatever their field values, so they must
	/// have been stored first to be told apart by id.
	/// </summary>
	public override bool Equals (object obj)
	{
		if (obj == null) return false;

		PlayerGateData other = obj as PlayerGateData;
		if (other == null) return false;

		return ObjectId == other.ObjectId;
	}

	public bool Equals (PlayerGateData u)
	{
		if (u == null) return false;
		return ObjectId == u.ObjectId;
	}

	public override int GetHashCode ()
	{
		return ObjectId.GetHashCode();
	}

	public TJSON getData()
	{
		TJSON tJSON = new TJSON();

		// Writes this record's own userInfo id, so another user's gate keeps its owner.
		tJSON.Add(USER_INFO_KEY, userInfo.ObjectId);
		tJSON.Add(GATE_ID_KEY, gateID);
		tJSON.Add(LOCKED_KEY, locked);

		if (unlockTimerActivated != null) tJSON.Add(UNLOCKTIMERACTIVATED_KEY, unlockTimerActivated);

		tJSON.Add(UNLOCK_METHOD_KEY, unlockMethod);
		tJSON.Add(UNLOCK_SEEN_KEY, hasSeenUnlock);

		return tJSON;
	}
	
	public bool isLocked()
	{
		return locked;
	}
	
	/// <summary>
	/// Only the lock flag and the unlock method change here. The timer and hasSeenUnlock keep their
	/// values.
	/// </summary>
	public void unLock(string aUnlockMethod)
	{
		locked = false;
		unlockMethod = aUnlockMethod;
	}
}
