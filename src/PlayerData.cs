using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = LORNEREX.Debug;

/// <summary>
/// The player's saved progress: the own UserInfo, per level the lock state, stars and record
/// scores (the own and those the server sends), the gates, the beacon timer and the boosters in
/// use. Kept in PlayerPrefs through TJSON under one key, as ProductManager and TreasureManager keep
/// theirs, and loaded back when the instance is created.
/// </summary>
public class PlayerData
{
	public delegate void VoidDelegate();

	public delegate void GateUnlockedDelegate(PlayerGateData aGate, string aUnlockMethod);

	public delegate List<string> GetTemporaryBoostersDelegate();

	public static event VoidDelegate ScoresUpdatedEvent;

	public static event GateUnlockedDelegate GateUnlockedEvent;

	public event VoidDelegate selectedBoostersChangedEvent;

	/// <summary>
	/// While set, GetSelectedBoosters returns what this gives instead of the player's boosters.
	/// </summary>
	public GetTemporaryBoostersDelegate getTemporaryBoostersMethod;

	/// <summary>
	/// Seconds the beacon needs to recharge after an activation.
	/// </summary>
	public int beaconActivationFrequency = 4 * 60 * 60;

	// The level chosen on the map, and its stars at that moment.
	public static int chosenLevelID;

	public static IList<bool> chosenLevelStars;

	private const int GAME_VERSION = 1;

	private const string DEFAULT_NAME = "Player";

	private const string MASTER_KEY = "playerdata";
	private const string OWN_USER_KEY = "own_user";
	private const string USERS_KEY = "users";
	private const string LEVELS_KEY = "levels";
	private const string GATES_KEY = "gates";
	private const string SCORES_KEY = "scores";
	private const string SCORE_LEVEL_KEY = "level";
	private const string LAST_LEVEL_KEY = "last_level";
	private const string FIRST_TIME_PLAYED_KEY = "first_time_played";
	private const string BEACON_KEY = "beacon_activated";
	private const string LITKU_COLLECTED_KEY = "litku_collected";

	private static PlayerData _instance;

	private UserInfo _ownUser;
	private Dictionary<int, PlayerLevelData> _levels = new Dictionary<int, PlayerLevelData>();
	private Dictionary<string, PlayerGateData> _gates = new Dictionary<string, PlayerGateData>();
	private Dictionary<int, List<RecordScore>> _scores = new Dictionary<int, List<RecordScore>>();
	// Saved scores whose level or user is not known in this run; saved back as they were.
	private List<TJSON> _unresolvedScores = new List<TJSON>();
	private int _lastLevelPlayedID;
	private bool _firstTimePlayed;
	private long _beaconActivatedTicks;
	private List<string> _litkuCollected = new List<string>();
	private PlayerAnalyticsData _playerAnalyticsData;

	private PlayerData()
	{
		_playerAnalyticsData = new PlayerAnalyticsData();
		// The replay recorder listens to the state machine from the first level on.
		ReplayManager.EnsureInstanceIsReady();
	}

	public static PlayerData Instance
	{
		get
		{
			EnsureInstanceIsReady();
			return _instance;
		}
	}

	/// <summary>
	/// Creates the instance on first use, then loads the saved progress.
	/// </summary>
	public static void EnsureInstanceIsReady()
	{
		if (_instance == null)
		{
			_instance = new PlayerData();
			_instance.Load();
		}
	}

	public static UserInfo OwnUser
	{
		get { return Instance._ownUser; }
	}

	/// <summary>
	/// Version of this build, sent in the server handshake.
	/// </summary>
	public static int GameVersion
	{
		get { return GAME_VERSION; }
	}

	public PlayerAnalyticsData PlayerAnalyticsData
	{
		get { return _playerAnalyticsData; }
	}

	#region Levels
	/// <summary>
	/// A level with no data is locked, except the first one.
	/// </summary>
	public bool IsLocked(int aLevelID)
	{
		PlayerLevelData data;
		if (_levels.TryGetValue(aLevelID, out data))
		{
			return data.isLocked();
		}
		Level level = LevelData.Instance.GetLevelByID(aLevelID);
		return level == null || level.Index > 1;
	}

	/// <summary>
	/// A new list of the three stars: completed, gem par, time par.
	/// </summary>
	public IList<bool> GetStars(int aLevelID)
	{
		PlayerLevelData data;
		if (_levels.TryGetValue(aLevelID, out data))
		{
			return new List<bool>(data.getBestStars());
		}
		return new List<bool> { false, false, false };
	}

