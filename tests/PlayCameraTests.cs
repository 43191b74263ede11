/*
 * Checks the level camera. The tests cover where it waits during the intro, how it follows the
 * launched bird, and how trigger areas with special rules change its distance. They also cover how
 * a drag starts the fly-over early and how CameraSwitcher blends two cameras while time is
 * stopped. Launch puts the bird in flight. Area builds a trigger whose rules reach tCamera while
 * the bird's body trigger is inside, and the tests read these back through
 * getSpecialRulesTotalCameraDistance.
 */
using UnityEngine;
using Xunit;

public class PlayCameraTests : PlayLevelTest
{
	/// <summary>
	/// Enters the bobopult state and holds Right, so the bird is launched before a test places its
	/// areas.
	/// </summary>
	void Launch()
	{
		LoadLevel();
		Engine.Step();
		BBStateMachine.ChangeState("level_bobopult");
		Engine.Step();
		Press(InputButtons.ControlButton.Right, true);
		Engine.Step(2);
	}

	[Fact]
	public void TheCameraWaitsOverTheBobopultThenFollowsTheFlyingBird()
	{
		LoadLevel();
		Engine.Step(30);
		Assert.Equal("level_intro", BBStateMachine.CurrentState);
		Vector3 waiting = tCamera.transform.position;
		// The camera looks along +z, so a negative z puts it in front of the scene.
		Assert.Equal(1f, tCamera.transform.forward.z, 3);
		Assert.True(waiting.x > 0f && waiting.y > 0.5f && waiting.z < -20f);

		BBStateMachine.ChangeState("level_bobopult");
		Engine.Step();
		Press(InputButtons.ControlButton.Right, true);
		Press(InputButtons.ControlButton.Balloon, true);
		// With Right and Balloon held for 240 steps, the bird must be past x 40 and the camera
		// within 15 units of it, with the bird on screen.
		Engine.Step(240);
		Vector3 birdAt = bird.transform.position;
		Vector3 cam = tCamera.transform.position;
		Assert.True(birdAt.x > 40f);
		Assert.True(Mathf.Abs(cam.x - birdAt.x) < 15f && Mathf.Abs(cam.y - birdAt.y) < 15f);
		Assert.True(cam.z < -25f && cam.z > -130f);
		Vector3 onScreen = Camera.main.WorldToViewportPoint(birdAt);
		Assert.True(onScreen.x > 0f && onScreen.x < 1f && onScreen.y > 0f && onScreen.y < 1f);
	}

	/// <summary>
	/// A camera area: a trigger box with its special rules beside TCameraAreaTriggerScript.
	/// </summary>
	TCameraSpecialRulesInspectorObject Area(float cameraDistance, bool onlyOnce = false)
	{
		GameObject area = new GameObject("CameraArea");
		area.AddComponent<BoxCollider>().isTrigger = true;
		TCameraSpecialRulesInspectorObject rules = area.AddComponent<TCameraSpecialRulesInspectorObject>();
		rules.cameraDistance = cameraDistance;
		// The trigger script sits beside the rules, so one object both detects the bird and
		// supplies the rules.
		area.AddComponent<TCameraAreaTriggerScript>().triggerOnlyOnce = onlyOnce;
		return rules;
	}

	/// <summary>
	/// The gap along z between bird and camera; a larger value means the camera is further back.
	/// </summary>
	float CameraDistance()
	{
		return bird.transform.position.z - tCamera.transform.position.z;
	}

	[Fact]
	public void AnAreaAddsItsRulesWhileTheBirdsBodyIsInsideAndTheCameraComesCloser()
	{
		Launch();
		TCameraSpecialRulesInspectorObject area = Area(0.5f);
		Collider body = bird.transform.Find("bodyTrigger").collider;
		Engine.Step(60);

		// The bird's main collider does not count, only its body trigger, so the total stays at
		// the default of 1.
		area.SendMessage("OnTriggerEnter", bird.collider);
		Assert.Equal(1f, tCamera.getSpecialRulesTotalCameraDistance());
		area.SendMessage("OnTriggerEnter", body);
		// Entering twice adds the rules only once, so with one area of 0.5 the total is 0.5.
		area.SendMessage("OnTriggerEnter", body);
		Assert.Equal(0.5f, tCamera.getSpecialRulesTotalCameraDistance());
		Engine.Step(120);
		float inside = CameraDistance();

		area.SendMessage("OnTriggerExit", body);
		Assert.Equal(1f, tCamera.getSpecialRulesTotalCameraDistance());
		Engine.Step(120);
		// The distance the camera settled at inside the area must be under three quarters of the
		// distance it settles at outside.
		Assert.True(inside < CameraDistance() * 0.75f);

		area.SendMessage("OnTriggerEnter", body);
		Assert.Equal(0.5f, tCamera.getSpecialRulesTotalCameraDistance());
		// Disabling the collider while the bird is inside drops the rules by the next step.
		area.collider.enabled = false;
		Engine.Step();
		Assert.Equal(1f, tCamera.getSpecialRulesTotalCameraDistance());
	}

