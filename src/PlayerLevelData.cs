using Parse;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Parse subclass for one level of one player: lock state, world title and three star flags.
/// </summary>
[ParseClassName("PlayerLevelData")]
public class PlayerLevelData : ParseObject
{
	public const string CLASS_NAME = "PlayerLevelData";
	public const string USER_INFO_KEY = "userInfo"; // pointer to UserInfo
	public const string LOCKEDLEVEL_KEY = "locked";
	public const string LEVEL_ID_KEY = "levelId";
	public const string STARS_KEY = "stars";
	public const string WORLD_KEY = "world";
	/// <summary>
	/// The JSON form uses "l" for the lock flag while the Parse field is "locked"; getData and the
	/// TJSON constructor must agree on "l".
	/// </summary>
	private const string LOCKED_KEY = "l";
	/// <summary>
	/// Order fixes stars[i]: index 0 is "completed", 1 "par_gems", 2 "par_time".
	/// </summary>
	private static readonly string[] STAR_COMPONENT_KEYS = new[] { "completed", "par_gems", "par_time" };

	public PlayerLevelData ()
	{
	}
	
	public PlayerLevelData(int levelId)
	{
		this.levelId = levelId;

		// The userInfo, world and locked fields stay unset here; setRecordScore fills them.
		stars = new List<bool> { false, false, false };
	}

	public PlayerLevelData(TJSON json)
	{
		userInfo = UserInfoCache.Instance.GetUserInfo(json.GetString(USER_INFO_KEY));
		locked = json.GetBool(LOCKED_KEY);
		levelId = json.GetInt(LEVEL_ID_KEY);
		world = json.GetString(WORLD_KEY);

		// A record without stars gets three false flags, as the levelId constructor gives, so the
		// three-index reads in ToString, getData and getBestStarsCount hold.
		var oldStars = new List<bool>();
		if (json.ContainsKey(STARS_KEY))
		{
			TJSON starsObject = json.GetTJSON(STARS_KEY);
			for (int i = 0; i < 3; ++i)
				oldStars.Add(starsObject.GetBool(STAR_COMPONENT_KEYS[i]));
		}
		stars = oldStars.Count == 3 ? oldStars : new List<bool> { false, false, false };
	}

	[ParseFieldName(USER_INFO_KEY)]
	public UserInfo userInfo
	{
		get { return GetProperty<UserInfo>(USER_INFO_KEY); }
		set { SetProperty<UserInfo>(value, USER_INFO_KEY); }
	}

	[ParseFieldName(LOCKEDLEVEL_KEY)]
	public bool locked
	{
		get { return GetProperty<bool>(LOCKEDLEVEL_KEY); }
		set { SetProperty<bool>(value, LOCKEDLEVEL_KEY); }
	}

	[ParseFieldName(LEVEL_ID_KEY)]
	public int levelId
	{
		get { return GetProperty<int>(LEVEL_ID_KEY); }
		set { SetProperty<int>(value, LEVEL_ID_KEY); }
	}

	[ParseFieldName(STARS_KEY)]
	public IList<bool> stars
	{
		get { return GetProperty<IList<bool>>(STARS_KEY); }
		set { SetProperty<IList<bool>>(value, STARS_KEY); }
	}

	[ParseFieldName(WORLD_KEY)]
	public string world
	{
		get { return GetProperty<string>(WORLD_KEY); }
		set { SetProperty<string>(value, WORLD_KEY); }
	}

	public override string ToString()
	{
		return string.Format(
			"[PlayerLevelData: user={4}, index={0}, locked={1}, stars={2}, world={3}]",
			LevelData.Instance.GetLevelByID(levelId).Index, locked, "["+stars[0]+","+stars[1]+","+stars[2]+"]", world, 
			(userInfo!=null)?userInfo.name:"null"
		);
	}

	public TJSON getData()
	{
		TJSON tJSON = new TJSON();
		
		tJSON.Add(USER_INFO_KEY, userInfo.ObjectId);
		tJSON.Add(LOCKED_KEY, locked);
		tJSON.Add(LEVEL_ID_KEY, levelId);
		tJSON.Add(WORLD_KEY, world);

		TJSON starsObject = new TJSON();
		// Needs at least three entries in stars; a shorter list throws here.
		for (int i = 0; i < 3; ++i)
			starsObject.Add(STAR_COMPONENT_KEYS[i], stars[i]);
		tJSON.Add(STARS_KEY, starsObject);

		return tJSON;
	}

	public bool isLocked()
	{
		return locked;
	}

	public void unLock()
	{
		locked = false;
	}

	public void setRecordScore(RecordScore recordScore)
	{
		stars = recordScore.stars;
		levelId = recordScore.level;
		world = WorldData.Instance.GetWorldForLevel(LevelData.Instance.GetLevelByID(levelId)).Title;
		// Ownership always moves to the current player and the level is unlocked, whatever the
		// score's user.
		userInfo = PlayerData.OwnUser;
		locked = false;
	}

	public IList<bool> getBestStars()
	{
		// A fresh all-false list per call, so callers may change it without touching this record.
		if (stars == null)
		{
			return new List<bool> { false, false, false };
		}
		else
			return stars;
	}

	public int getBestStarsCount()
	{
		if (stars == null)
		{
			return 0;
		}

		// Example: stars {true,false,true} counts 2.
		int count = (stars[0]?1:0) + (stars[1]?1:0) + (stars[2]?1:0);
		return count;
	}

	/**
	 * Compare two scores. Return -1 if the first score is better, 0 if they are same and 1 if the other score is better.
	 * The better score means a higher score, or if it's the same score, the earlier timestamp.
	 */
	public static int CompareScores(RecordScore score1, RecordScore score2)
	{
		// If the scores are not the same, the highest score wins
		if (score1.score < score2.score) return 1;
		else if (score2.score < score1.score) return -1;

		// Scores are the same, then if the users are different, comparison is based on the time
		if (score1.userInfo.ObjectId != score2.userInfo.ObjectId)
		{
			// Earlier CreatedAt ranks better on a tie, so the first to reach a score keeps the
			// place. Equal scores by the same user compare 0 whatever the times.
			if (score1.CreatedAt > score2.CreatedAt) return 1;
			else if (score1.CreatedAt < score2.CreatedAt) return -1;
		}
		// ok, the scores and user ids are the same...
		
		return 0;
	}

}
