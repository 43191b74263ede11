/*
 * Builds a playable level in code for the play tests and supplies helpers to drive it. LoadLevel
 * registers six levels, a world, a stage with goals and the music playlists, maps every level
 * scene to BuildLevel and loads the chosen one; BuildLevel then fills the protected bird, tCamera
 * and tent fields. The HUD and level-cleared scenes are registered as builders that run only when
 * the game loads them, so hud, the buttons and cleared stay null until then. Input helpers feed
 * touches or button states and advance Engine frames, and the small builders share one way of
 * making named, parented children.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the play tests: builds in code the objects that a level's scene holds (the ground on
/// layer 14, the bobopult, the player bird with its components, the main camera with TCamera and
/// its intro path, the tent) and loads that scene as the current level.
/// </summary>
public abstract class PlayLevelTest : GameTest
{
	protected Level level;
	protected PlayerBirdScript bird;
	protected TCamera tCamera;
	protected TentScript tent;

	/// <summary>
	/// Statics outlive a single test, so each test resets them before anything is built.
	/// </summary>
	protected PlayLevelTest()
	{
		// Plain statics of the game, as a run that reached a level has them (no death within the
		// last half second).
		DeadZone.lastDeathTime = -1f;
		// Cleared so the intro music counts as not yet played in this run.
		BirdAudioController.introPlayed = false;
		// Every test starts from the start screen state; callers then move on to level_bobopult.
		BBStateMachine.ChangeState("startscreen");
	}

	/// <summary>
	/// Registers six levels, Level_01 to Level_06 (each with that gem par, time par and diamond
	/// score), and loads the scene of the one at index; the bird waits in the bobopult at the
	/// origin, over a ground whose top is at y 0.
	/// </summary>
	protected void LoadLevel(int index = 5, int parTokens = 3, int parSeconds = 60, int diamondScore = 50000)
	{
		// All six levels share the par and diamond values passed in; LoadLevel(2, 1, 60, 40000)
		// gives the chosen level ID 102 and scene Level_02.
		List<Level> levels = new List<Level>();
		for (int i = 1; i <= 6; i++) {
			levels.Add(new Level(100 + i, "Level_0" + i, i, "Level " + i, "", 0, parTokens, parSeconds, diamondScore, 1));
			// Every level scene builds the same layout, so loading a neighbour such as Level_03
			// through the next-level button also gets a bird, camera and tent.
			Engine.Scenes["Level_0" + i] = BuildLevel;
		}
		LevelData.Instance.AddLevels(levels);
		new World(1, "Egypt", levels);
		List<Goal> goals = new List<Goal>();
		for (int i = 0; i < 4; i++) {
			// Four goals with values 10, 20, 30 and 40 from 10 * (i + 1), each with one treasure
			// name, treasure_0 to treasure_3.
			goals.Add(new Goal(i, 10 * (i + 1), 0, new List<string> { "treasure_" + i }));
		}
		new Stage(1, "Stage 1", levels, goals);
		// index is 1-based: index 2 picks levels[1], while 0 or anything above 6 throws
		// ArgumentOutOfRangeException from the list.
		level = levels[index - 1];
		// The level music that the game's audio prefab holds.
		foreach (string playlist in new string[] { "EgyptIntros", "EgyptGameMusicOutside" }) {
			DarkTonic.MasterAudio.Playlist songs = new DarkTonic.MasterAudio.Playlist(playlist);
			// Two clips per playlist, named for example EgyptIntros_intro_0 and
			// EgyptIntros_intro_1.
			for (int i = 0; i < 2; i++) {
				DarkTonic.MasterAudio.MusicSetting song = new DarkTonic.MasterAudio.MusicSetting();
				song.clip = new AudioClip();
				song.clip.name = playlist + "_intro_" + i;
				songs.MusicSettings.Add(song);
			}
			// Added to MasterAudio's static playlist collection on every call.
			MasterAudio.MusicPlaylists.Add(songs);
		}
		// Created only when none exists, so a second load does not add another.
		if (GameSounds.Instance == null) {
			// Kept from the game's start over every level load.
			new GameObject("GameSounds").AddComponent<GameSounds>();
		}
		// BuildLevel, registered above under this scene name, is what sets bird, tCamera and tent
		// during this load.
		Application.LoadLevel(level.SceneName);
	}

	void BuildLevel()
	{
		// The ground is centred at y -5 and is 10 high, so its top face is at y 0 and the bird
		// placed at y 0.5 starts just above it; the 2000 width reaches past the tent at x 200.
		GameObject ground = new GameObject("Ground");
		ground.layer = 14;
		ground.transform.position = new Vector3(0f, -5f, 0f);
		ground.AddComponent<BoxCollider>().size = new Vector3(2000f, 10f, 10f);

		new GameObject("GameMusicPlaylistController_pf").AddComponent<PlaylistController>();
		new GameObject("GameIntroMusicPlaylistController_pf").AddComponent<PlaylistController>();

		new GameObject("Bobopult").AddComponent<BobopultScript>();
		bird = BuildBird(new Vector3(0f, 0.5f, 0f));

		GameObject path = new GameObject("CameraPath");
		CameraPathScript pathScript = path.AddComponent<CameraPathScript>();
		// Three path nodes at x 0, 30 and 60, each 10 up and 40 back, named 1, 2 and 3 from i + 1.
		float[] nodeX = { 0f, 30f, 60f };
		for (int i = 0; i < nodeX.Length; i++) {
			GameObject node = Child(path, (i + 1).ToString());
			node.transform.position = new Vector3(nodeX[i], 10f, -40f);
			node.AddComponent<CameraPathNode>();
		}

		GameObject cam = new GameObject("Main Camera");
		// The camera stays inactive until TCamera has its levelFollowingPath, so its components
		// start only once the path is set.
		cam.SetActive(false);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<FrostEffect>().enabled = false;
		tCamera = cam.AddComponent<TCamera>();
		tCamera.levelFollowingPath = pathScript;
		cam.SetActive(true);

		GameObject tentGo = new GameObject("Tent");
		// Tent trigger 4 units on each side, centred at x 200 and y 1.
		tentGo.transform.position = new Vector3(200f, 1f, 0f);
		BoxCollider tentTrigger = tentGo.AddComponent<BoxCollider>();
		tentTrigger.isTrigger = true;
		tentTrigger.size = new Vector3(4f, 4f, 4f);
		tent = tentGo.AddComponent<TentScript>();

		GameObject tentStart = Child(tentGo, "TentStart");
		TentStartScript start = tentStart.AddComponent<TentStartScript>();
		start.tentAnimationsScript = tentStart.AddComponent<TentAnimationsScript>();
		start.tentMarker = Child(tentStart, "TentMarker").transform;
		start.flagPoleRoot = "flagpole";
		start.birdDancePositionMarker = Child(tentStart, "DanceMarker").transform;
		// tent_wave becomes the animation's default clip because Clips makes its first name the
		// default.
		GameObject tentModel = Asset("tent_0");
		Animation tentAnimation = Clips(tentModel, "tent_wave", "tent_jump");
		start.tentModel = new GameObject[] { tentModel };
		start.flagModel = new GameObject[] { Asset("flag_0") };
		start.tentWaveAnim = new AnimationClip[] { tentAnimation.GetClip("tent_wave") };
		start.tentJumpAnim = new AnimationClip[] { tentAnimation.GetClip("tent_jump") };
		start.stuffModels = new GameObject[0];
		start.stuffMarkers = new Transform[0];
		// Three fireworks, each with its own marker under TentStart; particles and particlesMarker
		// are matched by index.
		start.particles = new GameObject[3];
		start.particlesMarker = new Transform[3];
		for (int i = 0; i < 3; i++) {
			start.particles[i] = Asset("firework_" + i);
			start.particles[i].AddComponent<ParticleSystem>();
			start.particlesMarker[i] = Child(tentStart, "FireworkMarker" + i).transform;
		}
	}

	/// <summary>
	/// The player bird as its prefab holds it: body on layer 11, the body parts the material and
	/// state scripts look up, the bodyTrigger that camera areas test, and the scripts.
	/// </summary>
	PlayerBirdScript BuildBird(Vector3 position)
	{
		GameObject go = new GameObject("PlayerBird");
		// Built inactive and activated only at the end, so PlayerBirdScript, added last, starts
		// with every other component and reference in place.
		go.SetActive(false);
		go.layer = 11;
		go.transform.position = position;
		go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>();
		go.AddComponent<AudioListener>();

		// Body parts nest as BodyParts/outerHolder/birdHolder, with the hat and wheel holders and
		// the four material parts directly under birdHolder.
		GameObject holder = Child(Child(Child(go, "BodyParts"), "outerHolder"), "birdHolder");
		Child(holder, "hatholder");
		Child(holder, "wheelholder");
		foreach (string part in new string[] { "bird_body__GF", "bird_neck_root__RH", "bird_belt__GF", "bird_head_root__RH" }) {
			// Each part gets its own new Material as its sharedMaterial.
			Child(holder, part).AddComponent<MeshRenderer>().sharedMaterial = new Material();
		}
		GameObject bodyTrigger = Child(go, "bodyTrigger");
		bodyTrigger.layer = 11;
		// Centred one unit up with radius 1, the trigger spans from the bird's origin to two units
		// above it.
		SphereCollider body = bodyTrigger.AddComponent<SphereCollider>();
		body.isTrigger = true;
		body.center = Vector3.up;
		body.radius = 1f;

		// Added in array order, all before BirdMaterialController, GameScore and PlayerBirdScript.
		foreach (System.Type part in new System.Type[] { typeof(InputButtons), typeof(BirdAnimationController), typeof(BirdAudioController), typeof(BirdBoosterParameters),
				typeof(BirdStateBobopultLaunched), typeof(BirdStateWheels), typeof(BirdStateAir), typeof(BirdStateFreezed), typeof(BirdStateDead), typeof(BirdStateGoal), typeof(BirdStateInvisible) }) {
			go.AddComponent(part);
		}
		BirdMaterialCollectionSerializable freeze = new BirdMaterialCollectionSerializable();
		// The collection holds a single Freeze entry.
		freeze.materialType = BirdMaterialController.MaterialType.Freeze;
		freeze.materialBody = new Material();
		go.AddComponent<BirdMaterialController>().materialCollectionArray = new BirdMaterialCollectionSerializable[] { freeze };
		GameScore score = go.AddComponent<GameScore>();
		// The floating-text prefabs are registered assets, so they can also be found in
		// Engine.Resources under Prefabs/.
		score.scoreGemPrefab = Prefab("ScoreGem");
		score.scoreIcecubePrefab = Prefab("ScoreIcecube");
		score.scorePenguinKillPrefab = Prefab("ScorePenguin");
		score.scoreGoalTentPrefabs = new List<GameObject> { Prefab("ScoreGoal") };
		score.scoreGoalGemParPrefab = Prefab("ScoreGemPar");
		score.scoreGoalTimeParPrefab = Prefab("ScoreTimePar");
		PlayerBirdScript script = go.AddComponent<PlayerBirdScript>();
		go.SetActive(true);
		return script;
	}

	// ------------------------------------------ The HUD scene

	protected IngameGUIUpdate hud;
	/// <summary>
	/// Filled inside the HUD builder together with hud; null until the HUD scene loads.
	/// </summary>
	protected UIButtonTextureSwap rightButton, leftButton, flyButton, nitroButton;
	protected GameObject hudPanel;

	/// <summary>
	/// Registers the HUD's scene (MasterGUIController loads it additively): an orthographic UI
	/// camera far from the level, one world unit a pixel, so a touch at a button's screen point
	/// hits that button's collider; the panel with IngameGUIUpdate and all its parts.
	/// </summary>
	protected void RegisterHudScene()
	{
		// This only stores the builder, which runs when the game loads HUD (IngameGUI).
		Engine.Scenes["HUD (IngameGUI)"] = delegate() {
			GameObject root = new GameObject("HUD");
			// The root stays inactive until every part and reference below is set.
			root.SetActive(false);
			GameObject cam = Child(root, "Camera");
			// At x 10000 the HUD sits far from the level's objects; the panel at z 0 is ten units
			// in front of the camera.
			cam.transform.position = new Vector3(10000f, 0f, -10f);
			Camera camera = cam.AddComponent<Camera>();
			camera.orthographic = true;
			// Orthographic size is half the view height in world units, so Screen.height / 2 gives
			// one unit per pixel: a button 250 units left of the panel's centre appears 250 pixels
			// left of the screen centre.
			camera.orthographicSize = Screen.height / 2f;
			cam.AddComponent<UICamera>();
			hudPanel = Child(cam, "HUD Panel");
			// ScreenPointOf subtracts this same x 10000 from button positions, so the two values
			// have to change together.
			hudPanel.transform.position = new Vector3(10000f, 0f, 0f);

			GameObject animate = Child(cam, "GUIAnimate");
			animate.AddComponent<GUIAnimate>();
			GUIAnimateLitku litku = animate.AddComponent<GUIAnimateLitku>();
			litku.target = Child(hudPanel, "LitkuMeter");
			litku.target.transform.localPosition = new Vector3(450f, 350f, 0f);
			litku.litkuFromIceCube = Asset("litku_sprite");
			litku.litkuFromIceCube.AddComponent<UISprite>();

			IngameGUIUpdate gui = hudPanel.AddComponent<IngameGUIUpdate>();
			gui.upperLeftControls = Widget(hudPanel, "UpperLeft");
			gui.upperRightControls = Widget(hudPanel, "UpperRight");
			gui.boosterRack = Child(hudPanel, "BoosterRack");
			gui.boosterRackHideAnimation = Clips(gui.boosterRack, "rack_hide");
			gui.boosterGridScript = gui.boosterRack.AddComponent<BoosterGridScript>();
			gui.ingameMeters = Widget(hudPanel, "Meters");
			gui.leftControlsTip = Widget(hudPanel, "LeftTip");
			gui.rightControlsTip = Widget(hudPanel, "RightTip");
			gui.flyTip = Widget(hudPanel, "FlyTip");
			gui.starsTip = Widget(hudPanel, "StarsTip");
			gui.boostersTip = Widget(hudPanel, "BoostersTip");
			gui.bobopultTip = Widget(hudPanel, "BobopultTip");
			gui.tryBoostersTip = Widget(hudPanel, "TryBoostersTip");
			gui.needFuelTip = Widget(hudPanel, "NeedFuelTip");
			gui.mostPopularBoosterTip = Widget(hudPanel, "PopularTip");
			gui.howToPlayButton = Widget(hudPanel, "HowToPlay");
			gui.howToPlayDialog = Add<DialogParameters>(hudPanel, "HowToPlayDialog");
			gui.levelInfoDisplayController = Add<LevelInfoDisplayController>(hudPanel, "LevelInfo");
			gui.levelInfoDisplayController.dragAnimation = Widget(gui.levelInfoDisplayController.gameObject, "Drag");
			gui.pauseContinuePanel = Child(hudPanel, "PauseContinue");
			gui.pauseContinue2 = Widget(gui.pauseContinuePanel, "2");
			gui.pauseContinue1 = Widget(gui.pauseContinuePanel, "1");
			gui.pauseContinueGo = Widget(gui.pauseContinuePanel, "Go");
			gui.pauseMenuBackground = Add<UITexture>(hudPanel, "PauseBackground");
			gui.objectsToHideForTutorial = new GameObject[0];
			// Panel pixel offsets: Left at -400 and Right at -250 on the left half, Nitro at 250
			// and Fly at 400 on the right, all 300 below the centre.
			rightButton = gui.rightButton = Button(hudPanel, "Right", new Vector2(-250f, -300f));
			leftButton = gui.leftButton = Button(hudPanel, "Left", new Vector2(-400f, -300f));
			flyButton = gui.flyButton = Button(hudPanel, "Fly", new Vector2(400f, -300f));
			nitroButton = gui.nitroButton = Button(hudPanel, "Nitro", new Vector2(250f, -300f));
			// The HUD gets the same colliders that the buttons carry.
			gui.rightButtonCollider = rightButton.collider;
			gui.leftButtonCollider = leftButton.collider;
			gui.flyButtonCollider = flyButton.collider;
			gui.nitroButtonCollider = nitroButton.collider;
			gui.goalIndicator = Widget(hudPanel, "Goal");
			gui.goalIndicatorGray = Widget(gui.goalIndicator, "Gray");
			gui.goalIndicatorGold = Widget(gui.goalIndicator, "Gold");
			gui.gemIndicator = Widget(hudPanel, "Gem");
			gui.gemIndicatorGray = Widget(gui.gemIndicator, "Gray");
			gui.gemIndicatorGold = Widget(gui.gemIndicator, "Gold");
			gui.timeIndicator = Widget(hudPanel, "Time");
			gui.timeIndicatorGray = Widget(gui.timeIndicator, "Gray");
			gui.timeIndicatorGold = Widget(gui.timeIndicator, "Gold");
			gui.timeIndicatorGoldInStart = true;
			gui.tokensLabel = Add<UILabel>(hudPanel, "Tokens");
			gui.timerLabel = Add<UILabel>(hudPanel, "Timer");
			gui.ingameScoreUpdateScript = Add<IngameScoreUpdate>(hudPanel, "Score");
			// The score label sits on the same object as IngameScoreUpdate.
			gui.ingameScoreUpdateScript.scoreLabel = gui.ingameScoreUpdateScript.gameObject.AddComponent<UILabel>();
			gui.litkuPriceInButton = Add<UILabel>(nitroButton.gameObject, "Price");
			gui.topLeftHideAnimation = Clips(gui.upperLeftControls, "top_left_hide");
			gui.topRightHideAnimation = Clips(gui.upperRightControls, "top_right_hide");
			hud = gui;
			root.SetActive(true);
		};
	}

	/// <summary>
	/// A control button: its three state sprites, its collider (its own and the HUD's) and the
	/// holder animation with the hide, notice and continuous notice clips.
	/// </summary>
	UIButtonTextureSwap Button(GameObject parent, string name, Vector2 pixelOffset)
	{
		GameObject go = Child(parent, name);
		// Layer 5 with a 100 by 100 box: at one unit per pixel, a touch hits when it is within 50
		// pixels of the button's point on both axes.
		go.layer = 5;
		go.transform.localPosition = new Vector3(pixelOffset.x, pixelOffset.y, 0f);
		go.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
		UIButtonTextureSwap button = go.AddComponent<UIButtonTextureSwap>();
		button.upState = Add<UISprite>(go, "Up");
		button.upState.spriteName = "btn_" + name + ".up";
		button.downState = Add<UISprite>(go, "Down");
		button.downState.spriteName = "btn_" + name + ".down";
		button.disabledState = Add<UISprite>(go, "Disabled");
		button.disabledState.spriteName = "btn_" + name + ".disabled";
		// hide becomes the default clip, as the first name given to Clips.
		button.buttonHolderAnimation = Clips(go, "hide", "notice", "continuous");
		button.hideMovementButtonClip = button.buttonHolderAnimation.GetClip("hide");
		button.noticeMovementButtonClip = button.buttonHolderAnimation.GetClip("notice");
		button.continuousNoticeMovementButtonClip = button.buttonHolderAnimation.GetClip("continuous");
		return button;
	}

	/// <summary>
	/// The screen point of a HUD button, where a finger on it touches.
	/// </summary>
	protected static Vector2 ScreenPointOf(UIButtonTextureSwap button)
	{
		// Example: Right at panel offset (-250, -300) maps to (Screen.width / 2 - 250,
		// Screen.height / 2 - 300); this holds only while the panel sits at (10000, 0) and the
		// camera keeps one unit per pixel.
		Vector3 offset = button.transform.position - new Vector3(10000f, 0f, 0f);
		return new Vector2(Screen.width / 2f + offset.x, Screen.height / 2f + offset.y);
	}

	/// <summary>
	/// The fingers on the screen now, each on a HUD button.
	/// </summary>
	protected static void Touch(params UIButtonTextureSwap[] buttons)
	{
		// Finger IDs follow argument order from 0, and each finger is Stationary, as if held down.
		Touch[] touches = new Touch[buttons.Length];
		for (int i = 0; i < buttons.Length; i++) {
			touches[i].fingerId = i;
			touches[i].position = ScreenPointOf(buttons[i]);
			touches[i].phase = TouchPhase.Stationary;
		}
		// Replaces all touches at once, so calling Touch() with no buttons lifts every finger.
		Input.touches = touches;
	}

	/// <summary>
	/// Starts the level as the level's start does (MasterGUIController.LevelStarted shows the HUD
	/// and calls its OnLevelStart) and steps until the HUD has started it.
	/// </summary>
	protected void StartLevelWithHud()
	{
		RegisterHudScene();
		MasterGUIController.Instance.LevelStarted();
		// Stops at level_bobopult or after 20 steps, whichever comes first, and does not report
		// which.
		for (int i = 0; i < 20 && BBStateMachine.CurrentState != "level_bobopult"; i++) {
			Engine.Step();
		}
	}

	protected static GameObject Widget(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<UIWidget>();
		return go;
	}

	/// <summary>
	/// An Animation with clips of those names, 0.5 s each; the first is its default clip.
	/// </summary>
	protected static Animation Clips(GameObject go, params string[] names)
	{
		// Each clip lasts 0.5 s, and only the first name becomes animation.clip, since later names
		// find it already set.
		Animation animation = go.AddComponent<Animation>();
		foreach (string name in names) {
			AnimationClip clip = Clip(animation, name, 0.5f);
			if (animation.clip == null) animation.clip = clip;
		}
		return animation;
	}

	// ------------------------------------------ The level-cleared scene

	protected LevelClearedGUIScript cleared;

	/// <summary>
	/// Registers the level-cleared panel's scene (MasterGUIController loads it additively when the
	/// level is completed) with LevelClearedGUIScript and all its parts, and the speech popup that
	/// shows its no-internet note.
	/// </summary>
	protected void RegisterLevelClearedScene()
	{
		// Stored for the additive load on level completion; cleared is set only when this builder
		// runs.
		Engine.Scenes["LevelClearedPanel (IngameGUI)"] = delegate() {
			GameObject root = new GameObject("LevelClearedPanel");
			root.SetActive(false);
			GameObject panel = Child(Child(Child(root, "Camera"), "Anchor"), "LevelClearedPanel");
			LevelClearedGUIScript gui = panel.AddComponent<LevelClearedGUIScript>();
			gui.background = Add<UISprite>(panel, "Background");
			gui.scoreListObject = Child(panel, "ScoreList");
			gui.movingMainContentObject = Child(panel, "MainContent");
			gui.movingSideBarObject = Child(panel, "SideBar");
			gui.movingBottomLeftBarObject = Child(panel, "BottomLeft");
			gui.movingBottomRightBarObject = Child(panel, "BottomRight");
			gui.replayTvContent = Child(panel, "ReplayTV").transform;
			gui.replayTVController = gui.replayTvContent.gameObject.AddComponent<ReplayTVController>();
			gui.triStarTimeBonus = Widget(panel, "TriStarBonus");
			gui.triStarTimeBonusText = Add<UILabel>(gui.triStarTimeBonus, "Text");
			GameObject banner = Child(panel, "PersonalBest");
			LevelClearedBannerScript bannerScript = banner.AddComponent<LevelClearedBannerScript>();
			bannerScript.levelClearedGuiScript = gui;
			bannerScript.bannerWidget = Add<UIWidget>(banner, "Banner");
			// The banner widget starts inactive, so seeing it active means the screen showed a
			// personal best.
			bannerScript.bannerWidget.gameObject.SetActive(false);
			bannerScript.launchFireSprayButton = Add<UIButton>(banner, "FireSpray");
			bannerScript.raisingSparkles = Particles(banner, "Sparkles");
			bannerScript.shootingConfettiParticles = Particles(banner, "Confetti");
			bannerScript.fallingConfettiParticles = Particles(banner, "FallingConfetti");
			gui.personalBestBannerScript = bannerScript;
			gui.indicators = Child(panel, "Indicators");
			gui.goalIndicator = Widget(gui.indicators, "Goal");
			gui.gemIndicator = Widget(gui.indicators, "Gem");
			gui.timeIndicator = Widget(gui.indicators, "Time");
			gui.goalIndicatorIcons = Widget(gui.goalIndicator, "Icons");
			gui.gemIndicatorIcons = Widget(gui.gemIndicator, "Icons");
			gui.timeIndicatorIcons = Widget(gui.timeIndicator, "Icons");
			gui.gemIndicatorActive = Widget(gui.gemIndicator, "Active");
			gui.gemIndicatorInactive = Widget(gui.gemIndicator, "Inactive");
			gui.timeIndicatorActive = Widget(gui.timeIndicator, "Active");
			gui.timeIndicatorInactive = Widget(gui.timeIndicator, "Inactive");
			gui.scoreText = Add<BitmapNumberDisplay>(panel, "Score");
			gui.scoreText.digits = new UISprite[6];
			// Six digit sprites, each a child named Digit0 to Digit5.
			for (int i = 0; i < 6; i++) gui.scoreText.digits[i] = Child(gui.scoreText.gameObject, "Digit" + i).AddComponent<UISprite>();
			// score_0 serves as the zero sprite for both the number display and the player bitmap;
			// friends use friend_0.
			gui.scoreText.zeroSpriteName = gui.bitmap0spriteNamePlayer = "score_0";
			gui.bitmap0spriteNameFriend = "friend_0";
			// Four general fireworks, plus three each for the star and diamond icons.
			gui.fireWorks = new ParticleSystem[4];
			gui.threeDeeStarFireWorks = new ParticleSystem[3];
			gui.threeDeeDiamondFireWorks = new ParticleSystem[3];
			for (int i = 0; i < 4; i++) gui.fireWorks[i] = Particles(panel, "Firework" + i);
			for (int i = 0; i < 3; i++) {
				gui.threeDeeStarFireWorks[i] = Particles(panel, "StarFirework" + i);
				gui.threeDeeDiamondFireWorks[i] = Particles(panel, "DiamondFirework" + i);
			}
			gui.scoreBreakDownScript = Add<ScoreBreakDownScript>(panel, "Breakdown");
			gui.scoreBreakDownScript.icon = Widget(gui.scoreBreakDownScript.gameObject, "Icon");
			gui.scoreBreakDownScript.popup = Widget(gui.scoreBreakDownScript.gameObject, "Popup");
			gui.scoreBreakDownScript.totalLabel = Add<UILabel>(gui.scoreBreakDownScript.popup, "Total");
			gui.buttonsTransform = Child(panel, "Buttons").transform;
			gui.scoreSidebar = ScoreSidebar(panel);
			gui.noInternetNotification = Add<SpeechPopupParameters>(panel, "NoInternet");
			gui.noInternetNotification.popupText = "No internet connection";
			gui.gemsText = Add<UILabel>(panel, "Gems");
			gui.timeText = Add<UILabel>(panel, "Time");
			gui.buttonRestart = Add<UIButton>(gui.buttonsTransform.gameObject, "Restart");
			gui.buttonLevelSelection = Add<UIButton>(gui.buttonsTransform.gameObject, "LevelSelection");
			Child(gui.buttonLevelSelection.gameObject, "Treasure Notification");
			gui.buttonNextLevel = Add<UIButton>(gui.buttonsTransform.gameObject, "NextLevel");
			gui.buttonShare = Add<UIButton>(panel, "Share");
			gui.buttonShop = Add<UIButton>(panel, "Shop");
			gui.tipNewTreasure = Widget(panel, "TipTreasure");
			gui.tipRestart = Widget(panel, "TipRestart");
			gui.tipLevelSelection = Widget(panel, "TipLevelSelection");
			gui.tipNextLevel = Widget(panel, "TipNextLevel");
			// All four tips start hidden, so an active one means the screen turned it on.
			foreach (GameObject tip in new GameObject[] { gui.tipNewTreasure, gui.tipRestart, gui.tipLevelSelection, gui.tipNextLevel }) tip.SetActive(false);
			GameObject spinner = Child(panel, "RotatingBird");
			// The rotating bird gets the same BodyParts/outerHolder/birdHolder chain as the player
			// bird, and the next line finds birdHolder again by path to add the hat holder.
			Child(Child(Child(Child(spinner, "BodyParts"), "outerHolder"), "birdHolder"), "wheelholder");
			Child(spinner.transform.Find("BodyParts/outerHolder/birdHolder").gameObject, "hatholder");
			gui.rotatingBirdAppearanceController = spinner.AddComponent<BirdAppearanceController>();
			gui.rotatingBirdAppearanceController.birdBodyMeshPrefab = Asset("bird_body");
			gui.rotatingBirdAppearanceController.birdBodyParent = spinner.transform.Find("BodyParts/outerHolder/birdHolder");
			spinner.AddComponent<BirdAnimationController>();
			gui.rotatingBirdSpinnerScript = spinner.AddComponent<GearShopBirdSpinner>();
			gui.levelCleared3DStars = Add<LevelCleared3DStars>(panel, "Stars");
			// Three star items under Stars, each with star, missing and diamond children; the
			// tests read each item's icon.
			for (int i = 0; i < 3; i++) {
				GameObject star = Child(gui.levelCleared3DStars.gameObject, "Star" + i);
				LevelCleared3DStar item = star.AddComponent<LevelCleared3DStar>();
				item.star = Child(star, "Star");
				item.missing = Child(star, "Missing");
				item.diamond = Child(star, "Diamond");
			}
			cleared = gui;
			root.SetActive(true);
		};
		// Built at registration, outside the scene builder, and kept over level loads, so the
		// popup already exists when the level-cleared screen shows its note.
		BuildSpeechPopup();
	}

	/// <summary>
	/// The level-cleared screen's score list, with the list item prefab.
	/// </summary>
	UIScoreSidebar ScoreSidebar(GameObject parent)
	{
		GameObject go = Child(parent, "ScoreSidebar");
		UIScoreSidebar sidebar = go.AddComponent<UIScoreSidebar>();
		sidebar.scrollableList = Add<UIScrollView>(go, "List");
		sidebar.listContent = Child(sidebar.scrollableList.gameObject, "Content").transform;
		sidebar.generatingInfo = Widget(go, "Generating");
		sidebar.levelNumber = Add<UILabel>(go, "LevelNumber");
		sidebar.levelName = Add<UILabel>(go, "LevelName");
		// Five list items per page.
		sidebar.itemCountPerPage = 5;
		sidebar.runningInLevelCleared = true;
		sidebar.allowClickingUsers = true;
		// The score list item prefab is a registered asset with its own three labels.
		GameObject item = Asset("score_list_item");
		PlayerScoreListItem itemScript = item.AddComponent<PlayerScoreListItem>();
		itemScript.positionLabel = Add<UILabel>(item, "Position");
		itemScript.nameLabel = Add<UILabel>(item, "Name");
		itemScript.scoreLabel = Add<UILabel>(item, "Score");
		sidebar.scoreListPlayerPrefab = item;
		return sidebar;
	}

	protected static ParticleSystem Particles(GameObject parent, string name)
	{
		return Child(parent, name).AddComponent<ParticleSystem>();
	}

	protected SpeechPopupController speechPopup;

	/// <summary>
	/// The speech popup of the game's GUI, kept over level loads.
	/// </summary>
	void BuildSpeechPopup()
	{
		GameObject root = new GameObject("SpeechPopup");
		root.SetActive(false);
		// Kept over level loads, so the same popup stays in speechPopup across scene changes.
		Object.DontDestroyOnLoad(root);
		SpeechPopupController popup = root.AddComponent<SpeechPopupController>();
		popup.visibilityToggleGO = Child(root, "Visibility");
		popup.speechPopup = Child(popup.visibilityToggleGO, "Popup");
		popup.bubbleMirrorable = Child(popup.speechPopup, "Mirrorable");
		popup.bubbleSprite = Add<UISprite>(popup.bubbleMirrorable, "Bubble");
		popup.bubbleLabel = Add<UILabel>(popup.bubbleMirrorable, "Text");
		popup.continueLabelHolder = Child(popup.bubbleMirrorable, "Continue");
		popup.continueLabel = popup.continueLabelHolder.AddComponent<UILabel>();
		popup.yesNoHolder = Widget(popup.bubbleMirrorable, "YesNo");
		popup.yesButton = Child(popup.yesNoHolder, "Yes");
		popup.noButton = Child(popup.yesNoHolder, "No");
		popup.sideSprite = Add<UISprite>(popup.bubbleMirrorable, "Side");
		popup.sideSpriteHolder = popup.sideSprite.gameObject;
		popup.headHolder = Child(popup.speechPopup, "Head");
		popup.professorHeadRoot = Child(popup.headHolder, "Professor");
		popup.generalHeadRoot = Child(popup.headHolder, "General");
		popup.boboHeadRoot = Child(popup.headHolder, "Bobo");
		popup.maxineHeadRoot = Child(popup.headHolder, "Maxine");
		// popup_appear is the default clip; both clips are then handed to the controller.
		Animation clips = Clips(popup.speechPopup, "popup_appear", "popup_disappear");
		popup.animationManager = popup.speechPopup.AddComponent<EQEQAnimationManager>();
		popup.appearAnimation = clips.GetClip("popup_appear");
		popup.disappearAnimation = clips.GetClip("popup_disappear");
		popup.prewarmAnimations = new Animation[0];
		// Text appears at 40 characters per second.
		popup.charactersPerSecond = 40f;
		speechPopup = popup;
		root.SetActive(true);
	}

	/// <summary>
	/// A gem as the level holds it: GemScript with its audio, its GemAnimation3 rotator, its mesh
	/// (two materials, for the group highlight swap) and its highlight animation.
	/// </summary>
	protected static GemScript Gem(string name, Vector3 position, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		// Built inactive, with the parent set before the position, so position is in world space
		// whatever the parent; all parts are wired before activation.
		go.SetActive(false);
		if (parent != null) go.transform.parent = parent;
		go.transform.position = position;
		GemScript gem = go.AddComponent<GemScript>();
		gem.gemAudioScript = go.AddComponent<GemAudio>();
		GameObject mesh = Child(go, "Mesh");
		gem.gemMeshRenderer = mesh.AddComponent<MeshRenderer>();
		// Two materials on the mesh renderer, for the highlight swap.
		gem.gemMeshRenderer.materials = new Material[] { new Material(), new Material() };
		gem.gemGroupHilite = Clips(mesh, "gem_group_hilite");
		GameObject animation = Child(go, "Animation");
		gem.gemAnimationScript = animation.AddComponent<GemAnimation3>();
		// The rotator keeps a back-reference to its own GemScript.
		gem.gemAnimationScript.gemScript = gem;
		gem.gemAnimationScript.rotator = Child(animation, "Rotator");
		// Only the mesh is hidden on pickup.
		gem.hideOnPickupArr = new GameObject[] { mesh };
		go.SetActive(true);
		return gem;
	}

	/// <summary>
	/// A floating score text prefab, an asset registered under Resources.
	/// </summary>
	protected static GameObject Prefab(string name)
	{
		GameObject prefab = Asset(name);
		// A prefab built this way also carries FloatingScoreScript.
		prefab.AddComponent<FloatingScoreScript>();
		return prefab;
	}

	/// <summary>
	/// A prefab: an asset registered under Resources (add its components after this).
	/// </summary>
	protected static GameObject Asset(string name)
	{
		GameObject prefab = new GameObject(name);
		// Registered under Prefabs/ plus the name, for example Prefabs/ScoreGem.
		Engine.Resources["Prefabs/" + name] = prefab;
		return prefab;
	}

	protected static T Add<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
	}

	protected static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		// Parent first, then local position zero, so the child sits exactly on its parent until
		// the caller moves it.
		child.transform.parent = parent.transform;
		child.transform.localPosition = Vector3.zero;
		return child;
	}

	/// <summary>
	/// Presses or releases a control button as the HUD's touch handling does.
	/// </summary>
	protected void Press(InputButtons.ControlButton button, bool down)
	{
		// Goes straight to the bird's InputButtons, skipping touches and the HUD.
		bird.inputControls.UpdateButtonState(button, down);
	}

	/// <summary>
	/// Steps until the bird is in the state, at most the frames given; false if it never got there.
	/// </summary>
	protected bool StepUntil(BirdState state, int maxFrames = 600)
	{
		// Checks before each step, so a bird already in the state costs no frame; the final
		// recheck returns true even when the state is reached on the last allowed frame.
		for (int i = 0; i < maxFrames && bird.birdState != state; i++) {
			Engine.Step();
		}
		return bird.birdState == state;
	}
}