	public int GetStarCount(int aLevelID)
	{
		PlayerLevelData data;
		return _levels.TryGetValue(aLevelID, out data) ? data.getBestStarsCount() : 0;
	}

	/// <summary>
	/// A record at the level's diamond score limit turns its three stars into diamonds, so a level
	/// gives 0 or 3.
	/// </summary>
	public int GetDiamondCount(int aLevelID)
	{
		Level level = LevelData.Instance.GetLevelByID(aLevelID);
		RecordScore own = GetRecordScoreForUser(aLevelID, _ownUser);
		if (level == null || own == null || level.getDiamondScoreLimit() <= 0)
		{
			return 0;
		}
		return own.score >= level.getDiamondScoreLimit() ? 3 : 0;
	}

	public Level lastLevelPlayed
	{
		get
		{
			Level level = LevelData.Instance.GetLevelByID(_lastLevelPlayedID);
			return level ?? LevelData.Instance.GetLevelByIndex(1);
		}
	}

	/// <summary>
	/// After a level is cleared: it becomes the last (and maybe furthest) level played, gates the
	/// player has now reached with enough stars open, and the next level opens unless a locked gate
	/// stands before it.
	/// </summary>
	public LevelFinishedDataPacket doUnlocksAfterLevelFinished(int aStarCount)
	{
		Level level = LevelData.Instance.CurrentLevel;
		if (level == null || level.ID < 0)
		{
			return new LevelFinishedDataPacket(false, null);
		}
		Debug.LogDebug("Level " + level.AnalyticsName + " finished with " + aStarCount + " stars", Debug.cat.SAVEDATA);
		_lastLevelPlayedID = level.ID;
		Level furthest = _ownUser.furthestLevelPlayed;
		if (furthest == null || level.Index > furthest.Index)
		{
			_ownUser.furthestLevelPlayed = level;
		}
		GetLevelData(level.ID).unLock();
		Stargate unlockedGate = null;
		foreach (Stargate gate in LevelData.Instance.AllGates)
		{
			if (TryUnlockGate(gate))
			{
				unlockedGate = gate;
			}
		}
		Level next = LevelData.Instance.GetLevelByIndex(level.Index + 1);
		if (next != null && !IsBehindLockedGate(next))
		{
			GetLevelData(next.ID).unLock();
		}
		return new LevelFinishedDataPacket(next != null && !IsLocked(next.ID), unlockedGate);
	}

	/// <summary>
	/// Opens every level up to the given index and the gates before them.
	/// </summary>
	public void DebugUnlockUntil(int aLevelIndex)
	{
		foreach (Level level in LevelData.Instance.AllLevels)
		{
			if (level.Index >= 1 && level.Index <= aLevelIndex)
			{
				GetLevelData(level.ID).unLock();
			}
		}
		foreach (Stargate gate in LevelData.Instance.AllGates)
		{
			Level last = LastLevelBefore(gate);
			PlayerGateData data = GetGateData(gate.ID);
			if (last != null && last.Index < aLevelIndex && data.isLocked())
			{
				UnlockGate(gate, data, PlayerGateData.UnlockMethodCollection.Default);
			}
		}
		Save();
	}

	private PlayerLevelData GetLevelData(int aLevelID)
	{
		PlayerLevelData data;
		if (!_levels.TryGetValue(aLevelID, out data))
		{
			data = new PlayerLevelData(aLevelID);
			data.userInfo = _ownUser;
			data.locked = IsLocked(aLevelID);
			_levels[aLevelID] = data;
		}
		return data;
	}
	#endregion

	#region Scores
	/// <summary>
	/// The record scores of every known player on the level, best first. The list is PlayerData's
	/// own; callers copy it before sorting.
	/// </summary>
	public List<RecordScore> GetRecordScores(int aLevelID)
	{
		List<RecordScore> list;
		if (!_scores.TryGetValue(aLevelID, out list))
		{
			list = new List<RecordScore>();
			_scores[aLevelID] = list;
		}
		return list;
	}

	public RecordScore GetRecordScoreForUser(int aLevelID, UserInfo aUser)
	{
		if (aUser == null)
		{
			return null;
		}
		foreach (RecordScore score in GetRecordScores(aLevelID))
		{
			if (score.userInfo != null && score.userInfo.ObjectId == aUser.ObjectId)
			{
				return score;
			}
		}
		return null;
	}

	/// <summary>
	/// 1 for the best score on the level, -1 when the user has none.
	/// </summary>
	public int GetLevelStandingForUser(int aLevelID, UserInfo aUser)
	{
		RecordScore score = GetRecordScoreForUser(aLevelID, aUser);
		return score == null ? -1 : GetRecordScores(aLevelID).IndexOf(score) + 1;
	}

