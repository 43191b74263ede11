/*
 * Runs the beacon island scene as a state machine stepped once per frame in Update. Start spawns
 * the player's bird and loads the UI scene additively. Button handlers move the camera and set the
 * state, and the camera's waiting state ends each move. At the generator, getClickedObject turns a
 * fresh press into the object hit, which is routed to the generator, the tent shop or the missions
 * sign. A full generator moves the scene to crate dropping, then to waiting until the generator's
 * timer calls generatorTimerFinished, and leaving for the balloon fades out into the level map.
 */
using System;
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudioAPI;

public class BeaconIsland_MainScript : MonoBehaviour
{
    /// <summary>
    /// Usual path: Intro, MovingToGenerator, then GeneratorClicking or GeneratorWaiting depending
    /// on the beacon cooldown. A successful activation goes through ContainersDropping to
    /// GeneratorWaiting, and the timer's end returns to GeneratorClicking. MovingToBalloon and
    /// MovingBackToIntro are camera moves that settle in Balloon and Intro.
    /// </summary>
    private enum State
    {
        Intro,
        MovingToGenerator,
        GeneratorClicking,
        ContainersDropping,
        GeneratorWaiting,
        MovingToBalloon,
        Balloon,
        MovingBackToIntro,
    }

    //external references
    public BeaconIsland_CameraScript cameraScript;
    public BeaconIsland_GeneratorScript generatorScript;
    public BeaconIsland_TutorialScript tutorialScript;
    public GameObject beaconIslandHolder;
    public Transform birdMarker;
    public GameObject birdPrefab;
    public string uiSceneName;
    public GameObject generatorClickArea;
    public GameObject balloonSignClickArea;
	public GameObject tentShopClickArea;
    public Animation generatorAnimation;
    public Animation missionsSignAnimation;
    public TentStartScript tentStartScript;

    GameObject birdObject;
    IslandBirdScript birdScript;
    State state = State.Intro;
    /// <summary>
    /// True while a press is held, so getClickedObject reports one click per press rather than one
    /// per frame.
    /// </summary>
    bool previousInput;

    /// <summary>
    /// Seconds until the next tent jump and missions sign animation while waiting; starting at zero
    /// makes the first one play at once.
    /// </summary>
    float missionsSignAnimationCounter;

	/// <summary>
	/// Limits the fade to the level map to one start per balloon move.
	/// </summary>
	bool fadeOutStarted;
    /// <summary>
    /// Seconds until the missions button appears during tapping; any value at or below zero means
    /// no countdown.
    /// </summary>
    float showMissionsButtonTimer;

    void Start()
    {
		BBStateMachine.ChangeState("startscreen");
		GA.SettingsGA.SetCustomArea("MainMenu");
        state = State.Intro;
        previousInput = false;
        missionsSignAnimationCounter = 0.0f;
        // The countdown stays off until the generator is reached without an active beacon.
        this.showMissionsButtonTimer = -1.0f;
        birdObject = createBirdObject(PlayerData.OwnUser);
        birdObject.transform.position = birdMarker.position;
        birdScript = birdObject.GetComponent<IslandBirdScript>();
        Analytics.SendEventAll(new AnalyticsObject("Main menu shown", null));
        StartCoroutine(LoadUICoroutine());
    }

    System.Collections.IEnumerator LoadUICoroutine()
    {
        // Raises background loading priority for the additive UI load. Once the scene is loaded,
        // it starts the ambience and fades in over two seconds, skipping the fade when
        // FadeBlack.Instance is null.
        Application.backgroundLoadingPriority = ThreadPriority.High;
        var ao = Application.LoadLevelAdditiveAsync(uiSceneName);
        yield return ao;
        MasterAudio.PlaySound(Sounds.BeaconIslandAmbiences.Background, 1, null);
		FadeBlack fadeBlack = FadeBlack.Instance;
		if (fadeBlack != null) {
			fadeBlack.fadeIn(2.0f, null);
		}

        fadeOutStarted = false;
        
    }

