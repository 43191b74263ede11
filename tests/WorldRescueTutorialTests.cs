/*
 * Drives the rescue and tutorial scene scripts through a simulated world built with the shared
 * WorldTest helpers, then checks their state after engine steps and elapsed seconds. Several
 * objects are kept inactive while their fields are assigned and activated afterwards, so their
 * startup code runs against the finished wiring. The facts cover the frozen bobo rescue and its
 * signs, the level cutoff for rescue tips, ActorController step chains, and tutorial triggers with
 * autopilot. The rest cover tutorial audio, the skip button, and the HUD and speech popup steps.
 */
using UnityEngine;
using Xunit;

public class WorldRescueTutorialTests : WorldTest
{
	/// <summary>
	/// Gives a sign a BoxCollider, which the later collider.enabled check relies on, and an
	/// Animation holding bounce, hide and appear clips; the returned Animation becomes the sign
	/// script's tutorialAnimation.
	/// </summary>
	static Animation Sign(GameObject go)
	{
		go.AddComponent<BoxCollider>();
		return Anim(go, "tutorial_sign_bounce_animation", "tutorial_sign_hide_animation", "tutorial_sign_appear_animation");
	}

	[Fact]
	public void FrozenBoboAppearsOnTheFirstMoveAndIsFreedWithItsSignsWhenTheBirdArrives()
	{
		// Level 2 is one where rescue tips still show; the fourth-level fact below checks that
		// they are left out.
		InLevel(2);
		Bird(Vector3.zero);
		GameObject go = Go("boboRescue");
		go.SetActive(false);
		boboRescueScript rescue = go.AddComponent<boboRescueScript>();
		Fill(rescue, go);
		rescue.tutorialPopup.SetActive(false);
		Anim(rescue.animationObj, "bobo_rescued_animation", "bobo_happy_dance_animation");
		// Both genders share one frozen prefab, so whichever is chosen the spawned child is named
		// "frozenBobo(Clone)" and can be found by name.
		rescue.frozenMalePrefab = rescue.frozenFemalePrefab = Prefab("frozenBobo");
		// The same sharing makes the rescued child "bobo(Clone)" either way.
		rescue.malePrefab = rescue.femalePrefab = Prefab("bobo");
		Anim(rescue.malePrefab, "idle");
		rescue.icePuffObj = Prefab("puff");
		rescue.icePuffObj.AddComponent<ParticleSystem>();
		GameObject tent = Go("tent");
		// The tent script is disabled; it is only here to carry rescueBobo = true.
		tent.AddComponent<TentStartScript>().enabled = false;
		tent.GetComponent<TentStartScript>().rescueBobo = true;
		GameObject tentSign = Go("tentSign", tent);
		tentSign.AddComponent<boboRescueTentTutorialScript>().tutorialAnimation = Sign(tentSign);
		GameObject sign = Go("sign");
		sign.AddComponent<boboRescueTutorialScript>().tutorialAnimation = Sign(sign);
		go.SetActive(true);
		// Counts raises of the static playerRescuedBobo event; it must end at 1 even though the
		// bird enters twice.
		int rescued = 0;
		EnvironmentManager.playerRescuedBobo += delegate() { rescued++; };
		// After the first step the placeholder is already hidden.
		Engine.Step();
		Assert.False(rescue.placeholderObj.activeSelf);

		// The first move shows the popup and spawns the frozen bobo under animationObj, turned to
		// local angles (270, 270, 0).
		EnvironmentManager.FirePlayerMovedFirstTimeInLevelEvent();
		Assert.True(rescue.tutorialPopup.activeSelf);
		Transform frozen = rescue.animationObj.transform.Find("frozenBobo(Clone)");
		Assert.Equal(new Vector3(270, 270, 0), frozen.localEulerAngles);
		// Each sign plays its hide clip while the bird is inside and returns to bouncing once it
		// leaves.
		foreach (GameObject s in new GameObject[] { sign, tentSign }) {
			Enter(s);
			Assert.True(s.animation.IsPlaying("tutorial_sign_hide_animation"));
			Exit(s);
			Assert.True(s.animation.IsPlaying("tutorial_sign_bounce_animation"));
		}

		// A second entry must not rescue again, so the counter stays at 1.
		Enter(go);
		Enter(go);
		Assert.Equal(1, rescued);
		Assert.False(rescue.tutorialPopup.activeSelf);
		Assert.True(go.transform.Find("puff(Clone)").particleSystem.isPlaying && rescue.iceShardsFX.isPlaying);
		// Play counts are non-negative, so their product is 1 only when each sound played exactly
		// once (1 × 1); 2 × 1 or 1 × 0 would fail.
		Assert.Equal(1, Played(Sounds.GUISounds.BobopultRescued) * Played(Sounds.EnvironmentSounds.IceCubeBreak));
		// The freed bobo faces (270, 180, 0), a different yaw from the frozen one's 270.
		Assert.Equal(new Vector3(270, 180, 0), rescue.animationObj.transform.Find("bobo(Clone)").localEulerAngles);
		Assert.True(rescue.animationObj.animation.IsPlaying("bobo_rescued_animation"));
		Assert.False(tentSign.collider.enabled);
		// One step later the frozen instance is destroyed, and Unity's overloaded == makes the
		// destroyed reference compare equal to null.
		Engine.Step();
		Assert.True(frozen == null);
		// About a second after the rescue clip starts, the happy dance takes over.
		Seconds(1f);
		Assert.True(rescue.animationObj.animation.IsPlaying("bobo_happy_dance_animation"));
	}

