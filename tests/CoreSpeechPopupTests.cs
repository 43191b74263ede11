/*
 * Tests of the speech bubble: SpeechPopupController typing marked-up text, moving through its
 * appear and disappear states, letting a new popup take over or yield to the shown one, and
 * holding and releasing Time.timeScale for pausing popups, plus CameraQueue activating the latest
 * requested object. The constructor builds the controller's scene object inactive, fills in every
 * reference it reads and only then activates it, and each test drives that one popup through
 * ShowPopup, trigger messages or simulated taps. Parameters makes the SpeechPopupParameters
 * component a popup reads, always with the professor portrait.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CoreSpeechPopupTests : GameTest
{
	SpeechPopupController popup;

	public CoreSpeechPopupTests()
	{
		// The popups are shown from the level selection state; Dispose returns to the start
		// screen.
		BBStateMachine.ChangeState("level_selection");
		// The popup's scene object, wired before it wakes as the scene holds it.
		GameObject root = new GameObject("SpeechPopupController");
		root.SetActive(false);
		popup = root.AddComponent<SpeechPopupController>();
		popup.speechPopup = Child(root, "SpeechPopup");
		GameObject bubble = popup.speechPopup;
		popup.visibilityToggleGO = Child(root, "Visibility");
		popup.bubbleMirrorable = Child(bubble, "Mirrorable");
		popup.bubbleLabel = Child(bubble, "Text").AddComponent<UILabel>();
		popup.continueLabelHolder = Child(bubble, "Continue");
		popup.continueLabel = Child(popup.continueLabelHolder, "Label").AddComponent<UILabel>();
		popup.yesNoHolder = Child(bubble, "YesNo");
		popup.yesNoHolder.AddComponent<UIWidget>();
		popup.yesButton = Child(popup.yesNoHolder, "Yes");
		popup.noButton = Child(popup.yesNoHolder, "No");
		popup.bubbleSprite = Child(bubble, "Bubble").AddComponent<UISprite>();
		popup.sideSpriteHolder = Child(bubble, "Side");
		popup.sideSprite = Child(popup.sideSpriteHolder, "Sprite").AddComponent<UISprite>();
		popup.headHolder = Child(bubble, "Heads");
		popup.professorHeadRoot = Child(popup.headHolder, "Professor");
		SpeechPopupNameChanger names = popup.professorHeadRoot.AddComponent<SpeechPopupNameChanger>();
		// Only the professor head gets a name changer and label, since every popup here uses that
		// portrait; the first test reads its label as Professor Q.
		names.portrait = SpeechPopupParameters.Portrait.portrait_professor;
		names.headLabel = Child(popup.professorHeadRoot, "Name").AddComponent<UILabel>();
		popup.generalHeadRoot = Child(popup.headHolder, "General");
		popup.boboHeadRoot = Child(popup.headHolder, "Bobo");
		popup.maxineHeadRoot = Child(popup.headHolder, "Maxine");
		GameObject animated = Child(root, "Animated");
		Animation clips = animated.AddComponent<Animation>();
		// Each clip is 0.2 long, one for appearing and one for disappearing.
		popup.appearAnimation = Clip(clips, "PopupAppear", 0.2f);
		popup.disappearAnimation = Clip(clips, "PopupDisappear", 0.2f);
		popup.animationManager = animated.AddComponent<EQEQAnimationManager>();
		popup.prewarmAnimations = new Animation[] { clips };
		// At 20 characters per second the text is still typing 29 steps after ShowPopup, which the
		// first test relies on.
		popup.charactersPerSecond = 20f;
		root.SetActive(true);
	}

	public override void Dispose()
	{
		BBStateMachine.ChangeState("startscreen");
		base.Dispose();
	}

	static SpeechPopupParameters Parameters(string text, SpeechPopupParameters.DisappearStyle style)
	{
		SpeechPopupParameters spp = new GameObject("Popup").AddComponent<SpeechPopupParameters>();
		spp.popupText = text;
		spp.disappearStyle = style;
		spp.portrait = SpeechPopupParameters.Portrait.portrait_professor;
		return spp;
	}

	static void Tap()
	{
		// The button is held for one step and released on the next, so the controller sees a press
		// and a release.
		Input.SetMouseButton(0, true);
		Engine.Step();
		Input.SetMouseButton(0, false);
		Engine.Step();
	}

	[Fact]
	public void TheBubbleTypesTheMarkedUpTextATapFinishesItAndTheNextClosesIt()
	{
		SpeechPopupParameters spp = Parameters("Oh *no*, _weird_!", SpeechPopupParameters.DisappearStyle.AfterContinue);
		int completed = 0;

		// The bubble is at full scale and the generic popup sound plays as soon as ShowPopup
		// returns; the AfterContinue style shows the continue label.
		popup.ShowPopup(spp, delegate { completed++; });
		Assert.Equal(Vector3.one, popup.speechPopup.transform.localScale);
		Assert.Equal("Professor Q", popup.professorHeadRoot.GetComponentInChildren<UILabel>().text);
		Assert.True(popup.continueLabelHolder.activeSelf);
		Assert.Contains(MasterAudio.GetGroupInfo(Sounds.GUISounds.GenericPopUp)._sources, s => s.variation.IsPlaying);
		Engine.Step(29);
		Assert.Equal(SpeechPopupController.PopupState.Appearing, popup.popupState);
		// Markup becomes colour tags while typing: the whole text is wrapped in one colour, a
		// *...* span opens another and an _..._ span a third, each closed with [-]. Midway only
		// the first four visible characters, Oh n, are present and the span being typed is not yet
		// closed.
		Assert.Equal("[641E00]Oh [0064AA]n", popup.bubbleLabel.text);

		// A first tap while typing completes the text and makes the popup Visible without closing
		// it or calling back.
		Tap();
		Assert.Equal(SpeechPopupController.PopupState.Visible, popup.popupState);
		Assert.Equal("[641E00]Oh [0064AA]no[-], [006400]weird[-]!", popup.bubbleLabel.text);
		Assert.Equal(0, completed);

		// A second tap closes it: 20 steps later the callback has run once and the bubble is
		// scaled to zero.
		Tap();
		Engine.Step(20);
		Assert.Equal(1, completed);
		Assert.Equal(SpeechPopupController.PopupState.Hidden, popup.popupState);
		Assert.Equal(Vector3.zero, popup.speechPopup.transform.localScale);
	}

	[Fact]
	public void ThePlayersBodyTriggerShowsThePopupOnceAndLeavingItHidesIt()
	{
		// With the OnTriggerExit style the popup closes when the bird's body leaves the trigger.
		SpeechPopupParameters spp = Parameters("Hi", SpeechPopupParameters.DisappearStyle.OnTriggerExit);
		GameObject body = new GameObject("bodyTrigger");
		body.layer = 11;
		Collider bodyCollider = body.AddComponent<BoxCollider>();
		GameObject wheel = new GameObject("wheel");
		wheel.layer = 11;

		// The wheel is on layer 11 too, but only the collider named bodyTrigger opens the popup.
		spp.SendMessage("OnTriggerEnter", wheel.AddComponent<BoxCollider>());
		Assert.Equal(SpeechPopupController.PopupState.Hidden, popup.popupState);
		spp.SendMessage("OnTriggerEnter", bodyCollider);
		Assert.Equal(SpeechPopupController.PopupState.Appearing, popup.popupState);
		Engine.Step(60);
		Assert.Equal(SpeechPopupController.PopupState.Visible, popup.popupState);

		spp.SendMessage("OnTriggerExit", bodyCollider);
		Engine.Step(20);
		Assert.Equal(SpeechPopupController.PopupState.Hidden, popup.popupState);
		// A second entry after closing shows nothing: the trigger opens its popup only once.
		spp.SendMessage("OnTriggerEnter", bodyCollider);
		Assert.Equal(SpeechPopupController.PopupState.Hidden, popup.popupState);
	}

	[Fact]
	public void ANewPopupReplacesTheShownOneOnlyWhenItForcesAndADelayedOneClosesItselfAndLiftsThePause()
	{
		List<string> done = new List<string>();
		SpeechPopupParameters first = Parameters("First", SpeechPopupParameters.DisappearStyle.AfterContinue);
		// first pauses the game; two steps after showing, Time.timeScale is 0.
		first.pauseGame = true;
		popup.ShowPopup(first, delegate { done.Add("first"); });
		Engine.Step(2);
		Assert.Equal(0f, Time.timeScale);

		SpeechPopupParameters polite = Parameters("Polite", SpeechPopupParameters.DisappearStyle.AfterDelay);
		// With forceOverride false the request is dropped while another popup is shown: the shown
		// parameters stay first and the polite callback never runs.
		polite.forceOverride = false;
		popup.ShowPopup(polite, delegate { done.Add("polite"); });
		Assert.Same(first, popup.parameters);

		SpeechPopupParameters urgent = Parameters("Urgent", SpeechPopupParameters.DisappearStyle.AfterDelay);
		urgent.disappearDelay = 0.5f;
		// urgent leaves forceOverride unset and takes over: first's callback runs as it is
		// replaced, and the pause first set holds while urgent is shown.
		popup.ShowPopup(urgent, delegate { done.Add("urgent"); });
		Assert.Equal(new List<string> { "first" }, done);
		Assert.Same(urgent, popup.parameters);
		// After 60 steps urgent is visible and the game still paused; its 0.5 delay runs out
		// within 60 more steps, when it closes by itself, calls back and sets timeScale to 1.
		Engine.Step(60);
		Assert.Equal(SpeechPopupController.PopupState.Visible, popup.popupState);
		Assert.Equal(0f, Time.timeScale);

		Engine.Step(60);
		Assert.Equal(new List<string> { "first", "urgent" }, done);
		Assert.Equal(SpeechPopupController.PopupState.Hidden, popup.popupState);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void APausingPopupThatTakesOverOrFollowsFromACallbackHoldsThePauseOnlyUntilItCloses()
	{
		SpeechPopupParameters first = Parameters("First", SpeechPopupParameters.DisappearStyle.AfterDelay);
		SpeechPopupParameters urgent = Parameters("Urgent", SpeechPopupParameters.DisappearStyle.AfterDelay);
		first.pauseGame = urgent.pauseGame = true;
		first.disappearDelay = urgent.disappearDelay = 0.5f;
		// Two pausing popups in a row, the second overriding the first, must leave timeScale at 1
		// once the second has closed, with nothing left over from the first.
		popup.ShowPopup(first);
		Engine.Step(2);
		popup.ShowPopup(urgent);
		Engine.Step(120);
		Assert.Equal(SpeechPopupController.PopupState.Hidden, popup.popupState);
		Assert.Equal(1f, Time.timeScale);

		SpeechPopupParameters next = Parameters("Next", SpeechPopupParameters.DisappearStyle.AfterDelay);
		next.pauseGame = true;
		next.disappearDelay = 0.5f;
		// A pausing popup shown from first's closing callback must carry the pause on: 80 steps
		// in, next is shown and time is stopped, and once it closes time runs again.
		popup.ShowPopup(first, delegate { popup.ShowPopup(next); });
		Engine.Step(80);
		Assert.Same(next, popup.parameters);
		Assert.Equal(0f, Time.timeScale);
		Engine.Step(120);
		Assert.Equal(SpeechPopupController.PopupState.Hidden, popup.popupState);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheCameraQueueActivatesOnlyTheLatestRequestedObjectAndFallsBackWhenItIsDestroyed()
	{
		Dictionary<string, bool> active = new Dictionary<string, bool>();
		GameObject map = new GameObject("Map");
		GameObject dialog = new GameObject("Dialog");
		// Each object registers with the callback the queue calls to switch it on or off; asking
		// about an object that was never added throws.
		CameraQueue.Instance.AddQueueObject(map, delegate(bool on) { active["map"] = on; });
		CameraQueue.Instance.AddQueueObject(dialog, delegate(bool on) { active["dialog"] = on; });
		Assert.Throws<System.Exception>(() => CameraQueue.Instance.SetShouldBeActive(new GameObject("Stranger"), true));

		CameraQueue.Instance.SetShouldBeActive(map, true);
		// The latest request wins: dialog is switched on and map off, though map also asked to be
		// active.
		CameraQueue.Instance.SetShouldBeActive(dialog, true);
		Assert.True(active["dialog"]);
		Assert.False(active["map"]);

		// Once dialog is destroyed the queue falls back within two steps to map, whose request
		// still stands.
		Object.Destroy(dialog);
		Engine.Step(2);
		Assert.True(active["map"]);
	}
}
