/*
 * Stores a player's result for one level as a Parse "RecordScore" object: the user, level ID,
 * gems, final time, score, three star flags, boosters and an optional replay file. It is also
 * written to and rebuilt from TJSON for a local cache, where the user is kept as an object ID and
 * resolved through UserInfoCache. The save flags, the cache flag and a cached replay URL live only
 * on the instance, not in Parse fields, and are carried through the JSON form.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Parse;

[ParseClassName("RecordScore")]
public class RecordScore : ParseObject {	
	public const string CLASS_KEY	= "RecordScore";
	
	private const string USERINFO_KEY 					= "userInfo";
	private const string LEVEL_KEY 						= "level";
	private const string GEMS_KEY 						= "gems";
	private const string TIME_KEY 						= "finalTime";
	private const string SCORE_KEY 						= "score";
	private const string STARS_KEY 						= "stars";
	private const string SAVEDSERVER_KEY				= "saved_server";
	private const string SAVEDLOCAL_KEY					= "saved_local";
	
	private const string BOOSTERS_KEY					= "boosters";
	
	/// <summary>
	/// Sub-keys of the stars JSON object. Index i names star i, so this order must match the order
	/// of the stars list.
	/// </summary>
	private static readonly string[] STAR_COMPONENT_KEYS = {"completed","par_gems","par_time"};
	
	private const string REPLAY_FILE_KEY				= "replayFile";
	private const string REPLAY_URL_KEY					= "replay_url";
	
	private bool _createdFromCache = false;
	
	/// <summary>
	/// Holds a replay URL read from the cache. When a replay file is attached, that file's own URL
	/// takes precedence.
	/// </summary>
	private string _cachedReplayURL = null;
	
	public	RecordScore() : base ()	{}
	
	public	RecordScore(UserInfo user, int levelId, int gems=0, float time=0f, int score=0, IList<bool> stars=null, IList<string> boosters=null) : base() {
		this.userInfo = user;
		this.level = levelId;
		this.gems = gems;
		this.finalTime = time;
		this.score = score;	
		if (stars == null) {
			// Defaults to three false flags, since JSONify and getStarCount read indexes 0 to 2.
			stars = new List<bool>(){false,false,false}; 
		}
		this.stars = stars;		
		this.boosters = boosters;
	}
	
	public bool CreatedFromCache {
		get {
			return _createdFromCache;
		}
		set {
			_createdFromCache = value;
		}
	}
	
	/// <summary>
	/// Returns the cached UserInfo with the same ObjectId as the linked user. Returns null when no
	/// user is linked or the cache does not hold that user.
	/// </summary>
	public UserInfo UserInfoFromCache {
		get {
			if (userInfo == null) {
				return null;
			}
			UserInfo user = UserInfoCache.Instance.GetUserInfo(userInfo.ObjectId);
			if (user == null) {
				return null;
			}
			return user;
		}
	}


	[ParseFieldName("userInfo")]
	public UserInfo userInfo {
		get { return GetProperty<UserInfo>(USERINFO_KEY); }
		set { SetProperty<UserInfo>(value,USERINFO_KEY); }
	}
	
	[ParseFieldName("level")]
	public int level {
		get { return GetProperty<int>(LEVEL_KEY); }
		set { SetProperty<int>(value,LEVEL_KEY); }
	}

	[ParseFieldName("gems")]
	public int gems {
		get { return GetProperty<int>(GEMS_KEY); }
		set { SetProperty<int>(value,GEMS_KEY); }
	}

	[ParseFieldName("finalTime")]
	public float finalTime {
		get { return GetProperty<float>(TIME_KEY); }
		set { SetProperty<float>(value,TIME_KEY); }
	}

	[ParseFieldName("score")]
	public int score {
		get { return GetProperty<int>(SCORE_KEY); }
		set { SetProperty<int>(value,SCORE_KEY); }
	}

	[ParseFieldName("stars")]
	public IList<bool> stars {
		get { return GetProperty<IList<bool>>(STARS_KEY); }
		set { SetProperty<IList<bool>>(value,STARS_KEY);}
	}
	
	[ParseFieldName("boosters")]
	public IList<string> boosters {
		get { return GetProperty<IList<string>>(BOOSTERS_KEY); }
		set { SetProperty<IList<string>>(value,BOOSTERS_KEY);}
	}
	
	[ParseFieldName("replayFile")]
	public ParseFile replayFile {
		get { return GetProperty<ParseFile>(REPLAY_FILE_KEY); }
		set { SetProperty<ParseFile>(value,REPLAY_FILE_KEY); }
	}
	
	/// <summary>
	/// Returns null when the stored user ID is not in UserInfoCache. Without a stars key, the stars
	/// list is left empty. The level ID is resolved to a Level through LevelData and turned back
	/// into its ID by Create. The result is marked as created from cache and gets both saved flags
	/// from the JSON.
	/// </summary>
	public static RecordScore CreateFromJSON(TJSON json)
	{
		UserInfo user = UserInfoCache.Instance.GetUserInfo(json.GetString(USERINFO_KEY));
		if (user == null) {
			return null;
		}
		int	levelId = json.GetInt(LEVEL_KEY);
		int gems = json.GetInt(GEMS_KEY);
		float time = json.GetFloat(TIME_KEY);
		int score = json.GetInt(SCORE_KEY);
		IList<bool> stars = new List<bool>(3);
		if (json.ContainsKey(STARS_KEY)) 
		{
			TJSON starsJSON = json.GetTJSON(STARS_KEY);
			for (int i=0; i < 3; i++)
			{
				stars.Add(starsJSON.GetBool(STAR_COMPONENT_KEYS[i]));
			}
		}
		IList<string> boosters = json.GetList<string>(BOOSTERS_KEY);
		RecordScore result = RecordScore.Create(user,LevelData.Instance.GetLevelByID(levelId),gems,time,score, stars,boosters);
		if (json.ContainsKey(REPLAY_URL_KEY)) {
			result.ReplayURL = json.GetString(REPLAY_URL_KEY);
		}		
		result.CreatedFromCache = true;
		result.SavedToServer = json.GetBool(SAVEDSERVER_KEY);
		result.SavedToLocal = json.GetBool(SAVEDLOCAL_KEY);
		return result;
	}
	
	/// <summary>
	/// Takes a Level but stores only its ID; the overload below takes the ID directly.
	/// </summary>
	public static RecordScore Create(UserInfo user,Level level, int gems, float time, int score, IList<bool> stars, IList<string> boosters) {
		return new RecordScore {
			userInfo = user,
			level = level.ID,
			gems = gems,
			finalTime = time,
			score = score,
			stars = stars,
			boosters = boosters
		};
	}
	
	public static RecordScore Create(UserInfo user,int levelId, int gems, float time, int score, IList<bool> stars, IList<string> boosters) {
		return new RecordScore {
			userInfo = user,
			level = levelId,
			gems = gems,
			finalTime = time,
			score = score,
			stars = stars,
			boosters = boosters
		};
	}
	
	public override string ToString ()
	{
		return string.Format ("[RecordScore: user={0}, level:{1}, gems={2}, time={3}, score={4}, stars={{{5},{6},{7}}}, _savedToServer:{8}, savedToLocal:{9}, objectId{10}, createTime={11}, updatedAt={12}]", userInfo, level, gems, finalTime, score, stars[0], stars[1], stars[2], _savedToServer, _savedToLocal, base.ObjectId, base.CreatedAt, base.UpdatedAt);
	}

	
	
	/// <summary>
	/// Writes the user as its object ID, the stars as a keyed object and the boosters as a plain
	/// list. A null booster list is written as an empty list. The replay URL is added only when
	/// known, which is why CreateFromJSON checks for it with ContainsKey.
	/// </summary>
	public TJSON JSONify() {
		TJSON pb = new TJSON();
		pb.Add(USERINFO_KEY, userInfo.ObjectId);
		pb.Add(LEVEL_KEY,level);
		pb.Add(GEMS_KEY,gems);
		pb.Add(TIME_KEY,finalTime);
		pb.Add(SCORE_KEY,score);
		pb.Add(SAVEDSERVER_KEY,this.SavedToServer);
		pb.Add(SAVEDLOCAL_KEY,this.SavedToLocal );
		TJSON starsJSON = new TJSON();
		for (int i=0; i < 3; i++)
		{
			starsJSON.Add(STAR_COMPONENT_KEYS[i],stars[i]);
		}
		pb.Add(STARS_KEY,starsJSON);
		IList boosterList = new ArrayList();
		for (int i= 0; boosters != null && i < boosters.Count; i++)
		{
			boosterList.Add(boosters[i]);
		}
		pb.Add(BOOSTERS_KEY,boosterList);
		if (ReplayURL != null) {
			pb.Add(REPLAY_URL_KEY,ReplayURL);
		}
		

		return pb;
	}
	
	/// <summary>
	/// When changeUser is nonzero, a new UserInfo is made by appending the number to the ID and to
	/// the name. Integer Random.Range excludes its maximum: gems 5 gives 0 to 9, and score 100
	/// gives 50 to 199. The float overload for finalTime is inclusive, so time 10 gives 5 to 20.
	/// </summary>
	public RecordScore debugCreateChangedCopy(int changeUser) {
		return new RecordScore {
			userInfo = changeUser == 0 ? userInfo : new UserInfo(userInfo.ObjectId+changeUser,userInfo.name+" "+changeUser),
			level = level,
			gems = UnityEngine.Random.Range(0,gems*2),
			finalTime = UnityEngine.Random.Range(finalTime/2,finalTime*2),
			score = UnityEngine.Random.Range(score/2,score*2),
			stars = stars,
			boosters = boosters
		};
	}
	
	/// <summary>
	/// Counts the true flags among the first three entries; for example, {true,false,true} gives 2.
	/// </summary>
	public int getStarCount() {
		return (stars[0] ? 1 : 0) + (stars[1] ? 1 : 0) + (stars[2] ? 1 : 0);
	}
	
	/// <summary>
	/// Kept on the instance only. JSONify and CreateFromJSON carry it through the cache.
	/// </summary>
	private bool _savedToServer = false;
	
	public bool SavedToServer {
		get {
			return _savedToServer;
		}
		set {
			_savedToServer = value;
		}
	}
	
	private bool _savedToLocal = false;
	public bool SavedToLocal {
		get {
			return _savedToLocal;
		}
		set {
			_savedToLocal = value;
		}
	}
	
	/// <summary>
	/// Returns the attached replay file's absolute URL when a file is present, otherwise the cached
	/// value. The setter writes only the cache field.
	/// </summary>
	public string ReplayURL {
		get {
			if (replayFile != null) {
				return replayFile.Url.AbsoluteUri;	
			} else {
				return _cachedReplayURL;
			}
		}
		set {
			_cachedReplayURL = value;
		}
	}
	
	public bool IsReplayDownloaded {
		get {
			return LORNEREX.FileManager.ReplayExists(this);
		}
	}
	
}