	[Fact]
	public void RescueTipsAreLeftOutAfterTheThirdLevel()
	{
		// At level 4, after the third level, neither the popup nor the tent sign is shown on the
		// first move.
		InLevel(4);
		Bird(Vector3.zero);
		boboRescueScript rescue = Go("boboRescue").AddComponent<boboRescueScript>();
		Fill(rescue, rescue.gameObject);
		rescue.tutorialPopup.SetActive(false);
		rescue.frozenMalePrefab = rescue.frozenFemalePrefab = Prefab("frozenBobo");
		GameObject tent = Go("tent");
		tent.AddComponent<TentStartScript>().enabled = false;
		tent.GetComponent<TentStartScript>().rescueBobo = true;
		GameObject tentSign = Go("tentSign", tent);
		tentSign.AddComponent<boboRescueTentTutorialScript>().tutorialAnimation = Sign(tentSign);
		Engine.Step();
		EnvironmentManager.FirePlayerMovedFirstTimeInLevelEvent();
		// The negated OR requires both the popup and the tent sign to be inactive.
		Assert.False(rescue.tutorialPopup.activeSelf || tentSign.activeSelf);
	}

	[Fact]
	public void ActorControllerRunsItsTutorialStepsInTurnWhenTheBirdEnters()
	{
		PlayerBirdScript bird = Bird(Vector3.zero, true);
		bird.gameObject.AddComponent<BirdAnimationController>();
		bird.gameObject.AddComponent<BirdAnimationControllerPlayerBird>();
		GameObject actor = Go("actor");
		actor.SetActive(false);
		ActorController controller = actor.AddComponent<ActorController>();
		// The first step starts only after this 0.5 s delay, hence the check at 0.6 s.
		controller.beforeDelay = 0.5f;
		BBDriveToTarget drive = actor.AddComponent<BBDriveToTarget>();
		drive.driveTarget = Go("target").transform;
		drive.driveTarget.position = new Vector3(5, 0, 0);
		drive.autopilotWheelTorque = 12f;
		BBStopBirdOnWheels stop = actor.AddComponent<BBStopBirdOnWheels>();
		BBChangeBirdEmotion emotion = actor.AddComponent<BBChangeBirdEmotion>();
		emotion.morphAnimation = BirdAnimationController.MorphAnimation.Happy;
		emotion.eyePosition = BirdAnimationController.EyePosition.Up;
		BBChangeBirdToStatic toStatic = actor.AddComponent<BBChangeBirdToStatic>();
		ActorSequence sequence = actor.AddComponent<ActorSequence>();
		sequence.animObj = Go("animated");
		Anim(sequence.animObj, "walk", "wave");
		sequence.charMover = Go("mover");
		sequence.AnimClipPairArr = new AnimationClipPair[] { new AnimationClipPair(), new AnimationClipPair() };
		sequence.AnimClipPairArr[0].animClip = sequence.animObj.animation.GetClip("walk");
		sequence.AnimClipPairArr[1].animClip = sequence.animObj.animation.GetClip("wave");
		sequence.AnimClipPairArr[1].startDelay = 0.5f;
		// The array order becomes the order of animDataArr; every step starts disabled, and the
		// assertions show them switched on in this order.
		MonoBehaviour[] steps = new MonoBehaviour[] { drive, stop, emotion, toStatic, sequence };
		controller.animDataArr = new AnimControllerData[steps.Length];
		for (int i = 0; i < steps.Length; i++) {
			steps[i].enabled = false;
			controller.animDataArr[i] = new AnimControllerData();
			controller.animDataArr[i].animationScript = steps[i];
		}
		// The controller stays off until the trigger enables it.
		controller.enabled = false;
		actor.SetActive(true);
		ActorColliderTrigger trigger = Go("actorTrigger").AddComponent<ActorColliderTrigger>();
		trigger.animController = controller;
		// triggerOnlyOnce makes the final entry, after the chain has ended, leave the controller
		// off.
		trigger.triggerOnlyOnce = true;
		Engine.Step();

		// An entry by Other() does not start the controller.
		Enter(trigger, Other());
		Assert.False(controller.enabled);
		Enter(trigger);
		Seconds(0.6f);
		// Past the 0.5 s delay the drive step runs, wheel torque equals its autopilotWheelTorque
		// of 12, the stop step is still off, and the wheels ignore player torque.
		Assert.True(drive.enabled && !stop.enabled && bird.GetComponent<BirdStateWheels>().ignoreTorque);
		Assert.Equal(12f, bird.currentWheelTorque);
		// Moving the bird from 0 to x = 6, beyond the target at x = 5, brings a 100000 brake
		// torque within two steps.
		bird.transform.position = new Vector3(6, 0, 0);
		Engine.Step(2);
		Assert.Equal(100000f, bird.currentBrakeTorque);
		// About 1.1 s later the drive step has handed over to the stop step, which raises the
		// brake torque tenfold to 1000000.
		Seconds(1.1f);
		Assert.True(!drive.enabled && stop.enabled);
		Assert.Equal(1000000f, bird.currentBrakeTorque);
		// After the stop step the wheels take torque again, the emotion step has set Happy with
		// eyes Up, the bird is kinematic, and the sequence is walking.
		Seconds(1.1f);
		Assert.False(bird.GetComponent<BirdStateWheels>().ignoreTorque);
		BirdAnimationController face = bird.GetComponent<BirdAnimationController>();
		Assert.True(face.currentFeeling == BirdAnimationController.MorphAnimation.Happy && face.currentEyePosition == BirdAnimationController.EyePosition.Up);
		Assert.True(bird.rigidbody.isKinematic);
		Assert.True(sequence.animObj.animation.IsPlaying("walk"));
		// The walk clip has ended by now, and the 0.5 s startDelay of the wave pair leaves nothing
		// playing in between.
		Seconds(1.2f);
		Assert.False(sequence.animObj.animation.isPlaying);
		Seconds(0.5f);
		Assert.True(sequence.animObj.animation.IsPlaying("wave"));
		// Once the wave ends, both the sequence and the controller are disabled.
		Seconds(1.1f);
		Assert.False(sequence.enabled || controller.enabled);
		Enter(trigger);
		Assert.False(controller.enabled);
	}

