/*
 * Keeps the player's score for one level run: event methods called by gameplay add fixed points
 * and counters and spawn floating score prefabs, and reachedTent settles the run by flushing gems
 * still following the bird, adding the goal and par awards and computing the time bonus. init must
 * run before any event method, since it creates the gem queue and resets the totals; the getters
 * are meant to be read after reachedTent. The two totals are kept in step by addScore and only
 * differ when reachedTent adds the time bonus to one of them.
 */
using System.Collections.Generic;
using UnityEngine;
using LORNEREX;

public class GameScore : MonoBehaviour
{
	public const int SCORE_GEM = 500;
	public const int SCORE_ICECUBE = 100;
	public const int SCORE_PENGUINKILL = 1000;
	public const int SCORE_GOAL = 10000;
	public const int SCORE_GEMPAR = 10000;
	public const int SCORE_TIMEPAR = 10000;
	
	/// <summary>
	/// Applied in reachedTent to bonusMillis; at 1 the bonus equals the milliseconds under par,
	/// e.g. 7500 ms under par gives 7500 points.
	/// </summary>
	public const int BONUS_PER_FRACTION_OF_TIME = 1; // points added for every millisecond you're faster than the threshold for getting a par time
	
	private const float DEFAULT_MOVE_UP_AMOUNT = 5f;
	public GameObject scoreGemPrefab;
	public GameObject scoreIcecubePrefab;
	public GameObject scorePenguinKillPrefab;
	/// <summary>
	/// Only the first entry is read, by reachedTent.
	/// </summary>
	public List<GameObject> scoreGoalTentPrefabs;
	public GameObject scoreGoalGemParPrefab;
	public GameObject scoreGoalTimeParPrefab;
	
	private Transform birdTransform;
	
	/// <summary>
	/// Gems that have started following the bird but are not yet scored; an entry is scored once,
	/// when it is removed by gemCollected or flushed by reachedTent.
	/// </summary>
	private List<GemScript> gemsToCollectQueue;
	
	/// <summary>
	/// Both totals receive every award through addScore; the second one also gets timeBonus in
	/// reachedTent when both pars are met, and it is what getFinalScore and the diamond check use.
	/// </summary>
	private int totalScoreWithoutTimeBonus;
	private int totalScoreWithTimeBonus;
	
	private int gemsCollected;
	private int iceCubesShattered;
	private int penguinsKilled;
		
	/// <summary>
	/// finalTime and finalMillis stay at -1 until reachedTent runs, which isFinalScoreSet relies
	/// on.
	/// </summary>
	private float finalTime;
	private int finalMillis;
	private int bonusMillis;
	private int timeBonus;
	private bool finalGemPar;
	private bool finalTimePar;
	private bool finalDiamondScore;
	private LevelFinishedDataPacket levelFinishedDataPacket;
		
	/// <summary>
	/// Must be called before any event method: it supplies the bird transform used to place score
	/// texts that follow the bird, and it creates the gem queue that the other methods use without
	/// a null check.
	/// </summary>
	public void init(Transform birdTransform)
	{
		this.birdTransform = birdTransform;
		totalScoreWithoutTimeBonus	= 0;
		totalScoreWithTimeBonus		= 0;
		gemsCollected				= 0;
		iceCubesShattered			= 0;
		penguinsKilled				= 0;
		gemsToCollectQueue			= new List<GemScript>();
		
		finalTime					= -1;
		finalMillis					= -1;
		bonusMillis					= 0;
		timeBonus					= 0;
		finalGemPar					= false;
		finalTimePar				= false;
		finalDiamondScore			= false;
	}
		
	public override string ToString ()
	{
		return "[GameScore: " +
				"totalScoreWithoutTimeBonus=" + totalScoreWithoutTimeBonus + ", " +
				"totalScoreWithTimeBonus=" + totalScoreWithTimeBonus + ", " +
				"gemsCollected=" + gemsCollected + ", " +
				"iceCubesShattered=" + iceCubesShattered + ", " +
				"penguinsKilled=" + penguinsKilled + "]";
	}
	
	
	// ------------------------------------------ Events: Start
	
	public void gemStartedFollowing(GemScript gemScript)
	{
		gemsToCollectQueue.Add(gemScript);
	}
	