    void Update()
    {
        if (state == State.Intro)
        {

        }
        else if (state == State.MovingToGenerator)
        {
            // Any press during the camera move fast-forwards it; a press that hits nothing still
            // counts, since getClickedObject then returns this object.
            if (getClickedObject() != null)
            {
                cameraScript.fastForward();
            }
			
			if(cameraScript.isInWaitingState())
            {
                finishMovingToGenerator();
            }
        }
        else if (state == State.GeneratorClicking)
        {
            GameObject clickedObject = getClickedObject();
            if (clickedObject != null)
            {
                if (clickedObject == generatorClickArea)
                {
                    generatorAnimation.Stop();
                    // True only when this tap filled the meter.
                    if (generatorScript.generatorClickedToActivateIt())
                    {
                        state = State.ContainersDropping;
                        MasterAudio.PlaySound3DAndForget(Sounds.BeaconIslandActions.Activated, this.transform, false, 1.0f, null, 0.3f);
                        birdScript.setFeeling(BirdAnimationController.MorphAnimation.Excited, UnityEngine.Random.Range(20.0f, 30.0f));
                        birdScript.setEyes(BirdAnimationController.EyePosition.Up, UnityEngine.Random.Range(10.0f, 15.0f));
                        tutorialScript.beaconActivated();
                    }
                    else
                    {
                        birdScript.setFeeling(BirdAnimationController.MorphAnimation.Excited, UnityEngine.Random.Range(4.0f, 5.0f));
                        birdScript.setEyes(BirdAnimationController.EyePosition.Forward);
                        tutorialScript.playerTapped();
                    }
                    // Each generator tap pushes a pending missions button countdown back to four
                    // seconds, so the button shows four seconds after the last tap; once it has
                    // fired, it is not restarted.
                    if(this.showMissionsButtonTimer > 0.0f)
                    {
                        this.showMissionsButtonTimer = 4.0f;
                    }
                }
                else if (clickedObject == tentShopClickArea)
                {
                    openShop(LevelData.ShopLoadedFrom.BeaconIsland);
                }
                else if (clickedObject == balloonSignClickArea)
                {
                    MasterAudio.PlaySoundAndForget(Sounds.GUISounds.Select);
                    MainMenuController.Instance.onClickMissions();
                }
            }
            if (this.showMissionsButtonTimer > 0.0f)
            {
                this.showMissionsButtonTimer -= Time.deltaTime;
                if (this.showMissionsButtonTimer <= 0.0f)
                {
                    MainMenuController.Instance.ShowMissionsButton();
                }
            }
        }
        else if (state == State.ContainersDropping || state == State.GeneratorWaiting)
        {
            // Switches to waiting once every crate has finished or been aborted.
            if (state == State.ContainersDropping && generatorScript.isFinished())
            {
                state = State.GeneratorWaiting;
                tutorialScript.containersDropped();
                MainMenuController.Instance.ShowMissionsButton();
            }

            GameObject clickedObject = getClickedObject();
            if (clickedObject != null)
            {
                if (clickedObject == generatorClickArea)
                {
                    generatorScript.generatorClickedForFun();
                    birdScript.setEyes(BirdAnimationController.EyePosition.Forward, UnityEngine.Random.Range(2.0f, 4.0f));
                }
                else if (clickedObject == tentShopClickArea)
                {
                    openShop(LevelData.ShopLoadedFrom.BeaconIsland);
                }
                else if (clickedObject == balloonSignClickArea)
                {
                    MainMenuController.Instance.onClickMissions();
                }
            }
			
			// While waiting, the tent jumps and the missions sign plays every three seconds.
			if(this.state == State.GeneratorWaiting)
			{
				missionsSignAnimationCounter -= Time.deltaTime;
				if(missionsSignAnimationCounter <= 0.0f)
				{
                    TentStartScript.Instance.tentAnimationsScript.tentJump();
					missionsSignAnimation.Play();
					missionsSignAnimationCounter = 3.0f;
				}
			}

        }
        else if (state == State.MovingToBalloon)
        {
            if (cameraScript.isInWaitingState())
            {
                state = State.Balloon;
                
            }
            else if (fadeOutStarted == false && cameraScript.getMoveState() > 0.6f)
            {
				// The level map load starts once getMoveState exceeds 0.6, so the fade overlaps
				// the rest of the camera move; fadeOutStarted limits it to one call.
				Analytics.SendEventAll(new AnalyticsObject("Beacon island closed", null));
                FadeBlack.Instance.FadeToBlackAndLoadLevelAsync("LevelMap",0.8f);
                fadeOutStarted = true;
            }
            
           
        }
        else if (state == State.MovingBackToIntro)
        {
            if (getClickedObject() != null)
            {
                cameraScript.fastForward();
            }
			if(cameraScript.isInWaitingState()) {
                state = State.Intro;
            }
        }
        else if (state == State.Balloon)
        {

        }
    }