	[Fact]
	public void TutorialTriggersHandOnToTheirStepsWhenTheBirdEnters()
	{
		PlayerBirdScript bird = Bird(Vector3.zero, true);
		GameObject area = Go("area");
		// The area stays inactive until its trigger, hide, ring and cue components are wired.
		area.SetActive(false);
		BBColliderTrigger door = area.AddComponent<BBColliderTrigger>();
		door.triggerOnlyOnce = true;
		door.enterScript = area.AddComponent<BBChangeBirdToStatic>();
		// The exit step lives on its own object, and both steps start disabled so that only the
		// trigger turns them on.
		door.exitScript = Add<TutorialRingController>("exitStep");
		door.enterScript.enabled = door.exitScript.enabled = false;
		TutorialHideAndPlay hide = area.AddComponent<TutorialHideAndPlay>();
		hide.objectsToHide = new GameObject[] { Go("wall") };
		hide.particlesToPlay = new ParticleSystem[] { Add<ParticleSystem>("fx") };
		hide.animationsToPlay = new GameObject[] { Anim(Go("gate"), "open").gameObject };
		TutorialRingController ring = area.AddComponent<TutorialRingController>();
		TutorialGameObjectAnimationTrigger cue = area.AddComponent<TutorialGameObjectAnimationTrigger>();
		cue.animatorRoot = Add<Animator>("professor");
		area.SetActive(true);
		// The loader enables its target on the second step, not the first, as the two checks below
		// show.
		BBTriggerWhenTutorialIsLoaded loaded = Add<BBTriggerWhenTutorialIsLoaded>("onLoad");
		loaded.animated_object = Add<TutorialRingController>("firstStep");
		loaded.animated_object.enabled = false;
		Add<TutorialTriggerController>("tutorial");
		TutorialAutopilotController pilot = Add<TutorialAutopilotController>("autopilot");
		pilot.autopilotWheelTorque = 9f;
		pilot.brakeTorque = 50f;
		Engine.Step();
		Assert.False(loaded.animated_object.enabled);
		Engine.Step();
		Assert.True(loaded.animated_object.enabled);

		// An entry by Other() completes nothing, keeps the bird non-kinematic and leaves the
		// animator out of "Start".
		Enter(area, Other());
		Assert.False(ring.ringCompleted || bird.rigidbody.isKinematic || cue.animatorRoot.playingState == "Start");
		// A bird entry completes the ring, makes the bird kinematic through the enter step (which
		// ends disabled), runs the hide step's three lists and sets the animator state to "Start".
		Enter(area);
		Assert.True(ring.ringCompleted && bird.rigidbody.isKinematic && !door.enterScript.enabled);
		Assert.True(!hide.objectsToHide[0].activeSelf && hide.particlesToPlay[0].isPlaying && hide.animationsToPlay[0].animation.isPlaying);
		Assert.Equal("Start", cue.animatorRoot.playingState);
		// State is reset by hand so the next entry can show that triggerOnlyOnce reapplies
		// nothing.
		bird.rigidbody.isKinematic = false;
		hide.objectsToHide[0].SetActive(true);
		Enter(area);
		Assert.True(!bird.rigidbody.isKinematic && hide.objectsToHide[0].activeSelf);
		// The exit is still handled after the single entry and enables the exit step.
		Exit(area);
		Assert.True(door.exitScript.enabled);

		// StartAutopilot applies wheel torque 9 and ignores player torque; StartBraking then
		// zeroes wheel torque and applies the brake torque of 50.
		pilot.StartAutopilot();
		Engine.Step();
		Assert.Equal(9f, bird.currentWheelTorque);
		Assert.True(bird.GetComponent<BirdStateWheels>().ignoreTorque);
		pilot.StartBraking();
		Engine.Step();
		Assert.True(bird.currentWheelTorque == 0f && bird.currentBrakeTorque == 50f);

		// Adding BBLeaveTutorialOnSuccess loads Beacon_Island within a second.
		Add<BBLeaveTutorialOnSuccess>("done");
		Seconds(1f);
		Assert.Equal("Beacon_Island", Application.loadedLevelName);
	}