	public void gemStoppedFollowing(GemScript gemScript)
	{
		gemsToCollectQueue.Remove(gemScript);
	}
	
	public void gemCollected(GemScript gemScript)
	{
		// A gem scores only if gemStartedFollowing queued it; otherwise a warning is logged and
		// nothing is added, so a gem reported twice scores once.
		if(!gemsToCollectQueue.Remove(gemScript))
		{
			LORNEREX.Debug.LogWarning("GameScore: Player collected gem that is not in gem collect queue", LORNEREX.Debug.cat.BIRD, gemScript.gameObject);
		}
		else
		{
			updateGemCollectedVariables();
		
			// Indicate the user that he/she has collected a gem
			instantiateScoreText(scoreGemPrefab, getDefaultTextPosition(), DEFAULT_MOVE_UP_AMOUNT, true);
		}
	}
	
	public void iceCubeShattered(Vector3 iceCubePosition)
	{
		addScore(SCORE_ICECUBE);
		iceCubesShattered++;
	
		// Indicate the user that he/she has shattered an ice cube
		instantiateScoreText(scoreIcecubePrefab, iceCubePosition, DEFAULT_MOVE_UP_AMOUNT, false); // do not follow bird
	}
	
	public void cannonPenguinKilled(Vector3 cannonPosition)
	{
		addScore(SCORE_PENGUINKILL);
		penguinsKilled++;
		instantiateScoreText(scorePenguinKillPrefab, cannonPosition + Vector3.up*2f, DEFAULT_MOVE_UP_AMOUNT, false); // do not follow bird
	}

	public void soldierPenguinKilled(Vector3 soldierPosition)
	{
		addScore(SCORE_PENGUINKILL);
		penguinsKilled++;
		instantiateScoreText(scorePenguinKillPrefab, soldierPosition + Vector3.up*2f, DEFAULT_MOVE_UP_AMOUNT, false); // do not follow bird
	}
	
	/// <summary>
	/// Flushes queued gems at their own positions, awards the goal, computes the time values, then
	/// awards each par met with its text placed 1.5 units lower and rising 1 unit less than the one
	/// before: goal at 3 / 5, then 1.5 / 4, then 0 / 3.
	/// </summary>
	public void reachedTent(Vector3 goalPosition, float finalTimeFromTent)
	{
		// Check if there is any gem waiting to be collected. Add score
		foreach(var gemScript in gemsToCollectQueue)
		{
			updateGemCollectedVariables();
			
			// Indicate the user that he/she has collected a gem
			instantiateScoreText(scoreGemPrefab, gemScript.transform.position, DEFAULT_MOVE_UP_AMOUNT, false); // do not follow
			gemScript.destroyNow();
		}
		gemsToCollectQueue.Clear();
		
		float xTemp = 3f;
		float moveUpTemp = 5f;
		
		addScore(SCORE_GOAL);
		GameObject scoreGoalTentPrefab = scoreGoalTentPrefabs[0];
		instantiateScoreText (scoreGoalTentPrefab, (goalPosition + Vector3.up*xTemp), moveUpTemp, false);
		
		Level currLevel = LevelData.Instance.CurrentLevel;
		int parGems = currLevel.ParTokens;
		int parTime = currLevel.ParSeconds;
		
		finalTime = finalTimeFromTent;
		// Example: par 60 s and finalTimeFromTent 52.5 give finalMillis 52500 and bonusMillis
		// 7500; a finish over par makes bonusMillis negative.
		finalMillis = Mathf.FloorToInt(finalTime * 1000);
		bonusMillis = (Mathf.FloorToInt(parTime * 1000f)) - finalMillis;
		// An exact par finish is moved 1 ms under par so it still counts as a time par with a
		// positive bonus: 60.0 s at par 60 becomes 59.999 s, finalMillis 59999 and bonusMillis 1.
		if (bonusMillis == 0)
		{
			finalTime -= 0.001f;
			finalMillis--;
			bonusMillis++;
		}
		
		// Show scores for gem and time par
		finalGemPar = gemsCollected >= parGems;
		finalTimePar = finalTime <= parTime;
	
		if(finalGemPar)
		{
			xTemp = xTemp - 1.5f;
			moveUpTemp = moveUpTemp - 1f;
			addScore(SCORE_GEMPAR);
			instantiateScoreText(scoreGoalGemParPrefab, (goalPosition + Vector3.up*xTemp), moveUpTemp, false);
		}
		if(finalTimePar)
		{
			xTemp = xTemp - 1.5f;
			moveUpTemp = moveUpTemp - 1f;
			addScore(SCORE_TIMEPAR);
			instantiateScoreText(scoreGoalTimeParPrefab, (goalPosition + Vector3.up*xTemp), moveUpTemp, false);
		}
		
		// The time bonus is granted only when both pars are met; otherwise the two totals stay
		// equal and timeBonus stays 0.
		if(finalGemPar && finalTimePar)
		{
			timeBonus = bonusMillis * BONUS_PER_FRACTION_OF_TIME;
			totalScoreWithTimeBonus = totalScoreWithoutTimeBonus + timeBonus;
		}
		// Evaluated after all awards, so the diamond limit is compared with the finished score
		// including any time bonus.
		finalDiamondScore = totalScoreWithTimeBonus >= currLevel.getDiamondScoreLimit();
	}
		