	/// <summary>
	/// Replaces the user's record on the level and returns its 0-based position. The own record
	/// also sets the level's stars, keeping stars of earlier runs.
	/// </summary>
	public int SetRecordScore(RecordScore aScore)
	{
		PutScore(aScore);
		if (aScore.userInfo != null && aScore.userInfo.ObjectId == _ownUser.ObjectId)
		{
			UpdateLevelFromOwnScore(aScore);
		}
		FireScoresUpdatedEvent();
		return GetRecordScores(aScore.level).IndexOf(aScore);
	}

	/// <summary>
	/// The server's scores replace the stored ones level by level. The own record stays when the
	/// server has none or a lower one, e.g. after a submit failed.
	/// </summary>
	internal void SetLevelScores(Dictionary<int, List<RecordScore>> aScores)
	{
		foreach (KeyValuePair<int, List<RecordScore>> pair in aScores)
		{
			RecordScore ownLocal = GetRecordScoreForUser(pair.Key, _ownUser);
			_scores[pair.Key] = new List<RecordScore>();
			foreach (RecordScore score in pair.Value)
			{
				// Scores of users the cache doesn't know come as null.
				if (score != null && score.userInfo != null)
				{
					PutScore(score);
				}
			}
			RecordScore ownServer = GetRecordScoreForUser(pair.Key, _ownUser);
			if (ownLocal != null && (ownServer == null || ownLocal.score > ownServer.score))
			{
				PutScore(ownLocal);
			}
			else if (ownServer != null)
			{
				UpdateLevelFromOwnScore(ownServer);
			}
		}
		Save();
		FireScoresUpdatedEvent();
	}

	private void PutScore(RecordScore aScore)
	{
		List<RecordScore> list = GetRecordScores(aScore.level);
		RecordScore old = GetRecordScoreForUser(aScore.level, aScore.userInfo);
		if (old != null)
		{
			list.Remove(old);
		}
		list.Add(aScore);
		list.Sort(PlayerLevelData.CompareScores);
	}

	private void UpdateLevelFromOwnScore(RecordScore aScore)
	{
		PlayerLevelData data = GetLevelData(aScore.level);
		IList<bool> before = data.getBestStars();
		Level level = LevelData.Instance.GetLevelByID(aScore.level);
		if (level != null && WorldData.Instance.GetWorldForLevel(level) != null)
		{
			data.setRecordScore(aScore);
		}
		else
		{
			data.unLock();
		}
		List<bool> best = new List<bool>();
		for (int i = 0; i < 3; i++)
		{
			best.Add(before[i] || aScore.stars[i]);
		}
		data.stars = best;
	}

	private static void FireScoresUpdatedEvent()
	{
		if (ScoresUpdatedEvent != null)
		{
			ScoresUpdatedEvent();
		}
	}
	#endregion

	#region Gates
	public PlayerGateData GetGateData(string aGateID)
	{
		PlayerGateData data;
		if (!_gates.TryGetValue(aGateID, out data))
		{
			data = new PlayerGateData(aGateID);
			data.userInfo = _ownUser;
			_gates[aGateID] = data;
		}
		return data;
	}

	public void SetPlayerHasSeenGateUnlock(string aGateID)
	{
		GetGateData(aGateID).hasSeenUnlock = true;
		Save();
	}

	/// <summary>
	/// A gate is reached once the last level before it is cleared, and opens when the stars from
	/// the start of its world up to that level reach StarsToUnlock.
	/// </summary>
	private bool TryUnlockGate(Stargate aGate)
	{
		PlayerGateData data = GetGateData(aGate.ID);
		Level last = LastLevelBefore(aGate);
		if (!data.isLocked() || last == null || GetStarCount(last.ID) == 0)
		{
			return false;
		}
		World world = WorldData.Instance.GetWorldForLevel(last);
		int stars = 0;
		for (int i = (world != null ? world.FirstLevelIndex : 1); i <= last.Index; i++)
		{
			Level level = LevelData.Instance.GetLevelByIndex(i);
			stars += level != null ? GetStarCount(level.ID) : 0;
		}
		if (stars < aGate.StarsToUnlock)
		{
			return false;
		}
		UnlockGate(aGate, data, PlayerGateData.UnlockMethodCollection.EnoughStars);
		return true;
	}

	private void UnlockGate(Stargate aGate, PlayerGateData aData, string aUnlockMethod)
	{
		aData.unLock(aUnlockMethod);
		if (aGate.LevelsAfter.Count > 0)
		{
			GetLevelData(aGate.LevelsAfter[0].ID).unLock();
		}
		if (GateUnlockedEvent != null)
		{
			GateUnlockedEvent(aData, aUnlockMethod);
		}
	}

