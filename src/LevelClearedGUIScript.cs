/*
 * Runs the end-of-level results screen. LevelCompleted records the run through analytics, the
 * local and server score save and the unlock step. It then fills the score, gem and time readouts
 * and starts starsAndFireworks, which reveals the three star slots and branches to the treasure
 * popup, the three-star bonus count in addTriStarBonusScore, or straight to
 * showButtonsAndTopLists. After that, ShowDetailsFor swaps the readouts, icons, fireworks and bird
 * gear to whichever score-list entry is tapped, comparing against scoreCurrentlyDisplayedOnScreen.
 * A skip state set from Update lets any key or touch drop the waits and make skippable tweens
 * finish at once, and score-submit events drive the no-connection popup state.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using LORNEREX;
using UnityEngine;

/// <summary>
/// fireWorks is indexed 0 to 3 and the two 3D firework arrays 0 to 2, so they need at least that
/// many entries.
/// </summary>
public class LevelClearedGUIScript : MonoBehaviour {
	/// <summary>
	/// Prefix for the PlayerPrefs keys that remember which one-time tips were shown and how often
	/// the restart tip appeared.
	/// </summary>
	private static readonly string PLAYERPREFS_PREFIX = "LC_";

	/// <summary>
	/// Start sets Unavailable, OnShowScreenAfter sets Available, and Update moves Available to
	/// SkipRequest on any key or touch; only Start and OnShowScreenAfter move it back.
	/// </summary>
	private enum SkipState {
		Unavailable = 0, //Skipping not allowed
		Available = 1, //Skipping allowed and user has not requested to skip this animation yet
		SkipRequest = 2 //User has request that animations are to be skipped
	}
	private const float DETAILS_CHANGE_TIME = 0.5f;

	/// <summary>
	/// Length of each star-slot reveal tween, also reused as the wait after each reveal and for
	/// several other short tweens.
	/// </summary>
	private const float STAR_TWEEN_IN_TIME = 0.3f;

	//COLORS
	private static readonly Color32 COLOR_M_GEMS_PAR = new Color32(255, 255, 0, 255); //Yellow
	private static readonly Color32 COLOR_M_GEMS_NOPAR = new Color32(255, 255, 255, 128); //Dark instructory

	/// <summary>
	/// Applied by the TweenColor in showButtonsAndTopLists and by ShowDetailsFor, replacing the
	/// green or red that LevelCompleted sets first.
	/// </summary>
	private static readonly Color32 COLOR_M_TIME_PAR = new Color32(255, 255, 0, 255); //Yellow
	private static readonly Color32 COLOR_M_TIME_NOPAR = new Color32(255, 255, 255, 128); //Dark instructory

	public UISprite background;
	public GameObject scoreListObject;
	/// <summary>
	/// Slide-in panels; showButtonsAndTopLists records their layout positions as visible and moves
	/// them off-screen before tweening them back.
	/// </summary>
	public GameObject movingMainContentObject, movingSideBarObject, movingBottomLeftBarObject, movingBottomRightBarObject;
	/// <summary>
	/// Filled in showButtonsAndTopLists; openScoreBreakDown, closeScoreBreakDown and ShowDetailsFor
	/// read them, so those must not run before it.
	/// </summary>
	private Vector3 bottomLeftBarVisiblePosition;
	private Vector3 bottomLeftBarInvisiblePosition;
	private Vector3 bottomRightBarVisiblePosition;
	private Vector3 bottomRightBarInvisiblePosition;
	
	public Transform replayTvContent;
	/// <summary>
	/// Replay panel positions, captured in showButtonsAndTopLists; the hidden one is 500 units
	/// above the layout position.
	/// </summary>
	private Vector3 replayTvVisiblePosition;
	private Vector3 replayTvInvisiblePosition;
	public GameObject triStarTimeBonus;
	public LevelClearedBannerScript personalBestBannerScript;
	
	//Object references
	public GameObject indicators;
	public GameObject goalIndicator, gemIndicator, timeIndicator;
	public GameObject goalIndicatorIcons, gemIndicatorIcons, timeIndicatorIcons;
	public GameObject gemIndicatorActive, timeIndicatorActive;
	public GameObject gemIndicatorInactive, timeIndicatorInactive;
	/// <summary>
	/// Shows the total score; its zero-digit sprite switches between the two names below depending
	/// on whether the displayed score is the player's.
	/// </summary>
	public BitmapNumberDisplay scoreText;
	public string bitmap0spriteNamePlayer;
	public string bitmap0spriteNameFriend;
	
	//Fireworks
	public ParticleSystem[] fireWorks;
	/// <summary>
	/// One effect per slot; the diamond set replaces the star set once the diamond score limit is
	/// reached.
	/// </summary>
	public ParticleSystem[] threeDeeStarFireWorks;
	public ParticleSystem[] threeDeeDiamondFireWorks;
	
	//Score breakdown
	public ScoreBreakDownScript scoreBreakDownScript;
	public Transform buttonsTransform;
	public Transform starGatePopupTransform;
	public Transform starGateBannerTransform;
	public Transform starGateIconTransform;
	public List<Transform> starGatePiecesToDrop;
	public UIScoreSidebar scoreSidebar;
	
	//No Internet notification
	public SpeechPopupParameters noInternetNotification;
	/// <summary>
	/// ScoreSubmitFailed sets 1 before allFinished runs; allFinished then shows the popup (state 2)
	/// or sets 0, after which a failure shows it at once.
	/// </summary>
	private int noInternetNotificationState; //Indicates whether we have changed state where a confection is missing in the middle of finishing the level. -1: initial, 0: connection present/no notification has been sent to server, 1: connection missing/no notification sent 2: (connection missing/lost)/notification sent
	
	public SpeechPopupParameters firstDiamondScore;
	public UILabel gemsText;
	public UILabel timeText;
	public UILabel triStarTimeBonusText;
	
	/// <summary>
	/// Layout position of the main content, read in Awake before the content is pushed to x = 257,
	/// so showButtonsAndTopLists can slide it back.
	/// </summary>
	private Vector3 movingMainContentObjectEndPosition;
	private int levelParGems;
	private float levelParTime;
	/// <summary>
	/// Stored scores for this level, copied before this run's record is saved;
	/// showButtonsAndTopLists appends playerScore and sorts.
	/// </summary>
	private List<RecordScore> recordScoreList;
	private RecordScore playerScore;
	/// <summary>
	/// Score whose details the readouts show now; it starts as playerScore, and ShowDetailsFor
	/// compares against it to decide which readouts to cross-fade.
	/// </summary>
	private RecordScore scoreCurrentlyDisplayedOnScreen;
	private LevelFinishedDataPacket levelFinishedDataPacket;
	private int bonusTimeScore;

	//Buttons
	public UIButton buttonRestart;
	public UIButton buttonLevelSelection;
	public UIButton buttonNextLevel;
	public UIButton buttonShare;
	public UIButton buttonShop;
	public UIButton buttonStarGateContinue;

	//Tips
	public GameObject tipNewTreasure;
	public GameObject tipRestart, tipLevelSelection, tipNextLevel;
	
	//Rotating bird (mainically for the 3 star showcase)
	public Collider cameraButtonCollider;
	public GearShopBirdSpinner rotatingBirdSpinnerScript;
	public BirdAppearanceController rotatingBirdAppearanceController;
	/// <summary>
	/// The hidden position is 4.5 units above the visible one; the bird drops in with a bounce
	/// after the stars and rises out when leaving the screen or swapping gear.
	/// </summary>
	private Vector3 rotatingBirdVisiblePosition, rotatingBirdHiddenPosition;
	public ReplayTVController replayTVController;
	
	public LevelClearedTreasurePopup treasurePopup;
	
	public LevelCleared3DStars levelCleared3DStars;
	
	private BirdStateGoal birdStateGoalScript;

	private Level currentLevel;
	
	//State and state logic
	private SkipState skipState = SkipState.Unavailable;
	/// <summary>
	/// Counts down each frame in Update; OnShowScreenAfter resets it to zero, so input counts as a
	/// skip from the next frame on.
	/// </summary>
	private float skipDelay;

	/// <summary>
	/// Puts every element into its pre-animation state: main content shifted, background
	/// transparent and off, readouts, bars and extra buttons hidden, bird raised out of view.
	/// Layout positions are read before anything moves, so this must run while the scene still
	/// holds its designed layout.
	/// </summary>
	void Awake () {
		movingMainContentObjectEndPosition = movingMainContentObject.transform.localPosition;
		movingMainContentObject.transform.localPosition = new Vector3(257.0f, movingMainContentObjectEndPosition.y, movingMainContentObjectEndPosition.z);
		background.alpha = 0.0f;
		background.gameObject.SetActive(false);
		indicators.SetActive(false);
		scoreText.gameObject.SetActive(false);
		triStarTimeBonus.SetActive(false);
		scoreListObject.SetActive(false);
		movingBottomLeftBarObject.SetActive(false);
		movingBottomRightBarObject.SetActive(false);
		buttonShop.gameObject.SetActive(false);
		buttonShare.gameObject.SetActive(false);

		rotatingBirdVisiblePosition = rotatingBirdAppearanceController.transform.localPosition;
		rotatingBirdHiddenPosition = rotatingBirdVisiblePosition + (Vector3.up * 4.5f);
		rotatingBirdAppearanceController.transform.localPosition = rotatingBirdHiddenPosition;
	}

	/// <summary>
	/// Resets skip and notification state and subscribes to the score-submit results; OnDestroy
	/// removes the same two handlers.
	/// </summary>
	void Start () {
		skipState = SkipState.Unavailable;
		noInternetNotificationState = -1; //-1 signifies that this instance has not yet gotten a notificationState, meaning that the level has not been finished yet.
		UnityLayer.ScoreSubmittedEvent += ScoreSubmitted;
		UnityLayer.ScoreSubmitFailedEvent += ScoreSubmitFailed;
	}
	
	/// <summary>
	/// Until this runs, Update never requests a skip.
	/// </summary>
	void OnShowScreenAfter() {
		skipDelay = 0.0f;
		skipState = SkipState.Available;
	}
	
	/// <summary>
	/// Removes the handlers added in Start so submit results arriving later are not delivered to a
	/// destroyed component.
	/// </summary>
	void OnDestroy() {
		UnityLayer.ScoreSubmittedEvent -= ScoreSubmitted;
		UnityLayer.ScoreSubmitFailedEvent -= ScoreSubmitFailed;
	}
	
	/// <summary>
	/// Once a skip is requested, every wait guarded by skipState is passed over and tweens started
	/// with allowSkip run with zero duration; this method does not touch tweens already running.
	/// </summary>
	void Update() {
		skipDelay -= Time.deltaTime;
		if (skipState == SkipState.Available && skipDelay <= 0.0f && (Input.anyKey || Input.touchCount > 0)) {
			skipState = SkipState.SkipRequest;
		}
	}
	
	/// <summary>
	/// Entry point when the level is finished. Order matters: goals are counted before
	/// doUnlocksAfterLevelFinished and again after it, the previous record is read before the new
	/// one is stored, and saving and server sync happen before any animation starts.
	/// </summary>
	public void LevelCompleted(GameScore gameScore) {
		currentLevel = LevelData.Instance.CurrentLevel;

		scoreSidebar.setTitles(currentLevel);
		// Goals collectable before this run's unlocks; the second count after the unlock step
		// shows whether this result made a new chest available.
		int numberOfGoalsWaitingForCollect = 0;
		Stage stage = currentLevel.Stage;
		// ConvertAll gives a separate list holding the same goal objects, so both counts see each
		// goal's state at the moment of counting.
		List<IGoal> goals = stage.Goals.ConvertAll<IGoal>(g => g);
		foreach(IGoal goal in goals) {
			if (goal.CanCollect) {
				numberOfGoalsWaitingForCollect += 1;
			}
		}

		// Do the record keeping
		levelParGems = currentLevel.ParTokens;
		levelParTime = currentLevel.ParSeconds;
		
		float finalTime = gameScore.getFinalTime();
		int bonusMillis = gameScore.getBonusMillis();
		int gemsCollected = gameScore.getGemsCollected();
		bool gemScorePar = gameScore.isFinalGemPar();
		bool timeScorePar = gameScore.isFinalTimePar();
		
		// Slot 0 is always earned for finishing, slot 1 is the gem par and slot 2 the time par;
		// e.g. gem par reached but time par missed gives true, true, false and starCount 2.
		IList<bool> stars = new List<bool>(3);
		stars.Add(true);
		stars.Add(gemScorePar);
		stars.Add(timeScorePar);
		int starCount = (1 + (stars[1] ? 1 : 0) + (stars[2] ? 1 : 0));
		
		int totalScoreWithoutTimeBonus = gameScore.getTotalScoreWithoutTimeBonus();
		bonusTimeScore = gameScore.getTimeBonus();
		int finalScore = gameScore.getFinalScore();

		// Copied into a new list so adding the nitro entry leaves the list PlayerData returned
		// unchanged.
		List<string> usedBoosterTypes = PlayerData.Instance.GetSelectedBoosters();
		List<string> usedBoosterTypeList = new List<string>();
		foreach(string usedBoosterType in usedBoosterTypes) {
			usedBoosterTypeList.Add(usedBoosterType);
		}

		if (PlayerBirdScript.Instance.isNitroUsed()) {
			usedBoosterTypeList.Add("booster_nitro");
		}
		
		playerScore = RecordScore.Create(PlayerData.OwnUser, currentLevel, gemsCollected, finalTime, finalScore, stars, usedBoosterTypeList);
		// Copied before SetRecordScore below, so it holds the records as they were before this
		// run.
		recordScoreList = new List<RecordScore>(PlayerData.Instance.GetRecordScores(currentLevel.ID));
		// Player's previous record on this level, or null when there is none; used for the
		// milestone analytics and the new-record check.
		RecordScore tempPlayerScore = PlayerData.Instance.GetRecordScoreForUser(currentLevel.ID, PlayerData.OwnUser);

		PlayerData.Instance.SaveLitkuConsumedOnLevel(ProductManager.Instance.LitkuConsumedDuringLevel);
		
		AnalyticsObject analyticsObject = new AnalyticsObject("Level cleared ", "level", currentLevel.AnalyticsName);
		analyticsObject.AddProperty("booster_magnet", usedBoosterTypeList.Contains("booster_magnet").ToString());
		analyticsObject.AddProperty("booster_helium", usedBoosterTypeList.Contains("booster_helium").ToString());
		analyticsObject.AddProperty("booster_springs", usedBoosterTypeList.Contains("booster_springs").ToString());
		analyticsObject.AddProperty("booster_acceleration", usedBoosterTypeList.Contains("booster_acceleration").ToString());
		analyticsObject.AddProperty("booster_speed", usedBoosterTypeList.Contains("booster_speed").ToString());
		analyticsObject.AddProperty("booster_nitro", usedBoosterTypeList.Contains("booster_nitro").ToString());
		analyticsObject.AddProperty("litku_used", ProductManager.Instance.LitkuConsumedDuringLevel);
		analyticsObject.AddProperty("hat", PlayerData.OwnUser.CurrentHat);
		analyticsObject.AddProperty("fender", PlayerData.OwnUser.CurrentFender);
		analyticsObject.AddProperty("bobopult", PlayerData.OwnUser.CurrentBobopult);
		analyticsObject.AddProperty("score", playerScore.score);
		analyticsObject.AddProperty("gems", gemsCollected);
		analyticsObject.AddProperty("finaltime", finalTime.ToString("F2"));
		analyticsObject.AddProperty("par_difference", (levelParTime - finalTime).ToString("F2"));
		analyticsObject.AddProperty("gem_star", stars[1]);
		analyticsObject.AddProperty("time_star", stars[2]);
		analyticsObject.AddProperty("stars", 1 + (stars[1] ? 1 : 0) + (stars[2] ? 1 : 0));
		
		// With no earlier record the old count is 0, so a first clear sends the 1-star group; e.g.
		// an old 1-star record beaten with 3 stars sends only the 2-star and 3-star groups.
		int oldStarCount = tempPlayerScore != null ? tempPlayerScore.getStarCount() : 0;
		int starCountEarned = playerScore.getStarCount();
		
		// Each milestone is sent only the first time it is reached, each group with its own tier's
		// counts.
		if (oldStarCount == 0 && starCountEarned >= 1) {
			analyticsObject.AddProperty("deaths_before_1_star", PlayerData.Instance.PlayerAnalyticsData.GetDeathsBeforeStar(1));
			analyticsObject.AddProperty("restarts_before_1_star", PlayerData.Instance.PlayerAnalyticsData.GetRestartsBeforeStar(1));
			analyticsObject.AddProperty("tries_before_1_star", PlayerData.Instance.PlayerAnalyticsData.GetTriesBeforeStar(1));
			analyticsObject.AddProperty("litku_before_1_star", PlayerData.Instance.PlayerAnalyticsData.GetLitkuBeforeStar(1));
		}
		
		if (oldStarCount < 2 && starCountEarned >= 2) {
			analyticsObject.AddProperty("deaths_before_2_stars", PlayerData.Instance.PlayerAnalyticsData.GetDeathsBeforeStar(2));
			analyticsObject.AddProperty("restarts_before_2_stars", PlayerData.Instance.PlayerAnalyticsData.GetRestartsBeforeStar(2));
			analyticsObject.AddProperty("tries_before_2_stars", PlayerData.Instance.PlayerAnalyticsData.GetTriesBeforeStar(2));
			analyticsObject.AddProperty("litku_before_2_stars", PlayerData.Instance.PlayerAnalyticsData.GetLitkuBeforeStar(2));
		}
		
		if (oldStarCount < 3 && starCountEarned == 3) {
			analyticsObject.AddProperty("deaths_before_3_stars", PlayerData.Instance.PlayerAnalyticsData.GetDeathsBeforeStar(3));
			analyticsObject.AddProperty("restarts_before_3_stars", PlayerData.Instance.PlayerAnalyticsData.GetRestartsBeforeStar(3));
			analyticsObject.AddProperty("tries_before_3_stars", PlayerData.Instance.PlayerAnalyticsData.GetTriesBeforeStar(3));
			analyticsObject.AddProperty("litku_before_3_stars", PlayerData.Instance.PlayerAnalyticsData.GetLitkuBeforeStar(3));
		}
				
		Analytics.SendEventAll(analyticsObject);
		PlayerData.Instance.PlayerAnalyticsData.SendLitkuUsedInLevelAnalytics();
		
		Analytics.SendGADesignEvent("Level:End:Gems", gemsCollected);
		Analytics.SendGADesignEvent("Level:End:Time", finalTime);
		Analytics.SendGADesignEvent("Level:End:Par Difference", levelParTime - finalTime);
		Analytics.SendGADesignEvent("Level:End:Score", playerScore.score);
		Analytics.SendGADesignEvent("Level:End:Stars", starCountEarned);
		Analytics.SendGADesignEvent(string.Format("Level:End:ID:{0}", LevelData.CurrentLevelDescriptiveName));
		
		// Diamond event only when this run's score reaches the level's limit.
		if (playerScore.score >= currentLevel.getDiamondScoreLimit()) {
			Analytics.SendGADesignEvent("Level:End:Fire Diamonds", 3);
		}
		if (ProductManager.Instance.LitkuConsumedDuringLevel > 0) {
			Analytics.SendGADesignEvent("Level:End:Used boosters:Yes", ProductManager.Instance.LitkuConsumedDuringLevel);
		} else {
			Analytics.SendGADesignEvent("Level:End:Used boosters:No");
		}
		
		// Compares the combined fuel total with the nitro product's price.
		bool playerHasLitkuOrGoldForNitro = ProductManager.Instance.AvailableTotalLitku >= ProductManager.Instance.GetProduct("booster_nitro").litkuPrice;
		// The thresholds nest: nitroUsedCount 0 sends all three Nitro events, 1 sends Nitro 2 and
		// Nitro 3, 2 sends only Nitro 3, and 3 or more sends none.
		if (PlayerBirdScript.Instance.nitroUsedCount <= 2) {
			if (playerHasLitkuOrGoldForNitro) {
				Analytics.SendGADesignEvent("Level:Start:Booster Activation:Did Not Activate:Nitro:Nitro 3", 1f);
			} else {
				Analytics.SendGADesignEvent("Level:Start:Booster Activation:Not Enough Fuel:Nitro:Nitro 3", 1f);
			}
		}

		if (PlayerBirdScript.Instance.nitroUsedCount <= 1) {
			if (playerHasLitkuOrGoldForNitro) {
				Analytics.SendGADesignEvent("Level:Start:Booster Activation:Did Not Activate:Nitro:Nitro 2", 1f);
			} else {
				Analytics.SendGADesignEvent("Level:Start:Booster Activation:Not Enough Fuel:Nitro:Nitro 2", 1f);
			}
		}

		if (PlayerBirdScript.Instance.nitroUsedCount == 0) {
			if (playerHasLitkuOrGoldForNitro) {
				Analytics.SendGADesignEvent("Level:Start:Booster Activation:Did Not Activate:Nitro:Nitro 1", 1f);
			} else {
				Analytics.SendGADesignEvent("Level:Start:Booster Activation:Not Enough Fuel:Nitro:Nitro 1", 1f);
			}
		}
		
		// Update high score if this was a new record
		int newRecordScorePosition = -1;
		// A new record is the first score on this level or one strictly higher than the stored
		// one; a tie is not saved. The replay is written locally and zipped for the upload, and
		// the score is flagged as saved locally but not on the server.
		if (tempPlayerScore == null || playerScore.score > tempPlayerScore.score) {
			byte[] replayData = LORNEREX.FileManager.Zip(ReplayManager.Instance.CurrentPlayerLatestReplay.ToJSONString());
			Parse.ParseFile parseReplayFile = new Parse.ParseFile("replay.zip", replayData);

			FileManager.WriteReplay(playerScore, ReplayManager.Instance.CurrentPlayerLatestReplay.ToJSONString());
			playerScore.SavedToServer = false;
			playerScore.SavedToLocal = true;

			// Adding one to SetRecordScore's result gives a 1-based position; it stays -1 when no
			// record was set, and every later test reads > 0 as a new record.
			newRecordScorePosition = PlayerData.Instance.SetRecordScore(playerScore) + 1;

			UnityLayer.SubmitScore(playerScore, parseReplayFile);
		}
		
		// Readouts start on this run's score; ShowDetailsFor compares against this field.
		scoreCurrentlyDisplayedOnScreen = playerScore;
		// Unlocks are computed from this run's star count; the packet then carries the record
		// position to showButtonsAndTopLists.
		levelFinishedDataPacket = PlayerData.Instance.doUnlocksAfterLevelFinished(starCount);
		if (newRecordScorePosition > 0) {
			levelFinishedDataPacket.setNewRecordScorePosition(newRecordScorePosition);
		}
		gameScore.setLevelFinishedDataPacket(levelFinishedDataPacket);
		
		UnityLayer.SetLastActive();
		PlayerData.Instance.Save();
		
		ProductManager.Instance.SyncLitkuToServer();
		
		// GAME OVER STUFF
		scoreText.setValueOnScreen(totalScoreWithoutTimeBonus);
		// Shown as collected over par, e.g. 12/15.
		gemsText.text = gemsCollected.ToString() + "/" + levelParGems;
		gemsText.color = gemScorePar ? COLOR_M_GEMS_PAR : COLOR_M_GEMS_NOPAR;
		// bonusMillis is passed as the time difference in milliseconds; green or red lasts until
		// showButtonsAndTopLists recolours it.
		timeText.text = BBMisc.getTimeStringUnderOrOverPar(bonusMillis, true);
		timeText.color = timeScorePar ? Color.green : Color.red;
		
		//Do the tween
		background.gameObject.SetActive(true);
		tweenAlpha(background.gameObject, 0.4f, 0.65f, false);
		indicators.SetActive(true);
		// Zero-duration tweens snap each indicator pair so that only its active or its inactive
		// half is visible.
		tweenAlpha(gemIndicatorActive, 0.0f, (stars[1] ? 1 : 0), false);
		tweenAlpha(gemIndicatorInactive, 0.0f, (stars[1] ? 0 : 1), false);
		tweenAlpha(timeIndicatorActive, 0.0f, (stars[2] ? 1 : 0), false);
		tweenAlpha(timeIndicatorInactive, 0.0f, (stars[2] ? 0 : 1), false);
		
		scoreBreakDownScript.setup(gameScore, gemScorePar, timeScorePar);
		
		//Check if there is a chest to collect.
		int numberOfGoalsWaitingForCollectAfterLevelEnd = 0;
		foreach(IGoal goal in goals) {
			if (goal.CanCollect) {
				numberOfGoalsWaitingForCollectAfterLevelEnd += 1;
			}
		}
		Goal newGoal = null;
		// newGoal != null triggers the popup
		if (numberOfGoalsWaitingForCollectAfterLevelEnd > numberOfGoalsWaitingForCollect && stage.CanCollectSomething) {
			foreach(IGoal iGoal in goals) {
				if (iGoal.CanCollect && !iGoal.HasCollected) {
					newGoal	= (Goal)iGoal;
					break;
				}
			}
		}

		StartCoroutine(starsAndFireworks(stars, starCount, totalScoreWithoutTimeBonus, bonusTimeScore, newGoal));
	}
	
	/// <summary>
	/// Reveals the three star slots in order: each gets a black indicator tween to its fireworks
	/// position, a 3D star change, and fireworks when earned. Then it drops in the bird, fades in
	/// the score and starts the bird dance. Waits and star sounds are left out once a skip is
	/// requested, so the rest runs without pausing. It ends by choosing the treasure popup, the
	/// three-star bonus count, or the buttons and lists, in that priority.
	/// </summary>
	private IEnumerator starsAndFireworks(IList<bool> stars, int starCount, int baseScore, int bonusTimeScore, Goal aNewGoalToCollect) {
		if (skipState != SkipState.SkipRequest) {
			yield return new WaitForSeconds(0.45f);			
		}
		
		//First goal indicator Tween In - Black part
		tweenPosition(goalIndicator, STAR_TWEEN_IN_TIME, fireWorks[0].transform.localPosition, true, UITweener.Method.EaseIn);
		tweenScale(goalIndicatorIcons, STAR_TWEEN_IN_TIME, Vector3.one * 2.0f, true, UITweener.Method.EaseIn);
		tweenAlpha(goalIndicatorIcons, STAR_TWEEN_IN_TIME, 0.0f, true, UITweener.Method.EaseIn);
		
		// Slot 0 always becomes a star, since finishing the level earns it.
		levelCleared3DStars.changeItem(0, LevelCleared3DStar.Icon.Star, 0);

		levelCleared3DStars.tweenToNormalPosition(0, STAR_TWEEN_IN_TIME);
		
		if (skipState != SkipState.SkipRequest) {
			yield return new WaitForSeconds(STAR_TWEEN_IN_TIME);
		}
		
		//First star fire
		fireWorks[0].Play();
		threeDeeStarFireWorks[0].Play();
		if (skipState != SkipState.SkipRequest) {
			GameSounds.Instance.starReached(0);
		}
		if (skipState != SkipState.SkipRequest) {
			yield return new WaitForSeconds(0.35f);		
		}
		
		//Second star tween in - Black part
		tweenPosition(gemIndicator, STAR_TWEEN_IN_TIME, fireWorks[1].transform.localPosition, true, UITweener.Method.EaseIn);
		tweenScale(gemIndicatorIcons, STAR_TWEEN_IN_TIME, Vector3.one * 2.0f, true, UITweener.Method.EaseIn);
		tweenAlpha(gemIndicatorIcons, STAR_TWEEN_IN_TIME, 0.0f, true, UITweener.Method.EaseIn);
		
		// A missed par shows the Missing icon in its slot and plays no fireworks.
		levelCleared3DStars.changeItem(1, stars[1] ? LevelCleared3DStar.Icon.Star : LevelCleared3DStar.Icon.Missing, 0);
		
		levelCleared3DStars.tweenToNormalPosition(1, STAR_TWEEN_IN_TIME);
		
		if (skipState != SkipState.SkipRequest) {
			yield return new WaitForSeconds(STAR_TWEEN_IN_TIME);			
		}
		
		//Second star fire
		if (stars[1]) {
			fireWorks[1].Play();
			threeDeeStarFireWorks[1].Play();
			if (skipState != SkipState.SkipRequest) {
				GameSounds.Instance.starReached(1);
			}
		}
		
		if (skipState != SkipState.SkipRequest) {
			yield return new WaitForSeconds(0.35f);			
		}
		
		//Third star tween in - Black part
		tweenPosition(timeIndicator, STAR_TWEEN_IN_TIME, fireWorks[2].transform.localPosition, true, UITweener.Method.EaseIn);
		tweenScale(timeIndicatorIcons, STAR_TWEEN_IN_TIME, Vector3.one * 2.0f, true, UITweener.Method.EaseIn);
		tweenAlpha(timeIndicatorIcons, STAR_TWEEN_IN_TIME, 0.0f, true, UITweener.Method.EaseIn);
		
		levelCleared3DStars.changeItem(2, stars[2] ? LevelCleared3DStar.Icon.Star : LevelCleared3DStar.Icon.Missing, 0);
		
		levelCleared3DStars.tweenToNormalPosition(2, STAR_TWEEN_IN_TIME);
		
		if (skipState != SkipState.SkipRequest) {
			yield return new WaitForSeconds(STAR_TWEEN_IN_TIME);			
		}
		
		//Third star fire
		if (stars[2]) {
			fireWorks[2].Play();
			threeDeeStarFireWorks[2].Play();
			if (skipState != SkipState.SkipRequest) {
				// The sound index counts stars reached so far: with the gem star earned the time
				// star is the third (2), without it the second (1).
				GameSounds.Instance.starReached((stars[1] ? 2 : 1));
			}
		}
		
		//Delay to start score counting
		if (skipState != SkipState.SkipRequest) {
			yield return new WaitForSeconds(0.1f);			
		}
		
		//Tween in the bird
		rotatingBirdAppearanceController.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, UnityEngine.Random.Range(160.0f, 200.0f), 0.0f));
		tweenPosition(rotatingBirdAppearanceController.gameObject, 0.4f, rotatingBirdVisiblePosition, true, UITweener.Method.BounceIn);
		
		if (skipState != SkipState.SkipRequest) {
			yield return new WaitForSeconds(STAR_TWEEN_IN_TIME);			
		}
		
		//Tween in the text
		tweenAlpha(scoreText.gameObject, 0.0f, 0.0f, true);
		scoreText.gameObject.SetActive(true);
		tweenAlpha(scoreText.gameObject, 0.5f, 1.0f, true);
		
		//Dancing bird!
		birdStateGoalScript = PlayerBirdScript.Instance.GetComponent<BirdStateGoal>();
		birdStateGoalScript.setDancingMode(starCount);
		
		//Wait the dancing bird time before doing the score counting
		if (skipState != SkipState.SkipRequest) {
			yield return new WaitForSeconds(0.9f);			
		}
		
		//New chest is a priority, stars reward after that (but before leaderboards, see [BB-1164])
		if (aNewGoalToCollect != null) {
			// On the treasure path this coroutine ends without calling showButtonsAndTopLists.
			ShowTreasure(aNewGoalToCollect);
		}
		else if (starCount == 3) {
			StartCoroutine(addTriStarBonusScore(baseScore, bonusTimeScore, starCount));
		} else {
			showButtonsAndTopLists(starCount);
		}
	}
	
	/// <summary>
	/// Counts the time bonus into the score. The bonus label drops in from ten times its scale,
	/// then over about 0.95 seconds the score rises from baseScore to baseScore + bonusTimeScore
	/// while the label counts down to zero. Each value is rounded half up with FloorToInt(x + 0.5).
	/// </summary>
	private IEnumerator addTriStarBonusScore(int baseScore, int bonusTimeScore, int starCount) {
		scoreText.setValueOnScreen(baseScore);
		triStarTimeBonusText.text = bonusTimeScore.ToString("N", MasterGUIController.numberFormatInfo);
		triStarTimeBonus.SetActive(true);
		tweenAlpha(triStarTimeBonus, 0, 0, true);
		Vector3 triStarOriginalScale = triStarTimeBonus.transform.localScale;
		triStarTimeBonus.transform.localScale = triStarOriginalScale * 10.0f;
		tweenAlpha(triStarTimeBonus, 0.2f, 1.0f, true, UITweener.Method.EaseIn);
		tweenScale(triStarTimeBonus, 0.2f, triStarOriginalScale, true);
		
		if (skipState != SkipState.SkipRequest) {
			yield return new WaitForSeconds(1.4f);			
		}
		
		float countSeconds = 0.95f;
		
		//Aim for 40 ticks, unless the amount is smaller
		int countTicks = 40; 
		if (bonusTimeScore < countTicks) {
			countTicks = bonusTimeScore;
		}
		
		float secondsPerTick = countSeconds / countTicks; 
		// The fly animation lasts a quarter longer than the count, about 1.19 s.
		rotatingBirdSpinnerScript.playFlyAnimationInstantly(countSeconds * 1.25f);
		
		int tempDiamondScoreLimit = currentLevel.getDiamondScoreLimit();
		
		for (int i = 1; i <= countTicks; i++) {
			float percent = (1.0f * i) / countTicks;
			int currentScoreOnScreen = Mathf.FloorToInt(baseScore + (bonusTimeScore * percent) + 0.5f);
			scoreText.setValueOnScreen(currentScoreOnScreen);
			
			triStarTimeBonusText.text = Mathf.FloorToInt((bonusTimeScore * (1.0f - percent)) + 0.5f).ToString("N", MasterGUIController.numberFormatInfo);
			
			// The first tick at or past the limit switches all slots to diamonds and starts the
			// diamond effects; setting the limit to -1 makes this happen once, and a level limit
			// of 0 or less never triggers it.
			if (tempDiamondScoreLimit > 0 && currentScoreOnScreen >= tempDiamondScoreLimit) {
				fireWorks[3].Play();
				for (int j = 0; j < 3; j++) {
					threeDeeStarFireWorks[j].Stop();
					threeDeeDiamondFireWorks[j].Play();
				}
				levelCleared3DStars.changeAllItems(LevelCleared3DStar.Icon.Diamond, 0.2f);
				tempDiamondScoreLimit = -1;
			}
			
			if (skipState != SkipState.SkipRequest) {
				yield return new WaitForSeconds(secondsPerTick);			
			}
		}

		if (skipState != SkipState.SkipRequest) {
			yield return new WaitForSeconds(0.35f);			
		}
		
		//Tween out the bonus info
		tweenAlpha(triStarTimeBonus, 0.4f, 0.0f, true);
		if (skipState != SkipState.SkipRequest) {
			yield return new WaitForSeconds(0.6f);			
		}
		// Deactivated after the fade, then control passes to the button and list step.
		triStarTimeBonus.SetActive(false);
		
		showButtonsAndTopLists(starCount);
	}
	
	/// <summary>
	/// Hides the results content, 3D stars and bird and hands the goal to the treasure popup;
	/// buttons and score lists are not set up here.
	/// </summary>
	private void ShowTreasure(Goal aGoal) {
		replayTvContent.gameObject.SetActive(false);
		movingMainContentObject.SetActive(false);
		levelCleared3DStars.gameObject.SetActive(false);
		rotatingBirdSpinnerScript.gameObject.SetActive(false);
		treasurePopup.gameObject.SetActive(true);
		treasurePopup.Init(aGoal);
	}
	
	/// <summary>
	/// Final results step: shows the new-record banner, hides Next Level when it is unavailable or
	/// a star gate opened, slides in the side and bottom bars, fills the sorted score list, shows
	/// at most one tip and wires the buttons. It reads the bars' current local positions as their
	/// visible ones, so it must run while they still sit at their layout positions.
	/// </summary>
	private void showButtonsAndTopLists(int starCount) {
		int whatPosition = levelFinishedDataPacket.getNewRecordScorePosition();
		bool starGateUnlocked = levelFinishedDataPacket.isStarGateUnlocked();
		bool nextLevelAvailable = levelFinishedDataPacket.isNextLevelAvailable();
		
		//Highscore banner
		if (whatPosition > 0) {
			personalBestBannerScript.showBanner(0.2f, !starGateUnlocked);
		}
		
		// NEXT LEVEL
		bool nextLevelsAvailable = nextLevelAvailable && !starGateUnlocked;
		if (!nextLevelsAvailable) {
			buttonNextLevel.gameObject.SetActive(false);
		}
		
		// Player score
		TweenColor.Begin(timeText.gameObject, 0.5f, playerScore.stars[2] ? COLOR_M_TIME_PAR : COLOR_M_TIME_NOPAR);
		
		// "BUY POWERUPS"
		buttonShop.gameObject.SetActive(true);
		buttonShop.transform.parent = buttonsTransform;
		
		// "COMING SOON (SHARE)"
		buttonShare.gameObject.SetActive(true);
		
		//---- Tween stuff in after several step of animations
		//Make sure the moving blocks are in their final position so tweening doesn't bring forth a graphical error(?).
		Vector3 movingSideBarEndPosition = movingSideBarObject.transform.localPosition;
		movingSideBarObject.transform.localPosition = new Vector3(620.0f, 0.0f, 0.0f);
		
		//Main bottom left score/treasure info
		bottomLeftBarVisiblePosition = movingBottomLeftBarObject.transform.localPosition;
		// Both bottom bars start 425 units below their layout positions.
		bottomLeftBarInvisiblePosition = bottomLeftBarVisiblePosition + (Vector3.down * 425.0f);
		movingBottomLeftBarObject.transform.localPosition = bottomLeftBarInvisiblePosition;
		
		//RecordScore
		bottomRightBarVisiblePosition = movingBottomRightBarObject.transform.localPosition;
		bottomRightBarInvisiblePosition = bottomRightBarVisiblePosition - (Vector3.up * 425.0f);
		movingBottomRightBarObject.transform.localPosition = bottomRightBarInvisiblePosition;
		
		replayTvVisiblePosition = replayTvContent.localPosition;
		// Only computed here; ShowDetailsFor uses it to hide the replay panel for other players'
		// scores.
		replayTvInvisiblePosition = replayTvVisiblePosition + (Vector3.up * 500.0f);
		
		//Turn on the bottom sidebar graphics game objects
		scoreListObject.SetActive(true);
		movingBottomLeftBarObject.SetActive(true);
		movingBottomRightBarObject.SetActive(true);
		
		//Score board
		recordScoreList.Add(playerScore);
		recordScoreList.Sort(PlayerLevelData.CompareScores);
		scoreSidebar.setScoreList(currentLevel, recordScoreList, playerScore);
		
		//Tweens!
		tweenPosition(movingMainContentObject, STAR_TWEEN_IN_TIME, movingMainContentObjectEndPosition, true, UITweener.Method.EaseOut);
		tweenPosition(movingSideBarObject, STAR_TWEEN_IN_TIME, movingSideBarEndPosition, true, UITweener.Method.EaseOut);
		tweenPosition(movingBottomRightBarObject, 0.25f, bottomRightBarVisiblePosition, true, UITweener.Method.EaseOut);
		tweenPosition(movingBottomLeftBarObject, 0.25f, bottomLeftBarVisiblePosition, true, UITweener.Method.EaseOut);
		tweenPosition(movingBottomRightBarObject, 0.25f, bottomRightBarVisiblePosition, true, UITweener.Method.EaseOut);
		//---- End of tweens stuff
		scoreBreakDownScript.showIcon(0.25f);

		// The treasure marker on the level selection button follows whether the stage still has
		// something collectable.
		bool showTreasureNotification = currentLevel.Stage.CanCollectSomething;
		buttonLevelSelection.transform.Find("Treasure Notification").gameObject.SetActive(showTreasureNotification);
		if (showTreasureNotification) {
			MasterAudio.PlaySound(Sounds.TreasureSounds.ChestIcon);
		}
		
		// At most one tip per screen, in priority order: the treasure tip once, before any
		// treasure is ever collected; the next-level tip once after a three-star clear; the
		// level-selection tip once when there is no next level; otherwise the restart tip under
		// three stars, up to the configured count.
		if (!TreasureManager.Instance.HasEverCollectedTreasure &&
			showTreasureNotification &&
			PlayerPrefs.GetInt(PLAYERPREFS_PREFIX + "TipTreasureCollectDisplayed", 0) == 0) {
			
			tipNewTreasure.SetActive(true);
			// The zero-duration call snaps the tip's descendants to transparent before the
			// three-second fade in.
			tweenAlphaRecursive(tipNewTreasure.transform, 0, 0.0f, false, UITweener.Method.Linear);
			tweenAlphaRecursive(tipNewTreasure.transform, 3.0f, 1.0f, false, UITweener.Method.EaseOut);
			
			PlayerPrefs.SetInt(PLAYERPREFS_PREFIX + "TipTreasureCollectDisplayed", (int)1);
			PlayerPrefs.Save();
		} else if (nextLevelsAvailable && starCount == 3 &&
			PlayerPrefs.GetInt(PLAYERPREFS_PREFIX + "TipNextLevelDisplayed", 0) == 0) {
			
			tipNextLevel.SetActive(true);
			tweenAlphaRecursive(tipNextLevel.transform, 0, 0.0f, false, UITweener.Method.Linear);
			tweenAlphaRecursive(tipNextLevel.transform, 3.0f, 1.0f, false, UITweener.Method.EaseOut);
			
			PlayerPrefs.SetInt(PLAYERPREFS_PREFIX + "TipNextLevelDisplayed", (int)1);
			PlayerPrefs.Save();
		} else if (!nextLevelsAvailable &&
			PlayerPrefs.GetInt(PLAYERPREFS_PREFIX + "TipLevelSelectionDisplayed", 0) == 0) {
			
			tipLevelSelection.SetActive(true);
			tweenAlphaRecursive(tipLevelSelection.transform, 0, 0.0f, false, UITweener.Method.Linear);
			tweenAlphaRecursive(tipLevelSelection.transform, 3.0f, 1.0f, false, UITweener.Method.EaseOut);
			
			PlayerPrefs.SetInt(PLAYERPREFS_PREFIX + "TipLevelSelectionDisplayed", (int)1);
			PlayerPrefs.Save();
		} else if (starCount < 3) {
			int restartTipDisplayedCount = PlayerPrefs.GetInt(PLAYERPREFS_PREFIX + "TipRestartDisplayed", 0);
			int restartTipMaxCount = BBConfig.GetInt(BBConfig.MAX_SHOW_ENDSCREEN_RESTART_TIP);
			LORNEREX.Debug.LogDebug("restartTipDisplayedCount = " + restartTipDisplayedCount + ", restartTipMaxCount = " + restartTipMaxCount);
			// A configured maximum of 0 or less disables the restart tip.
			if (restartTipMaxCount > 0 && restartTipDisplayedCount < restartTipMaxCount) {

				tipRestart.SetActive(true);
				tweenAlphaRecursive(tipRestart.transform, 0, 0.0f, false, UITweener.Method.Linear);
				tweenAlphaRecursive(tipRestart.transform, 3.0f, 1.0f, false, UITweener.Method.EaseOut);
				
				PlayerPrefs.SetInt(PLAYERPREFS_PREFIX + "TipRestartDisplayed", restartTipDisplayedCount + 1);
				PlayerPrefs.Save();
			}
		}
		
		// The true argument registers each leaving handler as one-shot, so it is removed after its
		// first run; the shop handler passes false and stays attached.
		EventDelegate.Add(buttonRestart.onClick, delegate() {
			BBMisc.SetTimeScale(1.0f);
			aboutToLeaveScreen();
			MasterGUIController.Instance.RestartLevel(MasterGUIController.RestartSource.LevelCleared);
		}, true);
		
		EventDelegate.Add(buttonLevelSelection.onClick, delegate() {
			aboutToLeaveScreen();
			goToLevelMap();
		}, true);
		
		if (nextLevelsAvailable) {
			EventDelegate.Add(buttonNextLevel.onClick, delegate() {
				BBMisc.SetTimeScale(1.0f);
				aboutToLeaveScreen();
				// The next level is the one at the current index plus one.
				string nextLevelSceneName = LevelData.Instance.GetLevelByIndex(currentLevel.Index + 1).SceneName;
				Analytics.SendEventAll(new AnalyticsObject(
					"Next level load",
					"level", nextLevelSceneName
					)
				);
				LevelData.Instance.setLevelLoadedFrom(LevelData.LevelLoadedFrom.PreviousLevel);
				MasterGUIController.Instance.LoadLevelCompletedImage(nextLevelSceneName);
			}, true);
		}
		
		EventDelegate.Add(buttonShop.onClick, delegate() {
			BBMisc.SetTimeScale(1.0f);
			MasterGUIController.Instance.ShowShop(ShopTabController.Tab.Fuel);
		}, false);

		allFinished();
	}
	
	/// <summary>
	/// Slides both bottom bars to the hidden positions recorded in showButtonsAndTopLists while the
	/// breakdown popup opens; closeScoreBreakDown reverses this with the same 0.35 s timing.
	/// </summary>
	public void openScoreBreakDown() {
		tweenOutAnyPossibleTips();
		tweenPosition(movingBottomLeftBarObject, 0.35f, bottomLeftBarInvisiblePosition, false, UITweener.Method.EaseIn);
		tweenPosition(movingBottomRightBarObject, 0.35f, bottomRightBarInvisiblePosition, false, UITweener.Method.EaseIn);
		scoreBreakDownScript.showPopup(0.35f);
	}
	
	public void closeScoreBreakDown() {
		scoreBreakDownScript.hidePopup(0.35f);
		tweenPosition(movingBottomLeftBarObject, 0.35f, bottomLeftBarVisiblePosition, false, UITweener.Method.EaseOut);
		tweenPosition(movingBottomRightBarObject, 0.35f, bottomRightBarVisiblePosition, false, UITweener.Method.EaseOut);
	}
	
	/// <summary>
	/// Stops the screen recording two seconds after the results are fully shown.
	/// </summary>
	private IEnumerator StopEveryplayRecordingCoroutine() {
		yield return new WaitForSeconds(2.0f);
		EveryplayRecording.StopRecording();
	}
	
	/// <summary>
	/// Hides the bird, clears the 3D star slots and blanks the replay panel; the restart, level
	/// selection and next level handlers call it before leaving.
	/// </summary>
	private void aboutToLeaveScreen() {
		tweenPosition(rotatingBirdAppearanceController.gameObject, 0.4f, rotatingBirdHiddenPosition, false, UITweener.Method.EaseIn);
		levelCleared3DStars.changeAllItems(LevelCleared3DStar.Icon.None, STAR_TWEEN_IN_TIME);
		replayTVController.GoBlank();
	}
	
	/// <summary>
	/// Marks the end of the results sequence for the connection logic: a failure already recorded
	/// (state 1) shows the popup now; otherwise the state becomes 0, so a later failure shows it at
	/// once.
	/// </summary>
	private void allFinished() {
		if (noInternetNotificationState == 1) {
			showNoInternetNotification();
		} else {
			noInternetNotificationState = 0;
		}
		StartCoroutine(StopEveryplayRecordingCoroutine());
	}
	
	/// <summary>
	/// Hands the body to physics and throws it with a random sideways speed from -2 to 2, an upward
	/// speed from 1 to 4, and a spin of 3 to 10 radians per second in a random direction.
	/// </summary>
	private void dropObject(Transform targetTransform) {
		targetTransform.rigidbody.isKinematic = false;
		targetTransform.rigidbody.useGravity = true;
		targetTransform.rigidbody.velocity = new Vector3((UnityEngine.Random.value * 4.0f) - 2.0f, 1.0f + (UnityEngine.Random.value * 3.0f), 0);
		targetTransform.rigidbody.angularVelocity = new Vector3(0.0f, 0.0f, (3.0f + (UnityEngine.Random.value * 7.0f)) * (UnityEngine.Random.value < 0.5 ? -1 : 1));
	}
	
	/* Go to level map -function */
	private void goToLevelMap() {
		// Stores the current level's index for the level map before opening it from the end
		// screen.
		LevelData.Instance.LevelSelectionLoadedFromIndex = currentLevel.Index;
		MasterGUIController.Instance.ShowLevelSelectionGUI(MasterGUIController.ComingToLevelMapFrom.EndScreen);
	}
	
	/* Function that is called on score board list item clicks */
	public void ShowDetailsFor(PlayerScoreListItem listItemObject) {

		//[BB-1146] Sometimes user can click the item that is already displayed. Do nothing in that case.
		RecordScore newRecordScore = listItemObject.getRecordScore();
		// Each readout below is cross-faded only when its value or colour differs from
		// scoreCurrentlyDisplayedOnScreen, which is updated last.
		if (newRecordScore == scoreCurrentlyDisplayedOnScreen) {
			return;
		}

		scoreSidebar.setSelectedPlayerPointer(listItemObject);
		
		//Check whether the selected score is the user's own score
		if (newRecordScore.userInfo.Equals(PlayerData.OwnUser)) {
			// This run's score shows the record banner if it set a record; an older own score
			// shows the other banner style when this run set none; any other case hides it.
			if (newRecordScore == playerScore && levelFinishedDataPacket.getNewRecordScorePosition() > 0) {
				personalBestBannerScript.showBanner(0.5f, true);
			} else if (newRecordScore != playerScore && levelFinishedDataPacket.getNewRecordScorePosition() <= 0) {
				personalBestBannerScript.showBanner(0.5f, false);
			} else {
				personalBestBannerScript.hideBanner(0.5f);
			}
		} else {
			personalBestBannerScript.hideBanner(0.5f);
		}

		int tempDiamondScoreLimit = currentLevel.getDiamondScoreLimit();
		bool diamondDrawnToPlayerScreen = tempDiamondScoreLimit > 0 && !(scoreCurrentlyDisplayedOnScreen.score < tempDiamondScoreLimit);
		// A positive limit reached by the tapped score makes all three slots diamonds, regardless
		// of that score's stars.
		bool diamondIsForThisScore = tempDiamondScoreLimit > 0 && !(newRecordScore.score < tempDiamondScoreLimit);
		
		// Score will always be earned, change icon to star or star + diamond
		levelCleared3DStars.changeItem(0, diamondIsForThisScore ? LevelCleared3DStar.Icon.Diamond: LevelCleared3DStar.Icon.Star, 0.5f);
		
		// The second and third item might be either missing or star or diamond
		levelCleared3DStars.changeItem(1, diamondIsForThisScore ? LevelCleared3DStar.Icon.Diamond : (newRecordScore.stars[1] ? LevelCleared3DStar.Icon.Star : LevelCleared3DStar.Icon.Missing), 0.5f);
		levelCleared3DStars.changeItem(2, diamondIsForThisScore ? LevelCleared3DStar.Icon.Diamond : (newRecordScore.stars[2] ? LevelCleared3DStar.Icon.Star : LevelCleared3DStar.Icon.Missing), 0.5f);
		
		//Update score printer
		bool previousScoreIsUsers = (scoreCurrentlyDisplayedOnScreen.userInfo.ObjectId == playerScore.userInfo.ObjectId);
		bool newScoreIsUsers = (newRecordScore.userInfo.ObjectId == playerScore.userInfo.ObjectId);
		
		if (scoreCurrentlyDisplayedOnScreen.score != newRecordScore.score || previousScoreIsUsers != newScoreIsUsers) {
			fadeOutCopy(scoreText);
			scoreText.setValueOnScreen(newRecordScore.score);
			scoreText.setZeroSpriteName(newScoreIsUsers ? bitmap0spriteNamePlayer : bitmap0spriteNameFriend);
			fadeIn(scoreText.gameObject, 1.0f);
		}
		
		if (scoreCurrentlyDisplayedOnScreen.gems != newRecordScore.gems || scoreCurrentlyDisplayedOnScreen.stars[1] != newRecordScore.stars[1]) {
			fadeOutCopy(gemsText);
			gemsText.text = newRecordScore.gems.ToString() + "/" + levelParGems;
			gemsText.color = newRecordScore.stars[1] ? COLOR_M_GEMS_PAR : COLOR_M_GEMS_NOPAR;
			// A missed par fades in only to half opacity.
			fadeIn(gemsText.gameObject, (newRecordScore.stars[1] ? 1.0f : 0.5f));
		}
		
		if (scoreCurrentlyDisplayedOnScreen.finalTime != newRecordScore.finalTime || scoreCurrentlyDisplayedOnScreen.stars[2] != newRecordScore.stars[2]) {
			fadeOutCopy(timeText);
			//NOTE: BBMisc.getTimeStringUnderOrOverPar takes time as difference from the par time in milliseconds.
			int newScoreFinalTimeInMilliSeconds = Mathf.FloorToInt(newRecordScore.finalTime * 1000.0f);
			int parTimeDifferenceInMilliSeconds = Mathf.FloorToInt(levelParTime * 1000.0f) - newScoreFinalTimeInMilliSeconds;
			timeText.text = BBMisc.getTimeStringUnderOrOverPar(parTimeDifferenceInMilliSeconds, true);
			timeText.color = newRecordScore.stars[2] ? COLOR_M_TIME_PAR : COLOR_M_TIME_NOPAR;
			fadeIn(timeText.gameObject, (newRecordScore.stars[2] ? 1.0f : 0.5f));
		}
		
		//BirdStateGoal handles starting bird dancing if its the user's personal score
		birdStateGoalScript.setDancingMode(newRecordScore == playerScore ? newRecordScore.getStarCount() : 0);
		
		//Swap bird gear if the displayed user changes
		if (!newRecordScore.userInfo.Equals(scoreCurrentlyDisplayedOnScreen.userInfo)) {
			// Cached user info is preferred for the gear, falling back to the score's own
			// userInfo.
			UserInfo cachedScoreUser = newRecordScore.UserInfoFromCache;
			StartCoroutine(swapRotatingBird(cachedScoreUser != null ? cachedScoreUser : newRecordScore.userInfo));
		}
		
		//Switch between firework effects
		for (int i = 0; i < 3; i++) {
			if (newRecordScore == playerScore && playerScore.stars[i]) {
				if (diamondIsForThisScore) {
					threeDeeDiamondFireWorks[i].Play();
					threeDeeStarFireWorks[i].Stop();
				} else {
					threeDeeStarFireWorks[i].Play();
					threeDeeDiamondFireWorks[i].Stop();
				}
			} else {
				threeDeeStarFireWorks[i].Stop();
				threeDeeDiamondFireWorks[i].Stop();
			}
		}
		
		// Score breakdown, right bar, replay panel and camera button are offered only for this
		// run's score.
		if (newRecordScore == playerScore) {
			scoreBreakDownScript.showIcon(0.5f);
			tweenPosition(movingBottomRightBarObject, 0.5f, bottomRightBarVisiblePosition, false, UITweener.Method.EaseOut);
			cameraButtonCollider.enabled = true;
			tweenPosition(replayTvContent.gameObject, 0.5f, replayTvVisiblePosition, false, UITweener.Method.EaseOut);
		} else {
			closeScoreBreakDown();
			scoreBreakDownScript.hideIcon(0.5f);
			tweenPosition(movingBottomRightBarObject, 0.5f, bottomRightBarInvisiblePosition, false, UITweener.Method.EaseIn);
			cameraButtonCollider.enabled = false;
			tweenPosition(replayTvContent.gameObject, 0.5f, replayTvInvisiblePosition, false, UITweener.Method.EaseIn);
		}
		
		tweenOutAnyPossibleTips();
		
		// Updated last so every comparison above is made against the previous entry.
		scoreCurrentlyDisplayedOnScreen = newRecordScore;
	}
	
	/// <summary>
	/// Raises the bird out of view for 0.25 s, changes hat and wheels while it is hidden, then
	/// lowers it back.
	/// </summary>
	private IEnumerator swapRotatingBird(UserInfo userToDisplay) {
		tweenPosition(rotatingBirdAppearanceController.gameObject, 0.25f, rotatingBirdHiddenPosition, false, UITweener.Method.EaseIn);
		yield return new WaitForSeconds(0.25f);
		rotatingBirdAppearanceController.ChangePart(BirdGearPart.Hat, userToDisplay.CurrentHat);
		rotatingBirdAppearanceController.ChangePart(BirdGearPart.Wheels, userToDisplay.CurrentFender);
		tweenPosition(rotatingBirdAppearanceController.gameObject, 0.25f, rotatingBirdVisiblePosition, false, UITweener.Method.EaseOut);
	}
	
	/// <summary>
	/// Cross-fade helper. A clone with the same parent and local transform keeps the old content
	/// and fades out over 0.5 s before it is destroyed, while the caller updates the original and
	/// fades it in. The BitmapNumberDisplay is removed from the clone, so only the original keeps
	/// that component.
	/// </summary>
	private void fadeOutCopy(MonoBehaviour monoBehaviour) {
		GameObject fadeOutObject = (GameObject)UnityEngine.Object.Instantiate(monoBehaviour.gameObject);
		if (monoBehaviour is BitmapNumberDisplay) {
			UnityEngine.Object.Destroy(fadeOutObject.GetComponent<BitmapNumberDisplay>());
		}
		fadeOutObject.name = monoBehaviour.gameObject.name + " (fade out)";
		fadeOutObject.transform.parent = monoBehaviour.transform.parent;
		fadeOutObject.transform.localPosition = monoBehaviour.transform.localPosition;
		fadeOutObject.transform.localRotation = monoBehaviour.transform.localRotation;
		fadeOutObject.transform.localScale = monoBehaviour.transform.localScale;
		tweenAlpha(fadeOutObject, 0.5f, 0.0f, false, UITweener.Method.EaseOut);
		UnityEngine.Object.Destroy(fadeOutObject, 0.5f);
	}
	
	/// <summary>
	/// Snaps to transparent first so the fade always starts from 0, then eases to targetAlpha over
	/// 0.5 s.
	/// </summary>
	private void fadeIn(GameObject gameObject, float targetAlpha) {
		tweenAlpha(gameObject, 0.0f, 0.0f, false);
		tweenAlpha(gameObject, 0.5f, targetAlpha, false, UITweener.Method.EaseIn);
	}
	
	private void tweenOutAnyPossibleTips() {
		tweenOutPossibleTip(tipNewTreasure);
		tweenOutPossibleTip(tipNextLevel);
		tweenOutPossibleTip(tipRestart);
		tweenOutPossibleTip(tipLevelSelection);
	}
	
	/// <summary>
	/// Only activated tips are faded; they stay active at zero alpha.
	/// </summary>
	private void tweenOutPossibleTip(GameObject tip) {
		if (tip.activeSelf) {
			tweenAlpha(tip, 0.25f, 0.0f, false, UITweener.Method.EaseOut);
		}
	}
	
	/// <summary>
	/// When allowSkip is set and a skip has been requested, the tween runs with zero duration and
	/// null is returned, so callers must check the result before using it.
	/// </summary>
	public TweenPosition tweenPosition(GameObject gameObject, float duration, Vector3 position, bool allowSkip, UITweener.Method method = UITweener.Method.Linear) {
		bool skip = allowSkip && skipState == SkipState.SkipRequest;
		TweenPosition tweenPosition = TweenPosition.Begin(gameObject, skip ? 0.0f : duration, position);
		if (!skip) {
			tweenPosition.method = method;
		}
		return skip ? null : tweenPosition;
	}
	
	private TweenScale tweenScale(GameObject gameObject, float duration, Vector3 scale, bool allowSkip, UITweener.Method method = UITweener.Method.Linear) {
		bool skip = allowSkip && skipState == SkipState.SkipRequest;
		TweenScale tweenScale = TweenScale.Begin(gameObject, skip ? 0.0f : duration, scale);
		if (!skip) {
			tweenScale.method = method;
		}
		return skip ? null : tweenScale;
	}

	/// <summary>
	/// Unlike the position and scale helpers, this sets the easing method and a zero delay even on
	/// a skipped tween.
	/// </summary>
	public TweenAlpha tweenAlpha(GameObject gameObject, float duration, float alpha, bool allowSkip, UITweener.Method method = UITweener.Method.Linear) {
		bool skip = allowSkip && skipState == SkipState.SkipRequest;
		TweenAlpha tweenAlpha = TweenAlpha.Begin(gameObject, skip ? 0.0f : duration, alpha);
		tweenAlpha.method = method;
		tweenAlpha.delay = 0.0f;
		return skip ? null : tweenAlpha;
	}
	
	/// <summary>
	/// Fades every descendant of transform but not transform itself, since depth 0 is never
	/// tweened. Deeper levels get a shorter tween, duration / sqrt(depth), delayed so it ends with
	/// the rest: e.g. duration 3 at depth 4 gives a 1.5 s tween after a 1.5 s delay, while depth 1
	/// takes the full 3 s. A duration of 0 snaps every level at once.
	/// </summary>
	private void tweenAlphaRecursive(Transform transform, float duration, float alpha, bool allowSkip, UITweener.Method method = UITweener.Method.Linear, int loop = 0) {
		if (loop > 0) {
			if (duration <= 0.0f || loop == 1) {
				tweenAlpha(transform.gameObject, duration, alpha, allowSkip, method);
			} else {
				//amplify initial tween to start all tweens at roughly the same time
				float amplifiedDuration = duration / Mathf.Sqrt(loop);
				TweenAlpha firstTween = tweenAlpha(transform.gameObject, amplifiedDuration, alpha, allowSkip, method);
				// Null when the tween was skipped.
				if (firstTween != null) {
					firstTween.delay = duration - amplifiedDuration;
				}
			}
			
		}
		loop += 1;
		foreach (Transform subTransform in transform) {
			tweenAlphaRecursive(subTransform, duration, alpha, allowSkip, method, loop);
		}
	}
	
	/// <summary>
	/// After a successful submit, saves the player data and refreshes the level's scores.
	/// </summary>
	private void ScoreSubmitted(RecordScore aScore) {
		PlayerData.Instance.Save();
		UnityLayer.GetLevelScores();
	}
	
	private void ScoreSubmitFailed(int aErrorCode, string aErrorMessage, Exception e) {
		LORNEREX.Debug.Log("Score submit failed: " + aErrorMessage + ", code: " + aErrorCode);
		
		if(noInternetNotificationState == 0) { //Player has finished level with internet connection, now connection is missing.
			showNoInternetNotification();
		} else {
			noInternetNotificationState = 1; //Level is not finished yet. We don't want to bother the player until they really need to know there is no connection (after level is finished)
		}
		// Saved and refreshed whether or not the popup was shown.
		PlayerData.Instance.Save();
		UnityLayer.GetLevelScores();
	}

	/// <summary>
	/// State 2 records that the popup has been shown.
	/// </summary>
	private void showNoInternetNotification() {
		SpeechPopupController.Instance.ShowPopup(noInternetNotification);
		noInternetNotificationState = 2;
	}
}
