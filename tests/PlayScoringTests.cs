/*
 * Checks how GameScore adds up a level run. StartRun loads a level and steps once so the bird's
 * score exists. Each test then reports gems, ice cubes, penguin kills and the tent arrival
 * straight to that score, and reads back the totals, pars, time bonus and floating popups.
 */
using UnityEngine;
using Xunit;

public class PlayScoringTests : PlayLevelTest
{
	GameScore score;

	/// <summary>
	/// The level (one gem for the gem par, 60 s for the time par) with its bird started, which
	/// readies the bird's GameScore.
	/// </summary>
	void StartRun(int diamondScore = 50000)
	{
		// The last argument is the final score that isFinalDiamondScore needs, as the theory's
		// check against 30501 shows.
		LoadLevel(5, 1, 60, diamondScore);
		Engine.Step();
		score = bird.getGameScore();
	}

	/// <summary>
	/// Counts popups across the whole scene, so the count only grows within a test: 4 after the
	/// four scoring events, 7 once the tent adds its own.
	/// </summary>
	int FloatingScores()
	{
		return Object.FindObjectsOfType(typeof(FloatingScoreScript)).Length;
	}

	[Fact]
	public void ARunScoresGemsIceCubesPenguinsTheGoalBothParsAndTheTimeBonus()
	{
		StartRun(30000);
		GemScript gem = Gem("Gem", new Vector3(2f, 1f, 0f));
		score.gemStartedFollowing(gem);
		score.gemCollected(gem);
		score.iceCubeShattered(new Vector3(5f, 1f, 0f));
		score.cannonPenguinKilled(new Vector3(8f, 1f, 0f));
		score.soldierPenguinKilled(new Vector3(9f, 1f, 0f));
		// A gem is 500, an ice cube 100 and each penguin 1000, so the run has 2600 before the
		// tent.
		Assert.Equal(500 + 100 + 1000 + 1000, score.getTotalScoreWithoutTimeBonus());
		Assert.Equal(4, FloatingScores());

		score.reachedTent(tent.transform.position, 58.5f);
		// The tent adds 10000 for the goal and 10000 for each par met. Here one gem and 58.5 s
		// against 60 s meet both pars.
		Assert.Equal(2600 + 10000 + 10000 + 10000, score.getTotalScoreWithoutTimeBonus());
		Assert.Equal(1500, score.getTimeBonus());
		Assert.Equal(32600 + 1500, score.getFinalScore());
		Assert.Equal(3, score.getTotalParCount());
		Assert.True(score.isFinalScoreSet() && score.isFinalDiamondScore());
		Assert.Equal(1, score.getGemsCollected());
		Assert.Equal(1, score.getIceCubesShattered());
		Assert.Equal(2, score.getPenguinsKilled());
		Assert.Equal(7, FloatingScores());
	}

	/// <summary>
	/// At 61 s the time par is missed. With no gem, 30 s meets only the time par and earns no
	/// bonus. One gem at exactly 60 s meets both, and a bonus of 1 lifts 30500 to the 30501
	/// threshold.
	/// </summary>
	[Theory]
	[InlineData(1, 61f, true, false, 20500, 20500)]
	[InlineData(0, 30f, false, true, 20000, 20000)]
	[InlineData(1, 60f, true, true, 30500, 30501)]
	public void TheParsAreMetByGemsAndTimeAndTheTimeBonusNeedsBoth(int gems, float time, bool gemPar, bool timePar, int withoutBonus, int final)
	{
		StartRun(30501);
		for (int i = 0; i < gems; i++) {
			GemScript gem = Gem("Gem" + i, Vector3.zero);
			score.gemStartedFollowing(gem);
			score.gemCollected(gem);
		}
		score.reachedTent(tent.transform.position, time);
		Assert.Equal(gemPar, score.isFinalGemPar());
		Assert.Equal(timePar, score.isFinalTimePar());
		Assert.Equal(withoutBonus, score.getTotalScoreWithoutTimeBonus());
		Assert.Equal(final, score.getFinalScore());
		Assert.Equal(final >= 30501, score.isFinalDiamondScore());
		Assert.Equal(1 + (gemPar ? 1 : 0) + (timePar ? 1 : 0), score.getTotalParCount());
	}

	[Fact]
	public void OnlyGemsThatFollowTheBirdScoreAndTheOnesStillFlyingScoreAtTheTent()
	{
		StartRun();
		GemScript stray = Gem("Stray", Vector3.zero);
		// This gem never followed the bird, so collecting it scores nothing. The same holds for a
		// gem that stopped following.
		score.gemCollected(stray);
		GemScript lost = Gem("Lost", Vector3.zero);
		score.gemStartedFollowing(lost);
		score.gemStoppedFollowing(lost);
		score.gemCollected(lost);
		Assert.Equal(0, score.getTotalScoreWithoutTimeBonus());

		GemScript flying = Gem("Flying", new Vector3(4f, 2f, 0f));
		score.gemStartedFollowing(flying);
		// A gem still following at the tent counts as collected: 500 plus the goal and the gem
		// par. 70 s misses the time par.
		score.reachedTent(tent.transform.position, 70f);
		Assert.Equal(1, score.getGemsCollected());
		Assert.Equal(500 + 10000 + 10000, score.getFinalScore());
		Engine.Step();
		// One step later the gem has been destroyed, which Unity's == null reports.
		Assert.True(flying == null);
	}
}