	[Fact]
	public void TutorialAudioPlaysItsLineAndTheThemeUntilTheStopper()
	{
		Bird(Vector3.zero);
		// A theme controller is registered under the theme prefab name and given a playlist with
		// one clip named "theme".
		PlaylistController menuTheme = Add<PlaylistController>(Sounds.ThemeMusicPrefab);
		DarkTonic.MasterAudio.MusicSetting song = new DarkTonic.MasterAudio.MusicSetting();
		song.clip = new AudioClip();
		song.clip.name = "theme";
		MasterAudio.MusicPlaylists.Add(new DarkTonic.MasterAudio.Playlist(Sounds.ThemeMusicPlaylist));
		MasterAudio.MusicPlaylists[0].MusicSettings.Add(song);
		menuTheme.ChangePlaylist(Sounds.ThemeMusicPlaylist, false);
		TutorialAudioTriggererScript audio = Add<TutorialAudioTriggererScript>("voice");
		audio.audioName = "professor_hello";
		audio.audioVolume = 1f;
		// themeStarts sets where the theme begins, and the check below finds its audio time at 3.
		audio.themePlayed = 5f;
		audio.themeStarts = 3f;
		audio.stopper = Go("stopper");
		audio.stopper.AddComponent<TutorialAudioTriggererStopperScript>();
		Engine.Step();

		// An entry by Other() plays nothing.
		Enter(audio, Other());
		Assert.Equal(0, Played("professor_hello"));
		Enter(audio);
		// After the bird enters, ThemeSoundPlayerScript.theme is the controller playing the theme,
		// starting at 3 s with playlist volume 0.3.
		PlaylistController theme = ThemeSoundPlayerScript.theme;
		Assert.Equal(1, Played("professor_hello"));
		Assert.Equal("theme", theme.CurrentPlaylistClip.name);
		Assert.True(theme.audio.time == 3f && theme.playlistVolume == 0.3f);
		Seconds(1f);
		Assert.Equal(PlaylistController.PlaylistStates.Playing, theme.PlaylistState);
		// Entering the stopper stops the theme within 0.6 s.
		Enter(audio.stopper);
		Seconds(0.6f);
		Assert.Equal(PlaylistController.PlaylistStates.Stopped, theme.PlaylistState);
	}