    /// <summary>
    /// Builds the bird avatar with the user's current hat and fender.
    /// </summary>
    public GameObject createBirdObject(UserInfo user)
    {
        GameObject playerBirdAvatarGameObject = (GameObject)Instantiate(birdPrefab);
        BirdAppearanceController playerBirdAvatarObjectController = playerBirdAvatarGameObject.GetComponent<BirdAppearanceController>();

        BirdAppearanceData data = new BirdAppearanceData(user.CurrentHat, user.CurrentFender);
        playerBirdAvatarObjectController.FromAppearanceData(data);
        return playerBirdAvatarGameObject;
    }

    public void switchingToIsland(GameObject introLevelHolder)
    {
    }
    
    /// <summary>
    /// Start and settings are accepted only at the intro or on the way back to it.
    /// </summary>
    public bool testCanClickStartButton()
    {
        return state == State.Intro || state == State.MovingBackToIntro;
    }

    public bool isGeneratorAlreadyActive()
    {
        return generatorScript.isAlreadyActive();
    }

    /// <summary>
    /// previousInput is set so the press that hit the start button is not read again as a tap on
    /// the island. The generator's setup result picks the bird's mood, happy when the beacon is
    /// already active.
    /// </summary>
    public void startButtonClicked()
    {
        tentStartScript.reCreateTentIfNeeded();
        cameraScript.moveToGenerator(false);
        previousInput = true;
        state = State.MovingToGenerator;
        if (generatorScript.setup())
        {
            birdScript.setFeeling(BirdAnimationController.MorphAnimation.Happy);
            birdScript.setEyes(BirdAnimationController.EyePosition.Forward, UnityEngine.Random.Range(10.0f, 15.0f));
        }
        else
        {
            birdScript.setFeeling(BirdAnimationController.MorphAnimation.None);
            birdScript.setEyes(BirdAnimationController.EyePosition.Idle);
        }
    }

    /// <summary>
    /// Aborting the crates makes isFinished true, so ContainersDropping moves on to waiting on the
    /// next frame.
    /// </summary>
    public void newTentBoughtFromDialog()
    {
        tentStartScript.reCreateTentIfNeeded();
        generatorScript.abortAllRemainingContainers();        
    }

    /// <summary>
    /// Returns whether the move to the balloon was accepted; only the three generator states allow
    /// it.
    /// </summary>
    public bool missionsButtonClicked()
    {
		if(state == State.GeneratorClicking || state == State.ContainersDropping ||
		   state == State.GeneratorWaiting)
		{
			moveToBalloon();
			return true;
		}
		return false;
    }