	public void setLevelFinishedDataPacket(LevelFinishedDataPacket packet)
	{
		levelFinishedDataPacket = packet;
	}
	
	// ------------------------------------------ Events: End

	public LevelFinishedDataPacket getLevelFinishedDataPacket()
	{
		return levelFinishedDataPacket;
	}	

	public int getGemsCollected()
	{
		return gemsCollected;
	}
	public int getIceCubesShattered()
	{
		return iceCubesShattered;
	}
	public int getPenguinsKilled()
	{
		return penguinsKilled;
	}
	
	public int getTotalScoreWithoutTimeBonus()
	{
		return totalScoreWithoutTimeBonus;
	}
	
	public int getFinalScore()
	{
		return totalScoreWithTimeBonus;
	}
	
	public bool isFinalScoreSet()
	{
		// True only once reachedTent has stored a positive finish time; init leaves it at -1.
		return finalTime > 0;
	}
	
	public float getFinalTime()
	{
		return finalTime;
	}
	
	public int getFinalMillis()
	{
		return finalMillis;
	}
	
	public int getBonusMillis()
	{
		return bonusMillis;
	}
	
	public int getTimeBonus()
	{
		return timeBonus;
	}
	
	public int getTotalParCount()
	{
		// The goal itself counts as one, so the result ranges from 1 to 3.
		int sum = 1;
		sum += isFinalGemPar() ? 1 : 0;
		sum += isFinalTimePar() ? 1 : 0;
		return sum;
	}
	public bool isFinalGemPar()
	{
		return finalGemPar;
	}
	public bool isFinalTimePar()
	{
		return finalTimePar;
	}
	public bool isFinalDiamondScore()
	{
		return finalDiamondScore;
	}
	
	// ------------------------------------------ Score Calculations And Floating Score Params: Start
	
	private void updateGemCollectedVariables()
	{
		addScore(SCORE_GEM);
		gemsCollected++;
	}
	
	private void addScore(int add)
	{
			totalScoreWithoutTimeBonus	+= add;
			totalScoreWithTimeBonus		+= add;
	}
	
	private Vector3 getDefaultTextPosition()
	{
		// Moves 2 units along the bird's own up axis and then 1 more along world up, so the text
		// sits above the bird even when it is tilted.
		return birdTransform.position + birdTransform.TransformDirection(Vector3.up*2f) + Vector3.up; // where up = how far up the text will be from the birdTransform
	}
	
	/// <summary>
	/// The prefab must carry a FloatingScoreScript; when followBird is set the text starts at
	/// position and then tracks the bird.
	/// </summary>
	private void instantiateScoreText(GameObject prefab, Vector3 position, float moveUpAmount, bool followBird)
	{
		var go = (GameObject) Instantiate(prefab);
		var floatingScoreScript = go.GetComponent<FloatingScoreScript>();
		floatingScoreScript.start(position, moveUpAmount);
		if (followBird)
		{
			floatingScoreScript.startFollow(birdTransform);
		}
	}
	
	// ------------------------------------------ Score Calculations And Floating Score Params: End
}