	private bool IsBehindLockedGate(Level aLevel)
	{
		foreach (Stargate gate in LevelData.Instance.AllGates)
		{
			Level last = LastLevelBefore(gate);
			if (last != null && last.Index + 1 == aLevel.Index && GetGateData(gate.ID).isLocked())
			{
				return true;
			}
		}
		return false;
	}

	private static Level LastLevelBefore(Stargate aGate)
	{
		Level result = null;
		foreach (Level level in aGate.LevelsBefore)
		{
			if (result == null || level.Index > result.Index)
			{
				result = level;
			}
		}
		return result;
	}
	#endregion

	#region Boosters
	/// <summary>
	/// The boosters the player holds a licence for (owns as products); nitro is bought per use.
	/// </summary>
	public List<string> GetSelectedBoosters()
	{
		if (getTemporaryBoostersMethod != null)
		{
			return getTemporaryBoostersMethod();
		}
		List<string> result = new List<string>();
		foreach (string productID in BBProduct.BoosterProducts)
		{
			if (productID != BBProduct.Booster.Nitro && _ownUser.HasProduct(productID))
			{
				result.Add(productID);
			}
		}
		return result;
	}

	public void FireSelectedBoostersChangedEvent()
	{
		if (selectedBoostersChangedEvent != null)
		{
			selectedBoostersChangedEvent();
		}
	}
	#endregion

	#region Beacon
	/// <summary>
	/// 0 when the beacon has never been activated or has recharged. Counted in real time, so the
	/// recharge goes on while the game is closed.
	/// </summary>
	public float getSecondsLeftUntilBeaconIsReady()
	{
		if (_beaconActivatedTicks == 0)
		{
			return 0f;
		}
		double elapsed = (DateTime.UtcNow - new DateTime(_beaconActivatedTicks, DateTimeKind.Utc)).TotalSeconds;
		return Mathf.Max(0f, beaconActivationFrequency - (float)elapsed);
	}

	public void SetBeaconActivated()
	{
		_beaconActivatedTicks = DateTime.UtcNow.Ticks;
		Save();
	}

	public void SetBeaconCollected()
	{
		Save();
	}

	/// <summary>
	/// Each external friend and each followed player sends a crate when the beacon is activated.
	/// </summary>
	public List<UserInfo> GetLitkuDeliveries()
	{
		List<UserInfo> result = new List<UserInfo>();
		List<UserInfo> senders = new List<UserInfo>(UserInfoCache.Instance.ExternalFriends);
		senders.AddRange(UserInfoCache.Instance.Following);
		foreach (UserInfo user in senders)
		{
			if (user != _ownUser && !result.Contains(user))
			{
				result.Add(user);
			}
		}
		return result;
	}
	#endregion

	#region Events of play
	public void SetLitkuCollectedFrom(string aLitkuID)
	{
		if (!_litkuCollected.Contains(aLitkuID))
		{
			_litkuCollected.Add(aLitkuID);
			Save();
		}
	}

	public void SetFirstTimePlayed(bool aValue)
	{
		_firstTimePlayed = aValue;
		Save();
	}

	public void SaveRestartEvent()
	{
		_playerAnalyticsData.AddRestartBeforeStar(NextStarOnCurrentLevel());
		_playerAnalyticsData.Save();
	}

	public void SaveDeathEvent(string aReason)
	{
		Debug.LogDebug("Death: " + aReason, Debug.cat.ANALYTICS);
		_playerAnalyticsData.AddDeathBeforeStar(NextStarOnCurrentLevel());
		_playerAnalyticsData.Save();
	}

	public void SaveLitkuConsumedOnLevel(int aAmount)
	{
		_playerAnalyticsData.AddLitkuBeforeStar(NextStarOnCurrentLevel(), aAmount);
		_playerAnalyticsData.Save();
	}

	/// <summary>
	/// The star still to earn on the current level: 1 before any, 4 once all three are earned.
	/// </summary>
	private int NextStarOnCurrentLevel()
	{
		Level level = LevelData.Instance.CurrentLevel;
		return (level != null ? GetStarCount(level.ID) : 0) + 1;
	}
	#endregion

