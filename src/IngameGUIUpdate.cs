/*
 * Drives the in-level HUD: control buttons, tips, the booster rack, score and par indicators, the
 * pause-resume countdown, and the level-end and death sequences. Awake subscribes to static
 * EnvironmentManager events. OnLevelStart resets per-level state and caches the bird references,
 * so it must run before Update can do more than tick the booster-rack timers and the nitro state.
 * bobopultLaunchBegin and OnPlayerMovedFirstTimeInLevel then move the level from launch setup into
 * play. Each frame, Update polls touches against the button colliders, forwards press and release
 * edges to the bird's InputButtons, and refreshes the token, timer and score displays; two static
 * counters survive scene reloads and pace how often booster tips appear.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;



public class IngameGUIUpdate : MonoBehaviour {
	
	/// <summary>
	/// Below this many seconds left, the par timer stops using BBMisc.convertTimeToSeconds and
	/// shows a seconds-and-tenths string built in Update.
	/// </summary>
	private const int SHOW_TENTHS_WHEN_UNDER_SECONDS = 5;
	/// <summary>
	/// The rack and its tips are used only once the player's furthest played level has an Index of
	/// at least 2; below that, OnLevelStart disables the rack.
	/// </summary>
	private const int SHOW_BOOSTER_RACK_AFTER_FURTHEST_LEVEL_PLAYED = 2 ;
	
	private const float AUTO_RESTART_DELAY = 1.4f;
	private const float START_TRANSITION_TIME = 0.8f;
	private const float MENU_FADE_TIME = 0.5f;
	private const float BOOSTER_RACK_SLIDE_IN_DELAY_SECONDS = 0.1f;

	public GameObject upperLeftControls;
	public GameObject upperRightControls;

	public GameObject boosterRack;
	public Animation boosterRackHideAnimation;
	public BoosterGridScript boosterGridScript;
	/// <summary>
	/// Both timers use -1 for idle. Any value of zero or more counts down by Time.deltaTime in
	/// Update and fires once at or below zero: the show timer plays the rack's hide animation
	/// backwards so it slides in, and the disable timer deactivates the rack.
	/// </summary>
	float timerToShowBoosterRack = 0;
	float timerToDisableBoosterRack = 0;
	
	public GameObject ingameMeters;
	public GameObject leftControlsTip;
	public GameObject rightControlsTip;
	public GameObject flyTip;
	public GameObject starsTip;
	public GameObject boostersTip;
	public GameObject bobopultTip;
	public GameObject tryBoostersTip;
	public GameObject needFuelTip;
	public GameObject mostPopularBoosterTip;
	
	public GameObject howToPlayButton;
	public DialogParameters howToPlayDialog;
	
	public GameObject skipTutorialButton;

	public LevelInfoDisplayController levelInfoDisplayController;

	public TutorialDisplayController tutorialDisplayController;

	public GameObject pauseContinuePanel;
	public GameObject pauseContinue2;
	public GameObject pauseContinue1;
	public GameObject pauseContinueGo;
	public UITexture pauseMenuBackground;
	
	public GameObject[] objectsToHideForTutorial;

	// Bottom left
	public UIButtonTextureSwap rightButton;
	public UIButtonTextureSwap leftButton;

	// Bottom right
	public UIButtonTextureSwap flyButton;
	public UIButtonTextureSwap nitroButton;

	// Colliders for the control buttons
	public Collider rightButtonCollider;
	public Collider leftButtonCollider;
	public Collider flyButtonCollider;
	public Collider nitroButtonCollider;
	
	/// <summary>
	/// Holds the right button's BoxCollider geometry from the scene, so bobopultLaunchBegin can
	/// restore it after OnLevelStart enlarges the collider.
	/// </summary>
	Vector3 rightButtonColliderOriginalCenter;
	Vector3 rightButtonColliderOriginalSize;
	
	public GameObject allIndicators;
	public GameObject goalIndicator;
	public GameObject goalIndicatorGray;
	public GameObject goalIndicatorGold;
	public GameObject gemIndicator;
	public GameObject gemIndicatorGray;
	public GameObject gemIndicatorGold;
	public GameObject timeIndicator;
	public GameObject timeIndicatorGray;
	public GameObject timeIndicatorGold;
	public UILabel tokensLabel;
	public UILabel timerLabel;
	
	/// <summary>
	/// Last pressed state forwarded for each control; Update calls InputButtons only when a fresh
	/// touch result differs from these.
	/// </summary>
	bool _rightButtonDown;
	bool _leftButtonDown;
	bool _flyButtonDown;
	bool _nitroButtonDown;

	int _parTokens;
	/// <summary>
	/// Set once per level when the gem or time par is crossed, so the sound, voice-over and
	/// indicator change fire only once.
	/// </summary>
	bool isOverGemPar;
	bool isOverTimePar;
	
	[HideInInspector]
	public bool dontFadeInMenu;
	
	/// <summary>
	/// Static, so it carries across level reloads. It counts launches made with no active booster,
	/// and the try-boosters or need-fuel tip appears when it reaches the configured interval.
	/// </summary>
	static int runsWithoutBoosters;

	// Gold color
	readonly Color32 GOLD_COLOR = new Color32(255,255,100,255);
	
	public IngameScoreUpdate ingameScoreUpdateScript;
	public UILabel litkuPriceInButton;
	public Animation topLeftHideAnimation;
	public Animation topRightHideAnimation;

	/// <summary>
	/// Either flag makes RequestFullPauseFromInsideLevel do nothing; tentReached also freezes the
	/// par countdown in Update.
	/// </summary>
	bool tentReached;
	bool playerDied;
	
	PlayerBirdScript playerBirdScript ;
	InputButtons inputButtons ;
	BirdAnimationController birdAnimationController ;

	public bool timeIndicatorGoldInStart;

	/// <summary>
	/// DisabledStartUp holds until the player first moves. Update re-checks the fuel price every
	/// frame only in Enabled and DisabledNoEnerQ; DisabledNotAvailable is left alone until
	/// OnPlayerNitro changes it.
	/// </summary>
	enum NitroButtonState { DisabledStartUp, Enabled, DisabledNoEnerQ, DisabledNotAvailable};
	NitroButtonState nitroButtonState;

	/// <summary>
	/// Starts at -1, so the first Update always writes the token label, even when zero gems are
	/// collected.
	/// </summary>
	int lastDrawnTokenAmount;

	/// <summary>
	/// Cached in Awake; Update subtracts TentScript's elapsed time from it to get the remaining par
	/// time.
	/// </summary>
	int currentLevelParSeconds;
	int nitroLitkuPrice;
	private Action _countdownFinishedAction;

	
	void Awake ()
	{		
		instance = this;
		lastDrawnTokenAmount = -1;
		// With no current level, the par falls back to 1 second instead of reading from a null
		// level.
		currentLevelParSeconds = LevelData.Instance.CurrentLevel != null ? LevelData.Instance.CurrentLevel.ParSeconds : 1;
		nitroLitkuPrice = ProductManager.Instance.GetProduct ("booster_nitro").litkuPrice;
		// Each subscription here is removed in OnDestroy; otherwise the static events would keep
		// calling handlers on a destroyed object.
		EnvironmentManager.PlayerMovedFirstTimeInLevelEvent += OnPlayerMovedFirstTimeInLevel;
		EnvironmentManager.PlayerNitroEvent += OnPlayerNitro;
		EnvironmentManager.PlayerDiedEvent += OnPlayerDiedEvent;
		EnvironmentManager.PlayerReachedTentEvent += PlayerReachedTent;
		litkuPriceInButton.text = "" + nitroLitkuPrice ;

		nitroButtonState = NitroButtonState.DisabledStartUp;
		
		// All tips start inactive; enableTips later activates and fades in only those chosen for
		// this level.
		leftControlsTip.SetActive ( false ) ;
		rightControlsTip.SetActive ( false ) ;
		flyTip.SetActive ( false ) ;
		starsTip.SetActive ( false ) ;
		boostersTip.SetActive ( false ) ;
		bobopultTip.SetActive ( false ) ;
		tryBoostersTip.SetActive ( false ) ;
		needFuelTip.SetActive ( false ) ;
		mostPopularBoosterTip.SetActive ( false ) ;
		
		howToPlayButton.SetActive ( false ) ;

		// The rack starts active, and a disable timer of -1 is idle, so nothing hides the rack
		// until OnLevelStart or bobopultLaunchBegin decides.
		boosterRack.SetActive ( true ) ;
		timerToDisableBoosterRack = -1;
	}

	
	void Start ()
	{			
		started = true;
	}

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so callers may see null between scenes.
	/// </summary>
	static IngameGUIUpdate instance;
	
	public static IngameGUIUpdate Instance {
		get {
			return instance ;
		}
	}

	bool started;
	
	
	public bool isStarted ()
	{
		return started;
	}
	
	
	
	/// <summary>
	/// Resets all per-level HUD state and chooses which tips to show. It stores the right collider
	/// geometry and the bird references that Update and bobopultLaunchBegin rely on, so it must run
	/// before either of them does real work.
	/// </summary>
	public void OnLevelStart ()
	{
		LORNEREX.Debug.LogInfo ("IngameGUIUpdate.OnLevelStart()", LORNEREX.Debug.cat.bb_log, gameObject) ;

		goalIndicatorGold.SetActive ( false ) ;			
		gemIndicatorGold.SetActive ( false ) ;
		timeIndicatorGold.SetActive ( timeIndicatorGoldInStart ) ;


		pauseContinuePanel.SetActive( false );

		// The right button's collider is widened to the button's full pixel size and centred, so
		// the first push is easy to hit during launch. The cast requires the collider to be a
		// BoxCollider.
		BoxCollider boxCollider = (BoxCollider)rightButtonCollider;
		rightButtonColliderOriginalCenter = boxCollider.center;
		rightButtonColliderOriginalSize = boxCollider.size;

		Vector2 rightBttonSize = rightButton.getButtonPixelSize();
		boxCollider.center = Vector3.zero;
		boxCollider.size = new Vector3(rightBttonSize.x, rightBttonSize.y, 1f);

		// The tutorial keeps its own state; every other entry goes to the launch state.
		if ( BBStateMachine.CurrentState != "tutorial" ) {
			BBStateMachine.ChangeState ( "level_bobopult" ) ;
		}

		ShowControlButtonsImmediately ();
		
		if(PlayerData.OwnUser.furthestLevelPlayed.Index >= SHOW_BOOSTER_RACK_AFTER_FURTHEST_LEVEL_PLAYED)
		{
			// The booster rack is in use: start it hidden and slide it in after a short delay
			BBMisc.SetAnimationToLastFrame (boosterRackHideAnimation, null);
			timerToShowBoosterRack = BOOSTER_RACK_SLIDE_IN_DELAY_SECONDS;
		}
		else
		{
			// A disable timer of 0 would also deactivate the rack on the next Update; here it is
			// already deactivated at once.
			boosterRack.SetActive(false);
			timerToShowBoosterRack = -1;
			timerToDisableBoosterRack = 0;
		}

		// Show tips
		int levelIndex = LevelData.Instance.CurrentLevel.Index;
		// Counts level starts since the last most-popular-booster tip; it is reset only when that
		// tip is actually shown.
		lastPopularBoosterAdv++;
		if ( 1 == levelIndex ) {
			// First level
			if(PlayerData.OwnUser.furthestLevelPlayed.Index < SHOW_BOOSTER_RACK_AFTER_FURTHEST_LEVEL_PLAYED) {
				// => Show controls tips only
				enableTips ( leftControlsTip ) ;
				enableTips ( rightControlsTip ) ;
			}
		}
		else if ( 2 == levelIndex ) {
		}
		else if ( 3 == levelIndex ) {
			// On the 3rd level, show the boosters tips
			enableTips ( boostersTip ) ;
		}
		else if ( 4 == levelIndex ) {
		}
		else {

			// Go through the boosters, find most popular booster user didn't buy and show that booster is on the list
			
			int mostPopularBoosterAdvInterval = BBConfig.GetInt(BBConfig.EVERY_NTH_MOST_POPULAR_BOOSTER_TIP);
			// The tip needs a positive interval and enough level starts; for example, an interval
			// of 3 makes the third start after the last tip qualify. A NaN result from the rack
			// lookup leaves the counter growing, so the next level tries again.
			if (mostPopularBoosterAdvInterval > 0 && lastPopularBoosterAdv >= mostPopularBoosterAdvInterval)
			{
				float yCoordOfMostPopularBooster = getMostPopularBoosterYonRack(); 
				if (!float.IsNaN(yCoordOfMostPopularBooster))
				{
					mostPopularBoosterTip.transform.localPosition = new Vector3(mostPopularBoosterTip.transform.localPosition.x, 
					                                                     yCoordOfMostPopularBooster, 
					                                                     mostPopularBoosterTip.transform.localPosition.z) ;
					enableTips ( mostPopularBoosterTip ) ;
					lastPopularBoosterAdv = 0;
				}
			}
			
			// A zero counter means the most-popular tip was just shown on this start, so the
			// general booster tip is held back for this level.
			if (lastPopularBoosterAdv > 0)
			{
				int boosterAdvInterval = BBConfig.GetInt(BBConfig.EVERY_NTH_GENERAL_BOOSTER_TIP);
				if (boosterAdvInterval > 0 && runsWithoutBoosters >= boosterAdvInterval)
				{
					// The tip chosen depends on whether current fuel covers at least one booster;
					// either way the launch counter restarts from zero.
					if (boosterGridScript.isFuelForSomeBooster())
					{
						enableTips ( tryBoostersTip ) ;
					}
					else 
					{
						enableTips ( needFuelTip ) ;
					}
					runsWithoutBoosters = 0;
				}
			}
		}

		// && binds tighter than ||, so the button appears on level 1 only for a player who has got
		// past level 1, and on every level from 2 to 7. A player whose furthest level is at most 1
		// gets the dialog on level 2 instead.
		if ( 2 == levelIndex && PlayerData.OwnUser.furthestLevelPlayed.Index <= 1 ) {
			openHowToPlayDialog();
		}
		else if ( 1 == levelIndex && PlayerData.OwnUser.furthestLevelPlayed.Index > 1 || (levelIndex >= 2 && levelIndex <= 7) ) {
			enableTips ( howToPlayButton ) ;			
		}
		
		// Separately from the checks above, any player whose furthest level Index is below 6 gets
		// the button. enableTips may then run twice for it, which simply restarts its fade.
		if(PlayerData.OwnUser.furthestLevelPlayed.Index < 6) {
			enableTips ( howToPlayButton ) ;			
		}
		
		// Left, fly and nitro stay disabled until OnPlayerMovedFirstTimeInLevel; only the right
		// button is live, and it pulses to invite the first move.
		setButtonDisabled ( leftButton, true );
		setButtonDisabled ( flyButton, true );
		setButtonDisabled ( nitroButton, true ) ;
		nitroButtonState = NitroButtonState.DisabledStartUp;
		
		rightButton.PlayContiniousNoticeAnimation () ;
		
		// Cached for Update; until this line runs, Update returns early after the rack timers and
		// the nitro check.
		playerBirdScript = PlayerBirdScript.Instance ;
		birdAnimationController = playerBirdScript.GetComponent<BirdAnimationController>();
		inputButtons = playerBirdScript.GetComponent<InputButtons>();
		_parTokens = LevelData.Instance.CurrentLevel.ParTokens;
		isOverGemPar = false;
		isOverTimePar = false;

		tokensLabel.color = Color.white;
		timerLabel.color = Color.green;

		tentReached = false;
		playerDied = false;


		ingameScoreUpdateScript.Reset();
	}
	

	
	/// <summary>
	/// Runs the rack timers first, then the nitro affordability check. Only once a bird exists does
	/// it go on to the token label, gem par, par timer, score target and touch polling.
	/// </summary>
	void Update ()
	{
		if ( timerToShowBoosterRack >= 0 )
		{
			timerToShowBoosterRack -= Time.deltaTime;
			
			if ( timerToShowBoosterRack <= 0.0f )
			{
				timerToShowBoosterRack = -1;
				BBMisc.SetAnimationToLastFrame(boosterRackHideAnimation, null);
				BBMisc.PlayAnimationBackwards(boosterRackHideAnimation, null);
			}
		}

		if ( timerToDisableBoosterRack >= 0 )
		{
			timerToDisableBoosterRack -= Time.deltaTime;

			if (timerToDisableBoosterRack <= 0.0f)
			{
				timerToDisableBoosterRack = -1;
				boosterRack.SetActive(false);
			}
		}

		// Fuel can change during play, so the button is re-evaluated every frame in these two
		// states. For example, a price of 10 with 9 available gives DisabledNoEnerQ, and once 10
		// are available it flips to Enabled.
		if ( NitroButtonState.DisabledNoEnerQ == nitroButtonState || NitroButtonState.Enabled == nitroButtonState )
		{
			bool isLitkuSufficient = nitroLitkuPrice <= ProductManager.Instance.AvailableTotalLitku;
			nitroButton.SetDisabledState(!isLitkuSufficient, 0.5f);
			nitroButtonState = isLitkuSufficient ? NitroButtonState.Enabled : NitroButtonState.DisabledNoEnerQ;
		}

		if(playerBirdScript == null)
		{
			// Probably/possibly in the tutorial level selector and end transition
			
			return;
		}
		
		GameScore gameScore = playerBirdScript.getGameScore();

		// Tokens indicator
		int currentGems = gameScore.getGemsCollected();
		// The label is rebuilt only when the gem count changes, not every frame.
		if (currentGems != lastDrawnTokenAmount)
		{
			tokensLabel.text = currentGems + "/" + _parTokens;
			lastDrawnTokenAmount = currentGems;
		}
		
		if (currentGems >= _parTokens && !isOverGemPar) {
			
			// Over the token par
			isOverGemPar = true;

			// Make token counter be gold
			tokensLabel.color = GOLD_COLOR;

			GameSounds.Instance.GemParReached();
			
			birdAnimationController.RequestFeeling(BirdAnimationController.MorphAnimation.None, BirdAnimationController.VoiceOvers.GemPar, false);
			
			WobbleIndicator(gemIndicator, gemIndicatorGray, gemIndicatorGold);
		}
		
		
		if (!tentReached) {
			// Remaining par time in seconds; once it goes negative, the time par counts as failed.
			float time = currentLevelParSeconds - TentScript.Instance.TimeElapsed;

			if ( time >= 0 ) {
				if (time >= SHOW_TENTHS_WHEN_UNDER_SECONDS) {
					timerLabel.text = BBMisc.convertTimeToSeconds(time);
				} else {
					// Tenths are floored, never rounded: 3.47 seconds gives 34, shown as "3.4",
					// and 0.05 gives 0, shown as "0.0".
					int timerInTenths = Mathf.FloorToInt(time * 10);
					timerLabel.text = (timerInTenths / 10) + "." + (timerInTenths % 10);
				}
			}
			else if (!isOverTimePar) {
				// Reached once, on the first frame with negative time. After that, neither branch
				// writes the label, so the fixed text set below stays until the tent is reached.
				isOverTimePar = true;

				// Change color: green => red
				timerLabel.color = Color.red;

				// Remove gold timer indicator
				timeIndicatorGold.SetActive (false);

				GameSounds.Instance.TimeParFailed();
				
				birdAnimationController.RequestFeeling(BirdAnimationController.MorphAnimation.None, BirdAnimationController.VoiceOvers.TimeFailed, false);
				
				timerLabel.text = "0.000";
			}
		}
		
		// The score without the time bonus is handed to IngameScoreUpdate as a target each frame.
		int totalScore = gameScore.getTotalScoreWithoutTimeBonus();
		ingameScoreUpdateScript.setTargetScore(totalScore);

		// Do we have any touches?
		bool leftButtonPressed = false;
		bool rightButtonPressed = false;
		bool flyButtonPressed = false;
		bool nitroButtonPressed = false;
		
		// The pressed flags are rebuilt from scratch each frame, so a button counts as held only
		// while some touch still lies over its collider. Ended or cancelled touches are skipped.
		int touchCount = Input.touchCount;

		if (touchCount > 0) {
			// Store all touches as an array using Input.touches
			Touch [] touches = Input.touches ;
			
			// Now we can just iterate through the array...
			foreach( Touch touch in touches )
			{
				if ( touch.phase.Equals ( TouchPhase.Ended ) || touch.phase.Equals ( TouchPhase.Canceled ))
					continue;
				
				Vector3 screenToCameraPos = new Vector3 ( touch.position.x, touch.position.y, 0.0f);
				
				// Each touch goes through NGUI's UICamera raycast, and the hit collider is
				// compared by reference with the four control colliders. A disabled collider is
				// not hit, which is how setButtonDisabled blocks input.
				if (UICamera.Raycast(screenToCameraPos)) {
					
					RaycastHit hit = UICamera.lastHit;		
					
					if (hit.collider) {
						if ( hit.collider == rightButtonCollider ) {
							rightButtonPressed = true;
						}
						else if( hit.collider == flyButtonCollider ) {
							flyButtonPressed = true ;
						}
						else if ( hit.collider == leftButtonCollider ) {
							leftButtonPressed = true ;
						}
						else if( hit.collider == nitroButtonCollider ) {
							nitroButtonPressed = true ;
						}
					}
				}
			}
		}
		
		// Left control button up/down
		if ( _leftButtonDown != leftButtonPressed )
		{
			// Only edges are forwarded: the stored state flips, and InputButtons is told once per
			// press and once per release.
			_leftButtonDown = !_leftButtonDown;
			leftButton.SetPressedState(_leftButtonDown); 
			inputButtons.UpdateButtonState ( InputButtons.ControlButton.Left, _leftButtonDown );
		}
		
		// Right control button up/down
		if ( _rightButtonDown != rightButtonPressed  )
		{
			_rightButtonDown = !_rightButtonDown;
			rightButton.SetPressedState(_rightButtonDown); 
			inputButtons.UpdateButtonState ( InputButtons.ControlButton.Right, _rightButtonDown );
		}
		
		// Fly control button up/down
		if ( _flyButtonDown != flyButtonPressed )
		{
			_flyButtonDown = !_flyButtonDown;
			flyButton.SetPressedState(_flyButtonDown); 
			inputButtons.UpdateButtonState ( InputButtons.ControlButton.Balloon , _flyButtonDown );
		}
		
		// Nitro control button up/down
		if ( _nitroButtonDown != nitroButtonPressed )
		{
			// The nitro button's pressed look is not set here; OnPlayerNitro drives it from the
			// gameplay event.
			_nitroButtonDown = !_nitroButtonDown;
			inputButtons.UpdateButtonState ( InputButtons.ControlButton.Nitro, _nitroButtonDown );
		}
	}
	
	// If user came back while pausing, resume the level after countdown
	void OnApplicationPause(bool paused)
	{
		LORNEREX.Debug.LogDebug("OnApplicationPause "+paused);

		// Only launch the pause screen for the user from the level play state.
		// We can't execute the pause code in the level_wait state because of
		// the unexpected behavior of the level when both uim and pause screen
		// are active.
		
		if ((BBStateMachine.CurrentState == "level_playing") && paused)
		{			
			RequestFullPauseFromInsideLevel();
		}
	}
	
	
	/// <summary>
	/// Removes every subscription made in Awake and in OnPlayerMovedFirstTimeInLevel, and clears
	/// the static instance so it does not point at a destroyed object.
	/// </summary>
	void OnDestroy ()
	{
		EnvironmentManager.PlayerMovedFirstTimeInLevelEvent -= OnPlayerMovedFirstTimeInLevel;
		EnvironmentManager.PlayerNitroEvent -= OnPlayerNitro;
		EnvironmentManager.PlayerDiedEvent -= OnPlayerDiedEvent;
		EnvironmentManager.PlayerReachedTentEvent -= PlayerReachedTent;
		BBStateMachine.StateChangedEvent -= HandleStateChangedEvent;
		instance = null ;
	}

	/// <summary>
	/// Static, so it persists across level reloads, like runsWithoutBoosters.
	/// </summary>
	static int lastPopularBoosterAdv = 0;
	
	/// <summary>
	/// Returns the rack y position of the booster most often chosen by other players in this
	/// level's record scores, or NaN when there is no clear pick. For each rack entry, it counts
	/// the other users' records whose booster list contains that entry's key, then keeps the
	/// indices tied at the highest count.
	/// </summary>
	float getMostPopularBoosterYonRack()
	{
		List<RecordScore> usersWithBoosters = PlayerData.Instance.GetRecordScores(LevelData.Instance.CurrentLevel.ID);
		int userCount = usersWithBoosters.Count;
		LORNEREX.Debug.Log("IngameGUIUpdate.getMostPopularBoosterYonRack(): userCount=" + userCount, LORNEREX.Debug.cat.default_log);
		if (userCount == 0)
		{
			return float.NaN;
		}
	
		IDictionary<string, BoosterItemScript> boosterItemScriptsRO = boosterGridScript.getBoosterItemScripts();
		int boosterCount = boosterItemScriptsRO.Count;
		LORNEREX.Debug.Log("IngameGUIUpdate.getMostPopularBoosterYonRack(): boosterCount=" + boosterCount, LORNEREX.Debug.cat.default_log);
		if (boosterCount == 0)
		{
			LORNEREX.Debug.LogError("IngameGUIUpdate.getMostPopularBoosterYonRack(): 'boosterCount' is zero?");
			return float.NaN;
		}
		
		int[] boosterUseCount = new int[boosterCount];
		
		float[] boosterYcoord = new float[boosterCount];
		
		int i = 0;
		int bestUseCount = 0;
		List<int> mostPopularBoosters = new List<int>();
		// Index i follows the dictionary's enumeration order and is used both for the y array and
		// for the 25-pixel offset below.
		foreach (KeyValuePair<string, BoosterItemScript> boosterItemScriptEntry in boosterItemScriptsRO)
		{
			boosterYcoord[i] = boosterItemScriptEntry.Value.transform.localPosition.y;
			foreach (RecordScore urec in usersWithBoosters)
			{
				// The player's own record is skipped, so the counts reflect only other users'
				// choices.
				if (!urec.userInfo.Equals(PlayerData.OwnUser))
				{
					if (urec.boosters.Contains(boosterItemScriptEntry.Key))
					{
						boosterUseCount[i]++;
						// Each booster's count rises one step at a time, so the list ends up
						// holding exactly the indices whose final count equals the best, with no
						// duplicates. For example, A reaching 3 and then B reaching 3 gives [A,
						// B], while B going on to 4 clears the list to [B].
						if (boosterUseCount[i] > bestUseCount)
						{
							bestUseCount = boosterUseCount[i];
							mostPopularBoosters.Clear();
							mostPopularBoosters.Add(i);
						}
						else if (boosterUseCount[i] == bestUseCount)
						{
							mostPopularBoosters.Add(i);
						}
					}
				}
			}//records
			++i;
		}
		
		LORNEREX.Debug.Log("IngameGUIUpdate.getMostPopularBoosterYonRack(): bestUseCount=" + bestUseCount, LORNEREX.Debug.cat.default_log);
		// No other user chose any rack booster, so there is nothing to advertise.
		if (bestUseCount == 0)
		{
			return float.NaN;
		}
		
		int mostPopularBoostersCount = mostPopularBoosters.Count;
		LORNEREX.Debug.Log("IngameGUIUpdate.getMostPopularBoosterYonRack(): mostPopularBoostersCount=" + mostPopularBoostersCount, LORNEREX.Debug.cat.default_log);
		if (mostPopularBoostersCount >= 3) // No decisive most popular booster => no tip
		{
			return float.NaN;
		}
		
		// Here the list holds one or two tied indices.
		int selectedBoosterAdvIndex;
		if (mostPopularBoostersCount == 1)
		{
			selectedBoosterAdvIndex = mostPopularBoosters[0];
		}
		else
		{
			// Seeding with the level ID makes the choice between two tied boosters repeatable: the
			// same level always picks the same one. With two entries, NextDouble times 2 truncates
			// to 0 or 1.
			System.Random rng = new System.Random(LevelData.Instance.CurrentLevel.ID);
			int randomBoosterToAdv = (int) (rng.NextDouble() * mostPopularBoostersCount);
			selectedBoosterAdvIndex = mostPopularBoosters[randomBoosterToAdv];
		}
		LORNEREX.Debug.Log("IngameGUIUpdate.getMostPopularBoosterYonRack(): boosterYcoord["+selectedBoosterAdvIndex+"]="+boosterYcoord[selectedBoosterAdvIndex], LORNEREX.Debug.cat.default_log);
		// Local y of the chosen entry before the offset; for example, index 2 at -40 ends as -40 +
		// 2 * 25 = 10.
		float yCoord = boosterYcoord[selectedBoosterAdvIndex];
		// Each rack item is offset by a further 25 pixels
		yCoord += selectedBoosterAdvIndex * 25f;
		return yCoord;
	}
	
	/// <summary>
	/// Activates the tip and fades its alpha from 0 to 1 over MENU_FADE_TIME, after an equal delay,
	/// so it appears about 0.5 to 1 second after the call. The tip root needs a UIWidget; without
	/// one, the method logs an error and leaves the tip untouched.
	/// </summary>
	void enableTips ( GameObject tipObject ) {
		
		UIWidget tipWidget = tipObject.GetComponent<UIWidget>();
		
		if ( null == tipWidget ) {
			LORNEREX.Debug.LogError ( "IngameGUIUpdate.enableTips(...): Tip root doesn't have UIWidget" ) ;
			return;
		}
		
		tipObject.SetActive ( true ) ;
		tipWidget.alpha = 0.0f;
		
		TweenAlpha tweenAlpha = TweenAlpha.Begin(tipObject, MENU_FADE_TIME, 1);
		tweenAlpha.delay = MENU_FADE_TIME;
	}
	
	/// <summary>
	/// Returns false during the launch state or when no bird exists; it returns true only when the
	/// bird is in the Goal or Dead state.
	/// </summary>
	bool IsBirdSleepy()
	{
		if(BBStateMachine.CurrentState == "level_bobopult")
		{
			return false;
		}
		else{
			
			if ( null == PlayerBirdScript.Instance )
			{
				return false ;
			}	
			
			switch(PlayerBirdScript.Instance.birdState)
			{
				case BirdState.Goal:
					return true;
				case BirdState.Dead:
					return true;
			}
		}
		
		return false;
	}
	
	void HandleStateChangedEvent ( string aFrom, string aTo )
	{
	}
	
	
	/*
	 * Called from IngameUIMenu bottom-right pause button
	 */
	public void RequestFullPauseFromInsideLevel()
	{
		// Ignored once the level has ended at the tent or by death. The pause request passes the
		// pause screen's own GameObject to MasterGUIController.
		if(tentReached || playerDied)
			return;

		// Show pause screen and pause the level once it is shown
		MasterGUIController.Instance.ShowScreen(MasterGUIController.UIScene.PausedScreen, () => {
			MasterGUIController.Instance.RequestPause(true, MasterGUIController.Instance.GetSceneGO(MasterGUIController.UIScene.PausedScreen));
		});
	}

	// Cancels resuming from pause to level. Used in situations where the level was restarted or
	// moved to main menu before the resuming from pause was completed.
	
	public void CancelResumeFromPause()
	{
		// Removing the named timer events stops any countdown steps not yet run, and stopping the
		// named iTweens, children included, halts a number flash or shrink in progress.
		TimerClass.Instance.DeleteEventsByName("pauseresumetimers");
		iTween.StopByName(pauseContinuePanel, "resumepausetween", true);
	}
	
	
	/// <summary>
	/// Shows the countdown panel and schedules four timer steps at 0.3, 1.05, 1.8 and 2.55 seconds.
	/// The action passed in runs at the last step and is then cleared.
	/// </summary>
	public void ResumeFromPause(Action countdownFinishedAction)
	{
		_countdownFinishedAction = countdownFinishedAction;


		
		LORNEREX.Debug.LogDebug("Resuming from pause");
		
		pauseMenuBackground.gameObject.SetActive(true);
		pauseContinuePanel.SetActive(true);
		pauseContinue1.SetActive(false);
		pauseContinue2.SetActive(false);
		pauseContinueGo.SetActive(false);
		
		pauseContinue1.transform.localScale = Vector3.one;
		pauseContinue2.transform.localScale = Vector3.one;
		pauseContinueGo.transform.localScale = Vector3.one;
		
		// Clears any countdown already running, so a second call restarts cleanly instead of
		// scheduling a second set of callbacks.
		CancelResumeFromPause();
		
		string timerEventName = "pauseresumetimers";
		float timerCounter = 0.75f;
		TimerClass.Instance.AddEvent(0.3f + timerCounter * 0.0f, timerEventName, ResumeFromPauseCallback, 0);
		TimerClass.Instance.AddEvent(0.3f + timerCounter * 1.0f, timerEventName, ResumeFromPauseCallback, 1);
		TimerClass.Instance.AddEvent(0.3f + timerCounter * 2.0f, timerEventName, ResumeFromPauseCallback, 2);
		TimerClass.Instance.AddEvent(0.3f + timerCounter * 3.0f, timerEventName, ResumeFromPauseCallback, 3);
	}
	
	
	/// <summary>
	/// Receives the step number, 0 to 3, from the timer. Steps 0 to 2 flash pauseContinue2,
	/// pauseContinue1 and pauseContinueGo in turn, each with its own counter sound, and step 2 also
	/// removes the background. Step 3 shrinks the Go object and runs the stored action.
	/// </summary>
	void ResumeFromPauseCallback(object obj)
	{
		int num = (int)obj;
		pauseContinue1.SetActive(false);
		pauseContinue2.SetActive(false);
		
		// Go stays active at step 3 so HideGOSprite can shrink it.
		if(num < 3) {
			pauseContinueGo.SetActive(false);
		}
		
		switch(num)
		{
			case 0:
				MasterAudio.PlaySound(Sounds.GUISounds.Counter1);
				FlashResumePauseNumber(pauseContinue2);
				break;
			case 1:
				MasterAudio.PlaySound(Sounds.GUISounds.Counter2);
				FlashResumePauseNumber(pauseContinue1);
				break;
			case 2:
				MasterAudio.PlaySound(Sounds.GUISounds.Counter3);
				FlashResumePauseNumber(pauseContinueGo);
				pauseMenuBackground.gameObject.SetActive(false);
				break;
			case 3:
				HideGOSprite(pauseContinueGo);

				_countdownFinishedAction();
				_countdownFinishedAction = null;
				break;
		}
	}
	
	
	/// <summary>
	/// Scale-from makes the object pop in from twice its size down to its current scale over 0.3 s,
	/// and ignoretimescale keeps the tween running while game time is paused. The shared tween name
	/// lets CancelResumeFromPause stop it.
	/// </summary>
	void FlashResumePauseNumber(GameObject go)
	{
		go.SetActive(true);
		
		iTween.ScaleFrom(go, iTween.Hash("name", "resumepausetween",
		                                 "scale", new Vector3(2.0f, 2.0f, 2.0f),
		                                 "time", 0.3f, 
		                                 "isLocal", true,
		                                 "ignoretimescale", true)
		                 );
	}
	
	
	/// <summary>
	/// Shrinks the object to a near-zero scale over 0.3 s, then calls CompletelyHideGOSprite on
	/// this object. ResumeFromPause resets the scales to one before the next countdown.
	/// </summary>
	void HideGOSprite(GameObject go)
	{
		iTween.ScaleTo(go, iTween.Hash("name", "resumepausetween",
		                               "scale", new Vector3(0.0001f, 0.0001f, 0.0001f),
		                               "time", 0.3f, 
		                               "isLocal", true,
		                               "ignoretimescale", true,
		                               "oncomplete", "CompletelyHideGOSprite", 
		                               "oncompletetarget", gameObject)
		                 );
	}
	
	
	void CompletelyHideGOSprite()
	{
		pauseContinueGo.SetActive(false);
		pauseContinuePanel.SetActive(false);
	}
	
	
	/// <summary>
	/// Setting the flag before the coroutine starts freezes the par timer in Update and blocks
	/// pausing during the end sequence.
	/// </summary>
	void PlayerReachedTent ( GameScore gameScore ) {
		
		tentReached = true;
		
		StartCoroutine(PlayerReachedTentCoroutine(gameScore));
	}
	
	/// <summary>
	/// Hides the controls, stops the audio, fires three fireworks 0.05 s apart and marks the earned
	/// stars. It then waits for input or the delay before fading the menus and handing the score to
	/// MasterGUIController.
	/// </summary>
	private IEnumerator PlayerReachedTentCoroutine(GameScore gameScore) {
		/*
		 * Player reached tent -> show score summary, etc
		 */
		HideControlButtonsWithAnimation ();
		yield return new WaitForEndOfFrame () ;
		
		// Stop all sounds
		GameSounds.Instance.StopAllSounds();
		MasterAudio.PlaySound3DAndForget(Sounds.GUISounds.EnterTent);
		BirdAudioController.Instance.StopGameMusic();
		
		BirdAudioController.Instance.stopAllBirdSounds ();
		
		// Fireworks
		yield return new WaitForSeconds(0.05f);
		TentStartScript.Instance.playFireworks(0);
		yield return new WaitForSeconds(0.05f);
		TentStartScript.Instance.playFireworks(1);
		yield return new WaitForSeconds(0.05f);
		TentStartScript.Instance.playFireworks(2);

		// Update indicators to show scoring
		// - Goal star is always earned if current game scene is won
		WobbleIndicator(goalIndicator, goalIndicatorGray, goalIndicatorGold);
		
		if(gameScore.isFinalGemPar()) {
			WobbleIndicator(gemIndicator, gemIndicatorGray, gemIndicatorGold);
		}
		
		// The label switches from the live countdown to the final under- or over-par text built
		// from the bonus milliseconds.
		timerLabel.text = BBMisc.getTimeStringUnderOrOverPar(gameScore.getBonusMillis(), true);
		
		if(gameScore.isFinalTimePar()) {
			WobbleIndicator(timeIndicator, timeIndicatorGray, timeIndicatorGold);
		}
		
		// Wait for continue input: the delay ticks down each frame, and once the controls
		// have been released any input skips the rest of it. When it reaches zero
		// (~1.5 seconds) the level completion is shown automatically.
		float totalDelayIfNotSkipped = 1.5f;
		bool releasedControls = false;
		
		// Input counts as a skip only after one frame with no InputButtons input, no key and no
		// touch, so a finger still held down from play does not skip the delay at once.
		do {
			yield return new WaitForEndOfFrame();
			totalDelayIfNotSkipped -= Time.deltaTime;
			
			if(!releasedControls)
			{
				if(!inputButtons.isAnyInput() && !Input.anyKey && Input.touchCount == 0)
				{
					releasedControls = true;
				}
			}
			else
			{
				if(Input.anyKey || Input.touchCount > 0)
				{
					totalDelayIfNotSkipped = 0;
				}
			}
		} while (totalDelayIfNotSkipped > 0);

		BirdAudioController.Instance.StopGameMusic();
		FadeOutMenusCompletely();
		MasterGUIController.Instance.LevelCompleted(gameScore);
	}
	
	/// <summary>
	/// Static, so other scripts can reuse it. It swaps gray for gold and bounces the indicator up
	/// to scale 1.2 over 0.3 s; a one-shot finish callback then bounces it back to 1.
	/// </summary>
	public static void WobbleIndicator ( GameObject indicator, GameObject greyIndicator, GameObject goldIndicator ) {
		float assetSize = 1.2f;
		float time = 0.3f;
		
		greyIndicator.SetActive(false);
		goldIndicator.SetActive(true);
		
		TweenScale tween = TweenScale.Begin(indicator, time, new Vector3(assetSize, assetSize, 1f));
		
		tween.method = UITweener.Method.BounceOut;
		EventDelegate.Add(tween.onFinished, () => {
			TweenScale tween2 = TweenScale.Begin(indicator, time, new Vector3(1f, 1f, 1f));
			tween2.method = UITweener.Method.BounceIn;
		}, true);
	}
	
	/// <summary>
	/// Disables the rack, hides nitro for good, shows the skip button, and deactivates each
	/// non-null entry in objectsToHideForTutorial.
	/// </summary>
	public void HideObjectsForTutorial () {
		LORNEREX.Debug.LogInfo ( "HideObjectsForTutorial", LORNEREX.Debug.cat.bb_log, gameObject );

		boosterRack.SetActive(false);
		nitroButton.SetPermanentlyHidden(true);
		skipTutorialButton.SetActive ( true ) ;
		
		// Hide all object in the GUI that shouldn't be visible when tutorial is ongoing
		foreach( GameObject go in objectsToHideForTutorial ) {
			if ( null == go ) {
				continue ;
			}

			LORNEREX.Debug.LogDebug ( "HideObjectsForTutorial " + go.name, LORNEREX.Debug.cat.bb_log, go  ) ;
			
			go.SetActive ( false ) ;
		}
	}
	

	/// <summary>
	/// Only alpha is tweened, so the controls stay active; FadeInMenusCompletely does the reverse.
	/// </summary>
	public void FadeOutMenusCompletely() {
		// Fade out the menus
		// fade upper left controls
		TweenAlpha.Begin(upperLeftControls, MENU_FADE_TIME, 0);
		// fade upper right controls
		TweenAlpha.Begin(upperRightControls, MENU_FADE_TIME, 0);
	}
	
	public void FadeInMenusCompletely(){
		TweenAlpha.Begin(upperLeftControls, MENU_FADE_TIME, 1);
		TweenAlpha.Begin(upperRightControls, MENU_FADE_TIME, 1);
	}
	
	/// <summary>
	/// Setting playerDied blocks pausing during the restart delay.
	/// </summary>
	void OnPlayerDiedEvent(DeadParams deadParams) {
		LORNEREX.Debug.LogInfo("Reloading current level, because the player died");
		playerDied = true;

		HideControlButtonsWithAnimation();

		FadeOutMenusCompletely();

		// When the player dies, reload the current level
		StartCoroutine(AutoRestartLevel());		
	}
	
	/// <summary>
	/// Sets the load source to AutoRestart before the delay. After 1.4 s, the current scene is
	/// reloaded through FadeBlack with a 0.5 s fade.
	/// </summary>
	private IEnumerator AutoRestartLevel() {
		LevelData.Instance.setLevelLoadedFrom(LevelData.LevelLoadedFrom.AutoRestart);
		yield return new WaitForSeconds(AUTO_RESTART_DELAY);
		FadeBlack.Instance.FadeToLevelFailedAndLoadLevelAsync(Application.loadedLevelName, MENU_FADE_TIME);
	}

	public void PlayNoticeLeftButton() {
		leftButton.PlayNoticeAnimation() ;
	}
	
	public void PlayNoticeRightButton()  {
		rightButton.PlayNoticeAnimation()  ;		
	}
	
	public void PlayNoticeFlyButton()  {
		flyButton.PlayNoticeAnimation()  ;		
	}

	public void PlayNoticeNitroButton()  {
		nitroButton.PlayNoticeAnimation()  ;		
	}
	
	public void ShowControlButtonsImmediately () {
		rightButton.ChangeVisibilityImmediately ( true ) ;
		leftButton.ChangeVisibilityImmediately ( true ) ;
		flyButton.ChangeVisibilityImmediately ( true ) ;
		nitroButton.ChangeVisibilityImmediately ( true ) ;
	}


	public void HideAndDisableControlButtonsImmediately () {
		rightButton.ChangeVisibilityImmediately ( false ) ;
		leftButton.ChangeVisibilityImmediately ( false ) ;
		flyButton.ChangeVisibilityImmediately ( false ) ;
		nitroButton.ChangeVisibilityImmediately ( false ) ;
	}

	/// <summary>
	/// Used on both the tent and death paths: the four control buttons fade out, and the top-left
	/// and top-right hide animations play.
	/// </summary>
	public void HideControlButtonsWithAnimation () {
		rightButton.PlayFadeOutAnimation () ;
		leftButton.PlayFadeOutAnimation () ;
		flyButton.PlayFadeOutAnimation () ;
		nitroButton.PlayFadeOutAnimation () ;

		// Play top left/right fade out
		topLeftHideAnimation.Play();
		topRightHideAnimation.Play();
	}

	public void ShowBottomLeftControlsImmediately() {
		rightButton.gameObject.SetActive ( true ) ;
		leftButton.gameObject.SetActive ( true ) ;
	}

	public void HideBottomRightControlsImmediately() {
	}

	/// <summary>
	/// The left and right buttons share the speed booster textures; the fly button follows the
	/// balloon bunch booster.
	/// </summary>
	public void updateButtonsBySelectedBoosters(bool superSpeedSelected, bool balloonBunchSelected)
	{
		rightButton.setBoosterTextures(superSpeedSelected);
		leftButton.setBoosterTextures(superSpeedSelected);
		
		flyButton.setBoosterTextures(balloonBunchSelected);
	}
	
	/// <summary>
	/// Called when the launch begins. It hides the rack, restores the right collider saved by
	/// OnLevelStart, fades out every tip and updates the static no-booster counter.
	/// </summary>
	public void bobopultLaunchBegin() {
		
		boosterGridScript.gameStarts();
	
		// Hide booster rack
		if(PlayerData.OwnUser.furthestLevelPlayed.Index >= SHOW_BOOSTER_RACK_AFTER_FURTHEST_LEVEL_PLAYED) {
			// If the slide-in has not started yet, the show is cancelled, and a disable timer of 0
			// deactivates the rack on the next Update. Otherwise the hide animation plays forward
			// and the rack is disabled 1 second later.
			if ( timerToShowBoosterRack >= 0 )
			{
				// The rack has not slid in yet
				timerToShowBoosterRack = -1;
				timerToDisableBoosterRack = 0;
			}
			else
			{
				BBMisc.PlayAnimationForwards(boosterRackHideAnimation, null);
				timerToDisableBoosterRack = 1f;
			}

			// The meters fade in over 3 s after a 2 s delay.
			TweenAlpha tweenAlpha = TweenAlpha.Begin(ingameMeters, 3f, 1);
			tweenAlpha.delay = 2;

		}
		else {
			timerToDisableBoosterRack = 0;
		}
		
		rightButton.StopContiniousNoticeAnimation ();
		
		// Reset right button collider
		BoxCollider boxCollider = (BoxCollider)rightButtonCollider;
		boxCollider.center = rightButtonColliderOriginalCenter;
		boxCollider.size = rightButtonColliderOriginalSize;
		
		// Hide tips
		hideTip ( leftControlsTip ) ;
		hideTip ( rightControlsTip ) ;
		hideTip ( flyTip ) ;
		hideTip ( starsTip ) ;
		hideTip ( boostersTip ) ;
		hideTip ( bobopultTip ) ;
		hideTip ( tryBoostersTip ) ;
		hideTip ( needFuelTip ) ;
		hideTip ( mostPopularBoosterTip ) ;
		hideTip ( howToPlayButton ) ;
		
		// Counts consecutive booster-free launches, and any launch with a booster resets the
		// count. With an interval of 3, the general tip can appear at the next level start (Index
		// 5 or above) after three booster-free launches in a row.
		if (boosterGridScript.getTotalActiveBoosters() == 0)
		{
			runsWithoutBoosters++;
		}
		else
		{
			runsWithoutBoosters = 0;
		}
	}

	/// <summary>
	/// The drag hint appears only from level Index 5 onward, and only when the introduction was
	/// started by the timer.
	/// </summary>
	public void levelIntroductionStarted(bool automaticByTimer) {
		hideTip ( bobopultTip ) ;
		
		LORNEREX.Debug.LogDebug("levelIntroductionStarted", LORNEREX.Debug.cat.debug_default);
		if( LevelData.Instance.CurrentLevel.Index >= 5 && automaticByTimer) {
			levelInfoDisplayController.showDragAnimation();
		}
	}

	/// <summary>
	/// Only fades the alpha to 0 over 0.25 s; the object stays active, and tips that are already
	/// inactive are skipped.
	/// </summary>
	void hideTip ( GameObject tipObject ) {
		if ( tipObject.activeSelf ) {
			TweenAlpha tweenAlpha = TweenAlpha.Begin(tipObject, 0.25f, 0);
			tweenAlpha.delay = 0;
		}
	}
	
	public void howToPlayButtonClicked() {
		// Also close the tip
		hideTip ( howToPlayButton ) ;
		
		openHowToPlayDialog();
	}
	
	/// <summary>
	/// The level title is hidden while the dialog is open; howToPlayPopupClosed shows it again.
	/// </summary>
	void openHowToPlayDialog() {
		FadeBlack.Instance.levelTitleHolder.HideSelf();
		DialogManagerController.Instance.ShowDialog(howToPlayDialog);
	}
	
	public void howToPlayPopupClosed() {
		// popup closing: show the level title again
		FadeBlack.Instance.levelTitleHolder.ShowSelf();
		// Restore the button
		enableTips ( howToPlayButton ) ;
	}
	
	/// <summary>
	/// On first movement, switches the state machine to level_playing and enables the controls left
	/// disabled in OnLevelStart. It also sets the first nitro state from the fuel price and sends
	/// the level-start analytics.
	/// </summary>
	void OnPlayerMovedFirstTimeInLevel() {
		BBStateMachine.ChangeState("level_playing");

		levelInfoDisplayController.hideDragAnimation();

		setButtonDisabled ( leftButton, false );
		setButtonDisabled ( flyButton, false );
		setButtonDisabled ( nitroButton, false ) ;

		bool isLitkuSufficient = nitroLitkuPrice <= ProductManager.Instance.AvailableTotalLitku;
		nitroButton.SetDisabledState(!isLitkuSufficient, 0.5f);
		nitroButtonState = isLitkuSufficient ? NitroButtonState.Enabled : NitroButtonState.DisabledNoEnerQ;

		// Removed again in OnDestroy.
		BBStateMachine.StateChangedEvent += HandleStateChangedEvent ;

		// Handle analytic events
		List<string> usedBoosterIidList = PlayerData.Instance.GetSelectedBoosters();
		// For each selected booster, its fuel price is split into free and paid parts and reported
		// under booster-specific names. Ids outside the four cases leave every name null, so
		// nothing is sent for them.
		foreach (string usedBoosterId in usedBoosterIidList)
		{
			BBProduct boosterProduct = ProductManager.Instance.GetProduct(usedBoosterId);
			
			string designEventFreeTotal = null;
			string designEventPaidTotal = null;
			string designEventFreeBooster = null;
			string designEventPaidBooster = null;
			
			switch (usedBoosterId)
			{
			case "booster_speed":
				designEventFreeTotal = "Fuel Consumption:Total Fuel:Boosters:Speed:Free";
				designEventPaidTotal = "Fuel Consumption:Total Fuel:Boosters:Speed:Paid";
				designEventFreeBooster = "Fuel Consumption:Free Fuel:Boosters:Speed";
				designEventPaidBooster = "Fuel Consumption:Paid Fuel:Boosters:Speed";
				break;
				
			case "booster_helium":
				designEventFreeTotal = "Fuel Consumption:Total Fuel:Boosters:Balloon:Free";
				designEventPaidTotal = "Fuel Consumption:Total Fuel:Boosters:Balloon:Paid";
				designEventFreeBooster = "Fuel Consumption:Free Fuel:Boosters:Balloon";
				designEventPaidBooster = "Fuel Consumption:Paid Fuel:Boosters:Balloon";
				break;
				
			case "booster_magnet":
				designEventFreeTotal = "Fuel Consumption:Total Fuel:Boosters:Magnet:Free";
				designEventPaidTotal = "Fuel Consumption:Total Fuel:Boosters:Magnet:Paid";
				designEventFreeBooster = "Fuel Consumption:Free Fuel:Boosters:Magnet";
				designEventPaidBooster = "Fuel Consumption:Paid Fuel:Boosters:Magnet";
				break;
				
			case "booster_springs":
				designEventFreeTotal = "Fuel Consumption:Total Fuel:Boosters:Spring:Free";
				designEventPaidTotal = "Fuel Consumption:Total Fuel:Boosters:Spring:Paid";
				designEventFreeBooster = "Fuel Consumption:Free Fuel:Boosters:Spring";
				designEventPaidBooster = "Fuel Consumption:Paid Fuel:Boosters:Spring";
				break;
			}
			
			// Only non-zero parts are reported; for example, a split of 0 free and 5 paid sends
			// just the two paid events, each with 5.
			ConsumeAmounts consumeAmounts = ProductManager.Instance.CalculateLitkuConsume(boosterProduct.litkuPrice);

			if (consumeAmounts.Free > 0)
			{
				if (designEventFreeTotal != null)
				{
					Analytics.SendGADesignEvent(designEventFreeTotal, consumeAmounts.Free);
				}
				if (designEventFreeBooster != null)
				{
					Analytics.SendGADesignEvent(designEventFreeBooster, consumeAmounts.Free);
				}
			}
			if (consumeAmounts.Paid > 0)
			{
				if (designEventPaidTotal != null)
				{
					Analytics.SendGADesignEvent(designEventPaidTotal, consumeAmounts.Paid);
				}
				if (designEventPaidBooster != null)
				{
					Analytics.SendGADesignEvent(designEventPaidBooster, consumeAmounts.Paid);
				}
			}
		}

		// Each known booster id is recorded as "True" or "False" through bool.ToString.
		AnalyticsObject startLevelEvent = new AnalyticsObject("Level started ", "level", LevelData.CurrentLevelDescriptiveName);
		startLevelEvent.AddProperty("booster_magnet", usedBoosterIidList.Contains("booster_magnet").ToString());
		startLevelEvent.AddProperty("booster_acceleration", usedBoosterIidList.Contains("booster_acceleration").ToString());
		startLevelEvent.AddProperty("booster_speed", usedBoosterIidList.Contains("booster_speed").ToString());
		startLevelEvent.AddProperty("booster_helium", usedBoosterIidList.Contains("booster_helium").ToString());
		startLevelEvent.AddProperty("booster_springs", usedBoosterIidList.Contains("booster_springs").ToString());
		UserInfo user = PlayerData.OwnUser;
		startLevelEvent.AddProperty("hat", user.CurrentHat);
		startLevelEvent.AddProperty("fender", user.CurrentFender);
		// Check pults (assume the best = large pult => show medium pult => show basic pult)
		if (user.getProduct("bobopult_large") == 1)
		{
			startLevelEvent.AddProperty("bobopult", "bobopult_large");
		} else if (user.getProduct("bobopult_medium") == 1)
		{
			startLevelEvent.AddProperty("bobopult", "bobopult_medium");
		} else {
			startLevelEvent.AddProperty("bobopult", "bobopult_basic");
		}
		
		Analytics.SendEventAll(startLevelEvent);

		// Track pult level
		switch(PlayerData.OwnUser.CurrentBobopult)
		{
		// Any other current pult name sends no pult design event.
		case "bobopult_basic":
			Analytics.SendGADesignEvent("Level:Start:Pult:Small", 1);
			break;
		case "bobopult_medium":
			Analytics.SendGADesignEvent("Level:Start:Pult:Medium", 2);
			break;
		case "bobopult_large":
			Analytics.SendGADesignEvent("Level:Start:Pult:Large", 3);
			break;
		}
		
		Analytics.SendGADesignEvent(string.Format("Level:Start:ID:{0}", LevelData.CurrentLevelDescriptiveName));
		
		// This single check, against the most expensive booster's price, serves all four boosters
		// below. An unselected booster is reported as "Did Not Activate" when that price is
		// affordable and as "Not Enough Fuel" otherwise.
		bool enoughLitkuForMagnetBooster = ProductManager.Instance.AvailableTotalLitku >= ProductManager.Instance.MostExpensiveBoosterPrice;
		if (usedBoosterIidList.Contains("booster_magnet"))
		{
			Analytics.SendGADesignEvent("Level:Start:Booster Activation:Did Activate:Boosters:Magnet", 1);
		}
		else if(enoughLitkuForMagnetBooster)
		{
			Analytics.SendGADesignEvent("Level:Start:Booster Activation:Did Not Activate:Boosters:Magnet", 1);
		}
		else
		{
			Analytics.SendGADesignEvent("Level:Start:Booster Activation:Not Enough Fuel:Boosters:Magnet", 1);
		}
		
		if (usedBoosterIidList.Contains("booster_springs"))
		{
			Analytics.SendGADesignEvent("Level:Start:Booster Activation:Did Activate:Boosters:Spring", 1);
		}
		else if(enoughLitkuForMagnetBooster)
		{
			Analytics.SendGADesignEvent("Level:Start:Booster Activation:Did Not Activate:Boosters:Spring", 1);
		}
		else
		{
			Analytics.SendGADesignEvent("Level:Start:Booster Activation:Not Enough Fuel:Boosters:Spring", 1);
		}
		
		if (usedBoosterIidList.Contains("booster_speed"))
		{
			Analytics.SendGADesignEvent("Level:Start:Booster Activation:Did Activate:Boosters:Speed", 1);
		}
		else if(enoughLitkuForMagnetBooster)
		{
			Analytics.SendGADesignEvent("Level:Start:Booster Activation:Did Not Activate:Boosters:Speed", 1);
		}
		else
		{
			Analytics.SendGADesignEvent("Level:Start:Booster Activation:Not Enough Fuel:Boosters:Speed", 1);
		}
		
		if (usedBoosterIidList.Contains("booster_helium"))
		{
			Analytics.SendGADesignEvent("Level:Start:Booster Activation:Did Activate:Boosters:Balloon", 1);
		}
		else if(enoughLitkuForMagnetBooster)
		{
			Analytics.SendGADesignEvent("Level:Start:Booster Activation:Did Not Activate:Boosters:Balloon", 1);
		}
		else
		{
			Analytics.SendGADesignEvent("Level:Start:Booster Activation:Not Enough Fuel:Boosters:Balloon", 1);
		}

		// The per-booster usage events carry the scene name of the current level.
		Dictionary<string, object> levelDesignData = new Dictionary<string,object>();
		levelDesignData["level"] = LevelData.Instance.CurrentLevel.SceneName;
		
		if (usedBoosterIidList.Contains("booster_magnet"))
		{
			Analytics.SendEventAll("booster_magnet_used", levelDesignData);
		}
		if (usedBoosterIidList.Contains("booster_acceleration"))
		{
			Analytics.SendEventAll("booster_acceleration_used", levelDesignData);
		}
		if (usedBoosterIidList.Contains("booster_speed"))
		{
			Analytics.SendEventAll("booster_speed_used", levelDesignData);
		}
		if (usedBoosterIidList.Contains("booster_helium"))
		{
			Analytics.SendEventAll("booster_helium_used", levelDesignData);
		}
		if (usedBoosterIidList.Contains("booster_springs"))
		{
			Analytics.SendEventAll("booster_springs_used", levelDesignData);
		}
	}

	/// <summary>
	/// Disabling the collider keeps Update's raycasts from hitting the button, while
	/// SetDisabledState changes its look with a 0.2 argument.
	/// </summary>
	void setButtonDisabled(UIButtonTextureSwap uiButtonTextureSwap, bool disabled)
	{
		if(uiButtonTextureSwap.collider != null) {
			uiButtonTextureSwap.collider.enabled = !disabled;
		}
		uiButtonTextureSwap.SetDisabledState (disabled, 0.2f);
	}
	
	/// <summary>
	/// Tweens the object from its current local position to one raised by slideHeight units on y,
	/// over START_TRANSITION_TIME.
	/// </summary>
	private TweenPosition SlideUpHelper ( GameObject go, int slideHeight ) {
		Vector3 slideUpViaGoPos = go.transform.localPosition ;
		return TweenPosition.Begin ( go, START_TRANSITION_TIME, new Vector3 ( slideUpViaGoPos.x, slideUpViaGoPos.y + slideHeight, slideUpViaGoPos.z )) ;		
	}

	/// <summary>
	/// A state of 0 shows the button pressed and moves to DisabledNotAvailable, so Update stops
	/// re-checking fuel while it is pressed. Any other state releases it: with uses left, for
	/// example 1 used of 2, it goes to DisabledNoEnerQ so the next Update re-evaluates fuel; with
	/// none left, it stays DisabledNotAvailable.
	/// </summary>
	void OnPlayerNitro(int buttonState)
	{
		if (buttonState == 0)
		{
			nitroButtonState = NitroButtonState.DisabledNotAvailable;
			nitroButton.SetDisabledState(false, 0.5f);
			nitroButton.SetPressedState(true);
		}
		else
		{
			nitroButton.SetPressedState(false);
			bool isUsesRemaining = PlayerBirdScript.Instance.nitroUsedCount < PlayerBirdScript.Instance.nitroUsesPerLevel;
			nitroButton.SetDisabledState(!isUsesRemaining, 0.5f);
			nitroButtonState = isUsesRemaining ? NitroButtonState.DisabledNoEnerQ : NitroButtonState.DisabledNotAvailable;
		}
	}

	/// <summary>
	/// Real time since startup, unaffected by Time.timeScale.
	/// </summary>
	float getCurrentSeconds()
	{
		return Time.realtimeSinceStartup;
	}
}