	[Fact]
	public void SkipButtonShowsOnlyInTheTutorialAndLeavesItAfterItsWobble()
	{
		// Outside the "tutorial" state the skip script deactivates its object as soon as it is
		// added.
		BBStateMachine.ChangeState("level_playing");
		GameObject elsewhere = Go("skip");
		elsewhere.AddComponent<TutorialSkipScript>();
		Assert.False(elsewhere.activeSelf);
		BBStateMachine.ChangeState("tutorial");
		GameObject button = Go("skip");
		UIWobbleButton wobble = button.AddComponent<UIWobbleButton>();
		wobble.animation = ScriptableObject.CreateInstance<WobbleAnimation>();
		TutorialSkipScript skip = button.AddComponent<TutorialSkipScript>();
		// The click is routed through the wobble's onTweenFinished, so skipping waits for the
		// wobble to end.
		EventDelegate.Add(wobble.onTweenFinished, skip.OnClickCallback);
		Engine.Step();

		// Pressing shrinks the button below scale 1 within 0.1 s.
		button.SendMessage("OnPress", true);
		Seconds(0.1f);
		Assert.True(button.transform.localScale.x < 1f);
		button.SendMessage("OnPress", false);
		button.SendMessage("OnClick");
		// At 0.25 s after the click no event has been sent; after another 0.6 s the scale is back
		// to one and the skip event has gone out.
		Seconds(0.25f);
		Assert.Empty(Mixpanel.Sent);
		Seconds(0.6f);
		Assert.Equal(Vector3.one, button.transform.localScale);
		Assert.Contains(Mixpanel.Sent, e => e.StartsWith("SendEvent Tutorial skipped"));
		// A second click leads to Beacon_Island, yet the skip event is still recorded exactly
		// once.
		button.SendMessage("OnClick");
		Seconds(1f);
		Assert.Equal("Beacon_Island", Application.loadedLevelName);
		Assert.Single(Mixpanel.Sent, e => e.StartsWith("SendEvent Tutorial skipped"));
	}