    /// <summary>
    /// Any generator state, including the camera move toward it, can be backed out of; the tutorial
    /// and fuel meter are hidden on the way.
    /// </summary>
    public bool backButtonClicked()
    {
		if(state == State.MovingToGenerator || state == State.GeneratorClicking ||
		   state == State.ContainersDropping || state == State.GeneratorWaiting)
		{	
			tutorialScript.disableAll();
			cameraScript.moveBackToIntro();
			state = State.MovingBackToIntro;
			MainMenuController.Instance.tentFuelMeterScript.hide();
			return true;
		}
		return false;
    }

    public bool settingsButtonClicked()
    {
		if(state == State.Intro || state == State.MovingBackToIntro)
		{
			return true;
		}
		return false;
    }

    /// <summary>
    /// Only the waiting state returns to tapping; during crate drops the state is kept, and
    /// isFinished later moves it to waiting. The generator animation replays in either case.
    /// </summary>
    public void generatorTimerFinished()
    {
        if(state == State.GeneratorWaiting)
        {
            state = State.GeneratorClicking;
        }
        generatorAnimation.Play();
    }

    /// <summary>
    /// An active beacon skips the tap phase and shows the missions button at once; otherwise the
    /// tap phase starts with the tutorial, the generator animation and a four-second missions
    /// button countdown.
    /// </summary>
    void finishMovingToGenerator()
    {
        // ok, we are in generator
        if (isGeneratorAlreadyActive())
        {
            state = State.GeneratorWaiting;
            MainMenuController.Instance.ShowMissionsButton();
        }
        else
        {
            state = State.GeneratorClicking;
            this.showMissionsButtonTimer = 4.0f;
            tutorialScript.sceneReady();
            generatorAnimation.Play();
        }

        MainMenuController.Instance.tentFuelMeterScript.show();
        InviteFriend.Instance.ShowSelf();
    }

    /// <summary>
    /// Returns the collider object hit by a new press, this object when the press hits nothing, and
    /// null when there is no new press or while the shop or a tutorial popup holds input. A press
    /// held over three frames yields the hit on the first frame and null on the next two; release
    /// clears previousInput for the next press.
    /// </summary>
    GameObject getClickedObject()
    {
		if(BBStateMachine.CurrentState == "shop")
		{
			return null;
		}		
        if (tutorialScript.isWaitingForPopupClick())
        {
            return null;
        }
        
        // click detection
        bool currentMouseInput = Input.GetMouseButtonDown(0) || Input.touchCount > 0;
        if (currentMouseInput && previousInput == false)
        {
            previousInput = true;

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                return hit.collider.gameObject;
            }
            else
            {
                return gameObject;
            }
        }
        else if (currentMouseInput == false)
        {
            previousInput = false;
        }
        
        return null;
    }

    void setActiveState(GameObject gObj, bool active)
    {
        if (gObj != null)
            gObj.SetActive(active);
    }
    
    /// <summary>
    /// Plays the select sound and opens the shop on its hats tab.
    /// </summary>
    void openShop(LevelData.ShopLoadedFrom shopLoadedFrom)
    {
        MasterAudio.PlaySound(Sounds.GUISounds.Select);
		MasterGUIController.Instance.ShowShop(ShopTabController.Tab.Hats);
    }

	/// <summary>
	/// Leaving for the balloon hides the fuel meter and tutorial and turns the bird, and
	/// generatorScript.playerLeaving takes the litku meter out of manual mode.
	/// </summary>
	void moveToBalloon()
	{
		cameraScript.moveToBalloon();
		state = State.MovingToBalloon;
		MainMenuController.Instance.tentFuelMeterScript.hide();
		birdScript.turnToBalloon();
		birdScript.setFeeling(BirdAnimationController.MorphAnimation.Happy);
		birdScript.setEyes(BirdAnimationController.EyePosition.Forward);
		tutorialScript.disableAll();
        generatorScript.playerLeaving();
	}

    /// <summary>
    /// Opens the same shop as a tap on the tent shop.
    /// </summary>
    public void buyBiggerTent(string bbProductName)
    {
        openShop(LevelData.ShopLoadedFrom.BeaconIsland_TentOverflow);
    }
}
