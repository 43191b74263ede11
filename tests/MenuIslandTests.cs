/*
 * Builds the beacon island scene and the main menu UI in code, registers the builders in
 * Engine.Scenes, opens the island through MasterGUIController, and drives it with screen taps and
 * engine steps. The tests crank the generator and check fuel, the timer sign, crates from the
 * player and from followed users, the meter's drain, the cooldown, and a full tent. State is
 * shared through PlayerData, ProductManager, UserInfoCache and the Mixpanel.Sent log. OpenIsland
 * must run before the other helpers, and StartAtTheGenerator must run before TapScreen can hit the
 * generator.
 */
using UnityEngine;
using Xunit;
using static MenuParts;

public class MenuIslandTests : GameTest
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this setup runs before every test.
	/// </summary>
	public MenuIslandTests()
	{
		StoreListsEveryCoinPack();
	}

	static Transform Node(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		return go.transform;
	}

	static GameObject ClickArea(string name, Vector3 position)
	{
		GameObject go = Node(name, position).gameObject;
		// A 4 x 4 collider gives taps something to hit; the generator's area is the one a
		// centre-screen tap reaches once the camera has moved.
		go.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
		return go;
	}

	static TextMesh Text(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		// The TextMesh gets a renderer, whose bounds the friend test measures.
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<TextMesh>();
	}

	// The island bird prefab: the dressed bird with its animations and name sign.
	static GameObject BirdPrefab()
	{
		BirdAppearanceController bac = Bird("IslandBird");
		GameObject bird = bac.gameObject;
		// The active bird is registered as the prefab; the island spawns copies of it, found later
		// as "IslandBird(Clone)".
		Engine.Resources["test/IslandBird"] = bird;
		IslandBirdScript script = bird.AddComponent<IslandBirdScript>();
		script.outerHolder = bird.transform.Find("BodyParts/outerHolder");
		script.birdAnimationController = bird.AddComponent<BirdAnimationController>();
		script.nameTextMesh = Text(bird, "Name");
		// The name sign starts hidden; the friend test expects it shown on a friend's bird.
		script.nameTextMesh.gameObject.SetActive(false);
		bird.SetActive(true);
		return bird;
	}

	// The parachute crate prefab: the crate, its parachute, the sender sign and the floating texts.
	static GameObject CratePrefab()
	{
		GameObject crate = Prefab("test/Crate");
		BeaconIsland_ContainerFrameScript frame = crate.AddComponent<BeaconIsland_ContainerFrameScript>();
		frame.containerObject = Child(crate, "Crate");
		frame.parachuteObject = Child(crate, "Parachute");
		GameObject info = Child(crate, "SenderInfo");
		frame.senderInfoScript = info.AddComponent<BeaconIsland_CF_SenderInfoScript>();
		frame.senderInfoScript.senderNickText = Text(info, "Nick");
		frame.senderInfoScript.litkuText = Text(info, "Litku");
		GameObject floating = Child(crate, "FloatingText");
		frame.floatingTextScript = floating.AddComponent<BeaconIsland_CF_FloatingTextScript>();
		frame.floatingTextScript.floatingAddNormal = Child(floating, "AddNormal");
		frame.floatingTextScript.floatingAddFull = Child(floating, "AddFull");
		frame.floatingTextScript.floatingBounceAway = Child(floating, "BounceAway");
		// Each floating text gets its own material and starts hidden, so Shown reports only the
		// texts the crate turns on.
		foreach (Transform t in floating.transform) {
			t.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material();
			t.gameObject.SetActive(false);
		}
		return crate;
	}

	// The beacon island scene: the camera rig and its nodes, the generator with its timer sign,
	// the click areas, the tent, the friend birds' field and the island's main script.
	static void BuildIsland()
	{
		GameObject root = new GameObject("BeaconIsland");
		// The root stays inactive until every field is wired, so no island script wakes
		// half-built.
		root.SetActive(false);
		BeaconIsland_MainScript main = root.AddComponent<BeaconIsland_MainScript>();
		// This name matches the Engine.Scenes key that BuildMainMenu is registered under.
		main.uiSceneName = "MainMenuUI";
		main.birdPrefab = BirdPrefab();
		// The player bird is expected to stand exactly on this marker once the island opens.
		main.birdMarker = Node("BirdMarker", new Vector3(-3, 0, 12));
		main.generatorClickArea = ClickArea("GeneratorClickArea", new Vector3(0, 5, 10));
		main.balloonSignClickArea = ClickArea("BalloonSign", new Vector3(40, 5, 10));
		main.tentShopClickArea = ClickArea("TentShop", new Vector3(-40, 5, 10));
		main.generatorAnimation = root.AddComponent<Animation>();
		main.missionsSignAnimation = Child(root, "MissionsSign").AddComponent<Animation>();
		main.tutorialScript = Add<BeaconIsland_TutorialScript>(root, "Tutorial");

		GameObject holder = new GameObject("CameraHolder");
		GameObject zHolder = Child(holder, "ZPosition");
		zHolder.AddComponent<Animation>();
		GameObject rotHolder = Child(zHolder, "Rotation");
		rotHolder.AddComponent<Animation>();
		GameObject camera = Child(rotHolder, "MainCamera");
		// The tag, together with the Camera added below, makes this object what Camera.main
		// returns.
		camera.tag = "MainCamera";
		camera.AddComponent<Animation>();
		BeaconIsland_CameraScript cam = Add<BeaconIsland_CameraScript>(root, "Camera");
		cam.mainScript = main;
		cam.cameraHolder = holder.transform;
		cam.mainCamera = camera.AddComponent<Camera>();
		cam.cameraZPositionAnimationHolder = zHolder;
		cam.cameraRotationAnimationHolder = rotHolder;
		cam.startNode = Node("StartNode", new Vector3(0, 8, -20));
		cam.generatorNode = Node("GeneratorNode", new Vector3(0, 5, 0));
		cam.balloonNode = Node("BalloonNode", new Vector3(30, 5, 0));
		// A linear curve keeps the camera's intro move even, which helps step counts stay
		// predictable.
		cam.introLevelMoveEase = AnimationCurve.Linear(0, 0, 1, 1);
		cam.moveToGeneratorSpeed = 2f;
		cam.moveToBalloonSpeed = 1f;
		main.cameraScript = cam;

		GameObject generatorGo = Child(root, "Generator");
		BeaconIsland_GeneratorScript generator = generatorGo.AddComponent<BeaconIsland_GeneratorScript>();
		generator.mainScript = main;
		generator.tutorialScript = main.tutorialScript;
		generator.containerFramePrefab = CratePrefab();
		generator.tapSign = Child(generatorGo, "TapSign");
		generator.tapSign.AddComponent<BeaconIsland_TapSign>().generatorScript = generator;
		generator.tapSign.SetActive(false);
		generator.antennaAnimation = Child(generatorGo, "Antenna").AddComponent<Animation>();
		generator.antennaAnimation.gameObject.SetActive(false);
		generator.powerMeterLevelTransform = Child(generatorGo, "PowerMeter").transform;
		generator.crankRotatorTransform = Child(generatorGo, "Crank").transform;
		GameObject timerGo = Child(root, "TimerSign");
		generator.timerSignScript = timerGo.AddComponent<BeaconIsland_TimerSign>();
		generator.timerSignScript.generatorScript = generator;
		generator.timerSignScript.timerText = Text(timerGo, "Time");
		timerGo.SetActive(false);
		generator.friendBirdsScript = Add<BeaconIsland_FriendBirdsScript>(root, "FriendBirds");
		generator.friendBirdsScript.mainScript = main;
		generator.friendBirdsScript.startPoint = Node("FriendsStart", new Vector3(0, 0, 20));
		main.generatorScript = generator;

		GameObject tentGo = Child(root, "Tent");
		TentStartScript tent = tentGo.AddComponent<TentStartScript>();
		tent.tentAnimationsScript = tentGo.AddComponent<TentAnimationsScript>();
		tent.tentMarker = Child(tentGo, "TentMarker").transform;
		tent.tentModel = new[] { Prefab("test/Tent") };
		tent.flagModel = new[] { Prefab("test/Flag") };
		tent.stuffModels = new GameObject[0];
		tent.stuffMarkers = new Transform[0];
		tent.particlesMarker = new Transform[0];
		tent.tentWaveAnim = new[] { new AnimationClip() };
		tent.tentJumpAnim = new[] { new AnimationClip() };
		tent.flagPoleRoot = "FlagPole";
		main.tentStartScript = tent;

		// The sign stands at the scene root, outside the island's hierarchy.
		new GameObject("InviteFriendSign").AddComponent<InviteFriend>();
		root.SetActive(true);
	}

	// The main menu's screen, loaded additively over the island.
	static void BuildMainMenu()
	{
		GameObject root = new GameObject("MainMenu");
		// The menu root also stays inactive until its meters and labels are wired.
		root.SetActive(false);
		MainMenuController menu = root.AddComponent<MainMenuController>();
		menu.missionsButton = Child(root, "MissionsButton");
		TentFuelMeterScript meter = Add<TentFuelMeterScript>(root, "TentFuelMeter");
		meter.visibleContent = Add<UIWidget>(meter.gameObject, "Content");
		meter.fuelFill = Add<UISprite>(meter.visibleContent.gameObject, "Fill");
		meter.fuelAmount = Add<UILabel>(meter.visibleContent.gameObject, "Amount");
		meter.upgradeButton = Child(meter.gameObject, "Upgrade");
		menu.tentFuelMeterScript = meter;
		menu.newLitkuMeter = Add<LitkuMeter>(root, "LitkuMeter");
		menu.newLitkuMeter.amountLabel = Add<UILabel>(menu.newLitkuMeter.gameObject, "Amount");
		root.SetActive(true);
	}

	static BeaconIsland_MainScript OpenIsland()
	{
		// Scenes are delegates the engine calls on load; 200 steps let the island, the menu and
		// the intro fade finish.
		Engine.Scenes["Beacon_Island"] = BuildIsland;
		Engine.Scenes["MainMenuUI"] = BuildMainMenu;
		MasterGUIController.Instance.ShowBeaconIsland(MasterGUIController.ComingToBeaconIslandFrom.AppLoaded);
		Engine.Step(200);
		// FindObjectOfType gives null when no main script was built, which the first test asserts
		// against.
		return (BeaconIsland_MainScript)Object.FindObjectOfType(typeof(BeaconIsland_MainScript));
	}

	// A tap in the middle of the screen, where the generator stands once the camera is there.
	static void TapScreen()
	{
		// Integer division keeps the point on a whole pixel at the screen centre.
		Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		// A tap spans two steps: the button is down for one step and up on the next.
		Input.SetMouseButton(0, true);
		Engine.Step();
		Input.SetMouseButton(0, false);
		Engine.Step();
	}

	static MainMenuController Menu { get { return MainMenuController.Instance; } }

	static void StartAtTheGenerator()
	{
		// Start moves the camera to the generator, and 60 steps let the move end.
		Menu.onClickStart();
		Engine.Step(60);
	}

	static IslandBirdScript PlayerBird()
	{
		return GameObject.Find("/IslandBird(Clone)").GetComponent<IslandBirdScript>();
	}

	/// <summary>
	/// GameObject.Find skips inactive objects, so Shown means active in the hierarchy.
	/// </summary>
	static bool Shown(string path) { return GameObject.Find(path) != null; }

	[Fact]
	public void CrankingTheGeneratorDeliversTheProfessorsFuelAndTheMissionsButtonLeadsToTheLevelMap()
	{
		bool levelMap = false;
		// The map scene's builder only records that it was loaded.
		Engine.Scenes["LevelMap"] = delegate() { levelMap = true; };
		Assert.NotNull(OpenIsland());
		Assert.Equal(0f, FadeBlack.Instance.alpha, 3);
		Assert.Equal(new Vector3(-3, 0, 12), PlayerBird().transform.position);
		Assert.Equal(PlayerData.OwnUser.CurrentHat, PlayerBird().GetComponent<BirdAppearanceController>().GetGearOptions(BirdGearPart.Hat).currentGearName);

		StartAtTheGenerator();
		Assert.True(Shown("/BeaconIsland/Generator/TapSign"));
		// The meter reads as fuel over capacity, starting from nothing.
		Assert.Equal("0 / 500", Menu.tentFuelMeterScript.fuelAmount.text);
		// Five quick taps are enough to activate the beacon.
		for (int i = 0; i < 5; i++) TapScreen();

		Assert.True(Shown("/BeaconIsland/Generator/Antenna"));
		Assert.Equal(100, ProductManager.Instance.AvailableFreeLitku);
		// The cooldown shows four hours, allowing up to ten seconds to pass before the sign is
		// read.
		Assert.Matches("^(4:00:00|3:59:5[0-9])$", GameObject.Find("/BeaconIsland/TimerSign/Time").GetComponent<TextMesh>().text);
		Assert.Equal("+100", GameObject.Find("/Dropping_Containers").GetComponentInChildren<BeaconIsland_CF_SenderInfoScript>().litkuText.text);
		Assert.Equal(BirdAnimationController.MorphAnimation.Excited, PlayerBird().birdAnimationController.currentFeeling);
		// 450 steps let the crate land and its fuel reach the meters.
		Engine.Step(450);

		Assert.Equal("100 / 500", Menu.tentFuelMeterScript.fuelAmount.text);
		Assert.Equal("100", Menu.newLitkuMeter.amountLabel.text);
		Assert.True(Menu.missionsButton.activeSelf);
		Menu.onClickMissions();
		Assert.False(Menu.missionsButton.activeSelf);
		Engine.Step(120);

		Assert.True(levelMap);
		Assert.Contains(Mixpanel.Sent, s => s.StartsWith("SendEvent Beacon island closed"));
		// logged, kept by GameTest, must hold no exception from the whole flow.
		Assert.DoesNotContain(logged, l => l.Contains("Exception"));
	}

	[Fact]
	public void TheMeterDrainsBetweenSlowTapsSoTheyDoNotActivateTheBeacon()
	{
		OpenIsland();
		StartAtTheGenerator();
		Transform meter = GameObject.Find("/BeaconIsland/Generator/PowerMeter").transform;

		TapScreen();
		// One tap fills the meter to 0.6; 120 idle steps drain it to 0.03, so taps 60 steps apart
		// never build up enough to activate the beacon.
		Assert.Equal(0.6f, meter.localScale.z, 3);
		Engine.Step(120);
		Assert.Equal(0.03f, meter.localScale.z, 3);
		for (int i = 0; i < 5; i++) {
			TapScreen();
			Engine.Step(60);
		}
		Assert.False(Shown("/BeaconIsland/Generator/Antenna"));
	}

	[Fact]
	public void ABeaconStillChargingShowsItsTimerAndTheMissionsButtonAtOnce()
	{
		// An activated beacon starts on its cooldown, so the timer and the missions button show at
		// once.
		PlayerData.Instance.SetBeaconActivated();
		OpenIsland();
		StartAtTheGenerator();

		Assert.True(Menu.missionsButton.activeSelf);
		Assert.True(Shown("/BeaconIsland/TimerSign"));
		Assert.False(Shown("/BeaconIsland/Generator/TapSign"));
		Transform crank = GameObject.Find("/BeaconIsland/Generator/Crank").transform;
		TapScreen();
		// The crank still turns during the cooldown, but it grants no fuel.
		Assert.True(Quaternion.Angle(Quaternion.identity, crank.localRotation) > 1f);
		Assert.Equal(0, ProductManager.Instance.AvailableFreeLitku);

		// When the cooldown runs out the generator can be cranked again.
		PlayerData.Instance.beaconActivationFrequency = 0;
		Engine.Step(70);
		Assert.False(Shown("/BeaconIsland/TimerSign"));
		for (int i = 0; i < 5; i++) TapScreen();
		Assert.Equal(100, ProductManager.Instance.AvailableFreeLitku);
	}

	[Fact]
	public void AFriendsCrateFillsTheTentToTheBrimAndBringsTheFriendsBird()
	{
		// Worked example: 350 held, plus 100 from the player's crate and 100 from the followed
		// user's crate, makes 550 against a cap of 500, so 150 is gained and 50 overflows, as the
		// log check below expects.
		ProductManager.Instance.DebugGrantFreeLitku(350);
		UserInfo ann = new UserInfo("ann", "Annabelle the Magnificent Cranker");
		UserInfoCache.Instance.Following.Add(ann);
		OpenIsland();
		StartAtTheGenerator();
		for (int i = 0; i < 5; i++) TapScreen();

		Assert.Equal(500, ProductManager.Instance.AvailableFreeLitku);
		BeaconIsland_CF_SenderInfoScript[] signs = GameObject.Find("/Dropping_Containers").GetComponentsInChildren<BeaconIsland_CF_SenderInfoScript>();
		Assert.Equal(2, signs.Length);
		// The long nickname is cut and ends in "...", so the sign stays within 1.7 units of
		// half-width.
		Assert.EndsWith("...", signs[1].senderNickText.text);
		Assert.True(signs[1].senderNickText.renderer.bounds.extents.x <= 1.7f);
		Assert.Contains(Mixpanel.Sent, l => l.StartsWith("SendEvent Crank turned") && l.Contains("\"followed\":1") && l.Contains("\"gained\":150") && l.Contains("\"overflow\":50"));
		Engine.Step(900);

		Assert.Equal("500 / 500", Menu.tentFuelMeterScript.fuelAmount.text);
		Transform friends = GameObject.Find("/BeaconIsland/FriendBirds").transform;
		Assert.Equal(1, friends.childCount);
		IslandBirdScript friend = friends.GetChild(0).GetComponent<IslandBirdScript>();
		// The object's name holds the full display name, while the sign shows the cleaned-up
		// nickname.
		Assert.Equal("Island Bird (Friend: Annabelle the Magnificent Cranker)", friend.name);
		Assert.Equal(BBMisc.getCleanedUpNickname(ann.displayName), friend.nameTextMesh.text);
		Assert.True(friend.nameTextMesh.gameObject.activeSelf);
		// The friend bird has walked away from its start point by the end of the 900 steps.
		Assert.NotEqual(new Vector3(0, 0, 20), friend.transform.position);
	}

	[Fact]
	public void ACrateForAFullTentBouncesAwayWithoutFuel()
	{
		// The tent starts full, so the crate gains 0 and all 100 overflow; after 300 steps no
		// crate frame is left, and the bounce-away text is showing.
		ProductManager.Instance.DebugGrantFreeLitku(500);
		OpenIsland();
		StartAtTheGenerator();
		for (int i = 0; i < 5; i++) TapScreen();
		Assert.Contains(Mixpanel.Sent, l => l.StartsWith("SendEvent Crank turned") && l.Contains("\"gained\":0") && l.Contains("\"overflow\":100"));

		Engine.Step(300);
		Assert.Empty(GameObject.FindObjectsOfType(typeof(BeaconIsland_ContainerFrameScript)));
		Assert.True(Shown("/Dropping_Containers/FloatingText/BounceAway"));
		Engine.Step(120);
		Assert.Equal(500, ProductManager.Instance.AvailableFreeLitku);
		Assert.Equal("500 / 500", Menu.tentFuelMeterScript.fuelAmount.text);
		Assert.True(Menu.missionsButton.activeSelf);
	}
}