	[Fact]
	public void TutorialGuiStepsSwitchTheHudBetweenAnimationAndPlay()
	{
		PlayerBirdScript bird = Bird(Vector3.zero);
		GameObject hud = Go("hud");
		hud.SetActive(false);
		IngameGUIUpdate gui = hud.AddComponent<IngameGUIUpdate>();
		Fill(gui, hud);
		// The HUD and its buttons are disabled, leaving the BBAnimationHelpers steps to change the
		// HUD state.
		gui.enabled = gui.leftButton.enabled = gui.rightButton.enabled = gui.flyButton.enabled = gui.nitroButton.enabled = false;
		hud.GetComponentsInChildren<IngameScoreUpdate>(true)[0].enabled = false;
		Fill(gui.tutorialDisplayController, hud);
		Fill(gui.leftButton, gui.leftButton.gameObject);
		gui.leftButton.noticeMovementButtonClip = Anim(gui.leftButton.buttonHolderAnimation.gameObject, "notice").clip;
		hud.SetActive(true);
		BBAnimationHelpers toAnimation = Add<BBAnimationHelpers>("toAnimation");
		toAnimation.enabled = false;
		toAnimation.changeToAnimationMode = toAnimation.showFlyButton = true;
		BBAnimationHelpers toPlay = Add<BBAnimationHelpers>("toPlay");
		toPlay.enabled = false;
		toPlay.changeToPlayMode = true;
		Engine.Step();

		// Enabling a helper applies it at once and it disables itself again, as asserted right
		// after.
		toAnimation.enabled = true;
		Assert.False(toAnimation.enabled);
		TutorialDisplayController display = gui.tutorialDisplayController;
		// Animation mode blocks all input events, shows the tutorial display with the fly button
		// but not the jump button, and hides the left button.
		Assert.True(bird.GetComponent<InputButtons>().disableAllEvents && display.tutorialDisplayHolder.activeSelf);
		Assert.True(display.tutorialFlyButton.activeSelf && !display.tutorialJumpButton.activeSelf);
		Assert.False(gui.leftButton.gameObject.activeSelf);
		// Play mode reverses all three of these.
		toPlay.enabled = true;
		Assert.False(bird.GetComponent<InputButtons>().disableAllEvents || display.tutorialDisplayHolder.activeSelf);
		Assert.True(gui.leftButton.gameObject.activeSelf);
		Add<TutorialNoticeMovementButtonController>("notice").PlayNoticeLeftButton();
		Assert.True(gui.leftButton.buttonHolderAnimation.IsPlaying("notice"));

		GameObject bubble = Go("popup");
		bubble.SetActive(false);
		SpeechPopupController popup = bubble.AddComponent<SpeechPopupController>();
		Fill(popup, bubble);
		// The popup starts with no parameters, so the later Same check proves the speech step
		// assigned them.
		popup.parameters = null;
		Animation clips = Anim(popup.animationManager.gameObject, "appear", "disappear");
		popup.appearAnimation = clips.GetClip("appear");
		popup.disappearAnimation = clips.GetClip("disappear");
		popup.prewarmAnimations = new Animation[0];
		// At 100 characters a second the five letters of "Hello" need 0.05 s, well within the
		// one-second check.
		popup.charactersPerSecond = 100f;
		bubble.SetActive(true);
		GameObject talk = Go("talk");
		talk.SetActive(false);
		SpeechPopupParameters line = talk.AddComponent<SpeechPopupParameters>();
		line.popupText = "Hello";
		line.disappearStyle = SpeechPopupParameters.DisappearStyle.AfterDelay;
		line.disappearDelay = 0.5f;
		BBTriggerSpeechPopup speak = line.gameObject.AddComponent<BBTriggerSpeechPopup>();
		speak.enabled = false;
		speak.popupParameters = line;
		// waitForCompletion keeps the speech step enabled while the line shows; after the 0.5 s
		// disappearDelay and the disappear clip the popup is Hidden and the step has switched off.
		speak.waitForCompletion = true;
		talk.SetActive(true);
		Engine.Step();
		speak.enabled = true;
		Assert.Same(line, popup.parameters);
		Seconds(1f);
		Assert.EndsWith("Hello", popup.bubbleLabel.text);
		Assert.True(speak.enabled);
		Seconds(2f);
		Assert.Equal(SpeechPopupController.PopupState.Hidden, popup.popupState);
		Assert.False(speak.enabled);
	}
}