	[Fact]
	public void AnOnlyOnceAreaAddsItsRulesOnceAndTheBirdsDeathDropsRulesNotKeptWhenDead()
	{
		Launch();
		TCameraSpecialRulesInspectorObject once = Area(2f, true);
		TCameraSpecialRulesInspectorObject kept = Area(1.5f);
		kept.keepWhenDead = true;
		Collider body = bird.transform.Find("bodyTrigger").collider;
		Engine.Step();

		once.SendMessage("OnTriggerEnter", body);
		once.SendMessage("OnTriggerExit", body);
		// The only-once area is used up by its first entry. Exiting removes its 2, and the second
		// entry adds nothing, leaving 1.
		once.SendMessage("OnTriggerEnter", body);
		Assert.Equal(1f, tCamera.getSpecialRulesTotalCameraDistance());

		once.SendMessage("OnTriggerExit", body);
		TCameraSpecialRulesInspectorObject dropped = Area(3f);
		Engine.Step();
		dropped.SendMessage("OnTriggerEnter", body);
		kept.SendMessage("OnTriggerEnter", body);
		// Totals add: 3 plus 1.5 gives 4.5.
		Assert.Equal(4.5f, tCamera.getSpecialRulesTotalCameraDistance());
		BBStateMachine.ChangeState("level_playing");
		// Death in the playing state removes the dropped area's 3 but leaves the kept area's 1.5,
		// and the camera stays in special view.
		bird.Die(null);
		Assert.Equal(1.5f, tCamera.getSpecialRulesTotalCameraDistance());
		Assert.True(tCamera.isInSpecialView());
	}

	[Fact]
	public void TheIntroFliesOverThePathAndTheLaunchWaitsForTheCameraToComeBack()
	{
		LoadLevel(4);
		StartLevelWithHud();
		Vector3 waiting = tCamera.transform.position;
		// After this many steps of the level 4 intro, the camera must be far back and well to the
		// right of where it waited.
		Engine.Step(7 * 60 + 4 * 60);
		Vector3 flying = tCamera.transform.position;
		Assert.True(flying.z < -80f);
		Assert.True(flying.x > waiting.x + 15f);

		// A touch during the fly-over does not launch at once. The bird waits in the bobopult
		// until the camera returns, then launches within 300 steps with the camera near it: within
		// 20 units, which is 400 squared.
		Touch(rightButton);
		Engine.Step(10);
		Assert.Equal(BirdState.WaitingInBobopult, bird.birdState);
		Assert.True(StepUntil(BirdState.BobopultLaunched, 300));
		Vector3 back = tCamera.transform.position;
		Assert.True(Mathf.Pow(back.x - bird.transform.position.x, 2) + Mathf.Pow(back.y - bird.transform.position.y, 2) < 400f);
		Engine.Step(120);
		Assert.False(tCamera.isInSpecialView());
	}

	[Fact]
	public void DraggingThePreviewStartsTheFlyOverAtOnceAndStopsTheAutomaticPath()
	{
		LoadLevel(4);
		StartLevelWithHud();
		Engine.Step(60);
		Vector3 before = tCamera.transform.position;
		DragGesture drag = new DragGesture();
		drag.DeltaMove = new Vector2(-20f, 0f);
		// A leftward drag starts the fly-over before the automatic one would, pulling the camera
		// back more than 10 units.
		FingerGestures.FireEvent(drag);
		Engine.Step(120);
		Vector3 after = tCamera.transform.position;
		Assert.True(after.z < before.z - 10f);
		Assert.True(tCamera.isInSpecialView());
	}

	[Fact]
	public void TheCameraSwitcherBlendsFromOneCameraToTheOtherInRealTime()
	{
		GameObject from = new GameObject("From");
		Camera fromCamera = from.AddComponent<Camera>();
		fromCamera.fieldOfView = 40f;
		GameObject to = new GameObject("To");
		to.transform.position = new Vector3(10f, 0f, 0f);
		Camera toCamera = to.AddComponent<Camera>();
		toCamera.fieldOfView = 80f;
		toCamera.enabled = false;
		GameObject switcherGo = new GameObject("Switcher");
		// The switcher is added while inactive so that all its fields are set before it runs;
		// activating it begins the switch.
		switcherGo.SetActive(false);
		CameraSwitcher switcher = switcherGo.AddComponent<CameraSwitcher>();
		switcher.fromCamera = fromCamera;
		switcher.toCamera = toCamera;
		switcher.changeTime = 1f;
		switcher.lerpCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		// With time scale at 0, the test expects the blend to progress anyway.
		Time.timeScale = 0f;
		switcherGo.SetActive(true);
		Engine.Step(30);

		// About halfway through, both cameras are off and a temporary camera sits between them: x
		// near 5 of 10, and field of view near 60 between 40 and 80.
		Camera blend = GameObject.Find("Temporary Camera").camera;
		Assert.False(fromCamera.enabled || toCamera.enabled);
		Assert.InRange(blend.transform.position.x, 4f, 6f);
		Assert.InRange(blend.fieldOfView, 56f, 64f);
		// Once the change time has passed, the target camera is on, the temporary one is gone and
		// the switcher has disabled itself.
		Engine.Step(40);
		Assert.True(toCamera.enabled);
		Assert.Null(GameObject.Find("Temporary Camera"));
		Assert.False(switcher.enabled);
	}
}