	#region Save and load
	public void Save()
	{
		TJSON json = new TJSON();
		json.Add(OWN_USER_KEY, _ownUser.ObjectId);
		List<TJSON> users = new List<TJSON>();
		foreach (UserInfo user in UserInfoCache.Instance.UserInfos.Values)
		{
			users.Add(user.JSONify());
		}
		json.Add(USERS_KEY, users);
		List<TJSON> levels = new List<TJSON>();
		foreach (PlayerLevelData data in _levels.Values)
		{
			levels.Add(data.getData());
		}
		json.Add(LEVELS_KEY, levels);
		List<TJSON> gates = new List<TJSON>();
		foreach (PlayerGateData data in _gates.Values)
		{
			gates.Add(data.getData());
		}
		json.Add(GATES_KEY, gates);
		List<TJSON> scores = new List<TJSON>(_unresolvedScores);
		foreach (List<RecordScore> list in _scores.Values)
		{
			foreach (RecordScore score in list)
			{
				if (score.userInfo == null || score.stars == null || score.stars.Count < 3)
				{
					continue;
				}
				if (score.boosters == null)
				{
					score.boosters = new List<string>();
				}
				scores.Add(score.JSONify());
			}
		}
		json.Add(SCORES_KEY, scores);
		json.Add(LAST_LEVEL_KEY, _lastLevelPlayedID);
		json.Add(FIRST_TIME_PLAYED_KEY, _firstTimePlayed);
		json.Add(BEACON_KEY, _beaconActivatedTicks);
		json.Add(LITKU_COLLECTED_KEY, new List<string>(_litkuCollected));
		string jsonString = json.GetJSONinSingleString();
		Debug.LogDebug("PlayerData saved:" + jsonString, Debug.cat.SAVEDATA);
		PlayerPrefs.SetString(MASTER_KEY, jsonString);
		PlayerPrefs.Save();
		_playerAnalyticsData.Save();
	}

	/// <summary>
	/// Users first, since levels, gates and scores refer to them by id. Without saved data the
	/// player starts as a new local user with the basic gear.
	/// </summary>
	private void Load()
	{
		TJSON json = PlayerPrefs.HasKey(MASTER_KEY) ? new TJSON(PlayerPrefs.GetString(MASTER_KEY)) : null;
		if (json != null && json.GetDictionary() == null)
		{
			json = null;
		}
		if (json != null)
		{
			foreach (TJSON item in GetList(json, USERS_KEY))
			{
				UserInfoCache.Instance.Add(new UserInfo(item));
			}
			_ownUser = UserInfoCache.Instance.GetUserInfo(json.GetString(OWN_USER_KEY));
		}
		if (_ownUser == null)
		{
			_ownUser = CreateOwnUser();
			UserInfoCache.Instance.Add(_ownUser);
		}
		if (json != null)
		{
			foreach (TJSON item in GetList(json, LEVELS_KEY))
			{
				PlayerLevelData data = new PlayerLevelData(item);
				_levels[data.levelId] = data;
			}
			foreach (TJSON item in GetList(json, GATES_KEY))
			{
				PlayerGateData data = new PlayerGateData(item);
				_gates[data.gateID] = data;
			}
			foreach (TJSON item in GetList(json, SCORES_KEY))
			{
				RecordScore score = LevelData.Instance.GetLevelByID(item.GetInt(SCORE_LEVEL_KEY)) != null ? RecordScore.CreateFromJSON(item) : null;
				if (score != null)
				{
					PutScore(score);
				}
				else
				{
					_unresolvedScores.Add(item);
				}
			}
			_lastLevelPlayedID = json.GetInt(LAST_LEVEL_KEY);
			_firstTimePlayed = json.GetBool(FIRST_TIME_PLAYED_KEY);
			_beaconActivatedTicks = json.GetLong(BEACON_KEY);
			if (json.ContainsKey(LITKU_COLLECTED_KEY))
			{
				foreach (object id in json.GetList(LITKU_COLLECTED_KEY))
				{
					_litkuCollected.Add(id.ToString());
				}
			}
		}
		_playerAnalyticsData.Load();
	}

	private static List<TJSON> GetList(TJSON aJSON, string aKey)
	{
		return aJSON.ContainsKey(aKey) ? aJSON.GetList<TJSON>(aKey) : new List<TJSON>();
	}

	/// <summary>
	/// A local player until the server knows it; the id has the form of a Parse object id.
	/// </summary>
	private static UserInfo CreateOwnUser()
	{
		UserInfo user = new UserInfo(Guid.NewGuid().ToString("N").Substring(0, 10), DEFAULT_NAME);
		user.gear[BirdGearPart.Hat.ToString()] = "hat_basic";
		user.gear[BirdGearPart.Wheels.ToString()] = "fender_basic";
		user.setProduct("hat_basic", 1);
		user.setProduct("fender_basic", 1);
		user.setProduct("bobopult_basic", 1);
		return user;
	}
	#endregion
}
