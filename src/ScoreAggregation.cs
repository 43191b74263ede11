/*
 * Maps a Parse "ScoreAggregation" object that holds a user's total score, gems and stars, a float
 * average for each of them, and a count of completed levels. Each property reads and writes the
 * Parse field named by its public key constant, so the stored field names can be read from outside
 * the class.
 */
using Parse;

[ParseClassName("ScoreAggregation")]
public class ScoreAggregation : ParseObject {
	/// <summary>
	/// Matches the name given in the ParseClassName attribute.
	/// </summary>
	public const string CLASS_KEY = "ScoreAggregation";
	public const string USER_INFO_KEY = "userInfo";
	public const string SCORE_KEY = "score";
	public const string GEMS_KEY = "gems";
	public const string STARS_KEY = "stars";
	public const string SCOREAVG_KEY = "scoreAvg";
	public const string GEMSAVG_KEY = "gemsAvg";
	public const string STARSAVG_KEY = "starsAvg";
	public const string LEVELSCOMPLETED_KEY = "levelsCompleted";

	public ScoreAggregation () : base() {}
	
	/// <summary>
	/// Sets only the user and the three totals. The averages and levelsCompleted are left unset by
	/// this constructor.
	/// </summary>
	public ScoreAggregation (UserInfo userInfo, int score, int gems, int stars) {
		this.userInfo = userInfo;
		this.score = score;
		this.gems = gems;
		this.stars = stars;
	}
	



	/// <summary>
	/// The text includes every stored value except userInfo.
	/// </summary>
	public override string ToString ()
	{
		return string.Format ("[ScoreAggregation: score={0}, gems={1}, stars={2}, scoreAvg={3}, gemsAvg={4}, starsAvg={5}, levelsCompleted={6}]", score, gems, stars, scoreAvg, gemsAvg, starsAvg, levelsCompleted);
	}

	[ParseFieldName("userInfo")]
	public UserInfo userInfo {
		get { return GetProperty<UserInfo>(USER_INFO_KEY); }
		set { SetProperty<UserInfo>(value,USER_INFO_KEY); }
	}

	[ParseFieldName("score")]
	public int score {
		get { return GetProperty<int>(SCORE_KEY); }
		set { SetProperty<int>(value,SCORE_KEY); }
	}
	
	[ParseFieldName("gems")]
	public int gems {
		get { return GetProperty<int>(GEMS_KEY); }
		set { SetProperty<int>(value,GEMS_KEY); }
	}
	
	[ParseFieldName("stars")]
	public int stars {
		get { return GetProperty<int>(STARS_KEY); }
		set { SetProperty<int>(value,STARS_KEY); }
	}
	
	[ParseFieldName("scoreAvg")]
	public float scoreAvg {
		get { return GetProperty<float>(SCOREAVG_KEY); }
		set { SetProperty<float>(value,SCOREAVG_KEY); }
	}
	
	[ParseFieldName("gemsAvg")]
	public float gemsAvg {
		get { return GetProperty<float>(GEMSAVG_KEY); }
		set { SetProperty<float>(value,GEMSAVG_KEY); }
	}
	
	[ParseFieldName("starsAvg")]
	public float starsAvg {
		get { return GetProperty<float>(STARSAVG_KEY); }
		set { SetProperty<float>(value,STARSAVG_KEY); }
	}
	
	[ParseFieldName("levelsCompleted")]
	public int levelsCompleted {
		get { return GetProperty<int>(LEVELSCOMPLETED_KEY); }
		set { SetProperty<int>(value,LEVELSCOMPLETED_KEY); }
	}
}
