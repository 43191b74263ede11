/*
 * Checks the friend-connect buttons of three dialogs and the Facebook invite item. It checks which
 * buttons each one shows, that a tap asks the external connection manager for exactly one connect,
 * and that a tapped button keeps working after a connect that ends not signed in. Each test builds
 * its objects by hand and steps the engine. It then reads the connections announced through
 * ExternalFriendsReady, which the constructor collects into one list that every tap in the test
 * adds to. Each button's count of up-started listeners is compared before and after taps.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FriendsTests : GameTest
{
	/// <summary>
	/// Every connection announced during the test, in order, so answers[0] is the first tap's
	/// result and the count equals the number of connects made.
	/// </summary>
	readonly List<ExternalConnection> answers = new List<ExternalConnection>();

	public FriendsTests()
	{
		// GameTest's constructor runs before this body and sets every static delegate field of the
		// game back to null. After that reset this list's Add is the event's only handler, so
		// connections from earlier tests cannot appear here.
		ExternalConnectionManager.ExternalFriendsReady += answers.Add;
	}

	/// <summary>
	/// A wobble button child of aParent with a WobbleAnimation created in memory, so each test gets
	/// its own animation instance.
	/// </summary>
	static GameObject Button(GameObject aParent, string aName)
	{
		GameObject button = new GameObject(aName);
		button.transform.parent = aParent.transform;
		button.AddComponent<UIWobbleButton>().animation = ScriptableObject.CreateInstance<WobbleAnimation>();
		return button;
	}

	// A finger down and up on the button; its up animation starts after the down one (0.3 s).
	static void Tap(GameObject aButton)
	{
		// The messages go in the order a touch delivers them: press, click, release. The 60 steps
		// let the animations and the work they start run before the caller asserts.
		aButton.SendMessage("OnPress", true);
		aButton.SendMessage("OnClick");
		aButton.SendMessage("OnPress", false);
		Engine.Step(60);
	}

	/// <summary>
	/// How many callbacks sit on the button's onButtonUpStarted list; the tests compare it before
	/// and after taps.
	/// </summary>
	static int Listeners(GameObject aButton)
	{
		return aButton.GetComponent<UIWobbleButton>().onButtonUpStarted.Count;
	}

	[Fact]
	public void PlayWithFriendsButtonsStayAfterAConnectThatIsNotSignedIn()
	{
		// The dialog gets a UIPanel and a Grid child holding the three buttons. The helper's
		// fields are all set before the first Engine.Step, so its startup sees them.
		GameObject dialog = new GameObject("PlayWithFriends");
		dialog.AddComponent<UIPanel>();
		GameObject grid = new GameObject("Grid");
		grid.transform.parent = dialog.transform;
		PlayWithFriendsDialogHelper helper = dialog.AddComponent<PlayWithFriendsDialogHelper>();
		helper.grid = grid.AddComponent<UIGrid>();
		helper.facebookButton = Button(grid, "Facebook");
		helper.twitterButton = Button(grid, "Twitter");
		helper.gamecenterButton = Button(grid, "Gamecenter");
		helper.downloadDialogPrefab = new GameObject("DownloadDialog");
		Engine.Step();
		Assert.True(helper.facebookButton.activeSelf);
		Assert.False(helper.twitterButton.activeSelf);
		Assert.True(helper.gamecenterButton.activeSelf);
		// With Twitter hidden, the grid puts Gamecenter in the second cell at x = 200, one default
		// UIGrid cell width from Facebook.
		Assert.Equal(new Vector3(200f, 0f, 0f), helper.gamecenterButton.transform.localPosition);

		// A Facebook tap gives one not-connected Facebook connection. The dialog keeps its button,
		// both shown buttons still have one listener each, and no FriendDownloadDialog is created.
		Tap(helper.facebookButton);
		Assert.Single(answers);
		Assert.Equal(ExternalConnectionManager.Platform.Facebook, answers[0].Platform);
		Assert.False(answers[0].IsConnected());
		Assert.True(helper.facebookButton.activeSelf);
		Assert.Equal(1, Listeners(helper.facebookButton));
		Assert.Equal(1, Listeners(helper.gamecenterButton));
		Assert.Null(Object.FindObjectOfType(typeof(FriendDownloadDialog)));

		// Game Center behaves the same way, and its answer is the second entry.
		Tap(helper.gamecenterButton);
		Assert.Equal(2, answers.Count);
		Assert.False(answers[1].IsConnected());
		Assert.True(helper.gamecenterButton.activeSelf);
		Assert.Equal(1, Listeners(helper.gamecenterButton));

		// Only one connect for a tap: the listeners come back once.
		Tap(helper.facebookButton);
		Assert.Equal(3, answers.Count);
		Assert.Equal(1, Listeners(helper.facebookButton));
	}

	[Fact]
	public void SocialMediaLinksOfferFacebookOnlyAndShiftByTheShownButtons()
	{
		// Links starts at x = 500 and is inactive while the script's fields are filled. Unity runs
		// no Awake or OnEnable on an inactive object, so the script first starts at
		// SetActive(true) with all its fields set.
		GameObject panel = new GameObject("Panel");
		GameObject links = new GameObject("Links");
		links.transform.parent = panel.transform;
		links.transform.localPosition = new Vector3(500f, 0f, 0f);
		links.SetActive(false);
		SocialMediaLinks script = links.AddComponent<SocialMediaLinks>();
		script.externalConnections = links.AddComponent<UIGrid>();
		script.externalConnections.cellWidth = 120f;
		script.facebookButton = Button(links, "Facebook");
		script.twitterButton = Button(links, "Twitter");
		script.gamecenterButton = Button(links, "Gamecenter");
		links.SetActive(true);
		Engine.Step();
		Assert.True(script.facebookButton.activeSelf);
		Assert.False(script.twitterButton.activeSelf);
		Assert.False(script.gamecenterButton.activeSelf);
		// Only Facebook shows, and Links moves left by one 120 cellWidth: 500 - 120 = 380.
		Assert.Equal(380f, links.transform.localPosition.x, 3);

		// Disabling takes Facebook's listener away. Enabling again must not shift Links a second
		// time, so it stays at 380.
		links.SetActive(false);
		Assert.Equal(0, Listeners(script.facebookButton));
		links.SetActive(true);
		Assert.Equal(380f, links.transform.localPosition.x, 3);
		Engine.Step();

		Tap(script.facebookButton);
		Assert.Single(answers);
		Assert.False(answers[0].IsConnected());
		Assert.True(script.facebookButton.activeSelf);
		Assert.Equal(1, Listeners(script.facebookButton));

		// InviteFacebook removes the listener at once; it is back two steps later.
		script.InviteFacebook();
		Assert.Equal(0, Listeners(script.facebookButton));
		Engine.Step(2);
		Assert.Equal(1, Listeners(script.facebookButton));
	}

	[Fact]
	public void ScoreListSocialMediaReshowsItsButtonsAfterAFailedConnect()
	{
		GameObject item = new GameObject("SocialItem");
		ScoreListSocialMedia script = item.AddComponent<ScoreListSocialMedia>();
		script.facebookButton = Button(item, "Facebook");
		script.gamecenterButton = Button(item, "Gamecenter");
		// Facebook shows and Game Center stays hidden from the first step.
		Engine.Step();
		Assert.True(script.facebookButton.activeSelf);
		Assert.False(script.gamecenterButton.activeSelf);

		// After the failed Facebook connect the button stays visible and gets its single listener
		// back.
		Tap(script.facebookButton);
		Assert.Single(answers);
		Assert.Equal(ExternalConnectionManager.Platform.Facebook, answers[0].Platform);
		Assert.True(script.facebookButton.activeSelf);
		Assert.Equal(1, Listeners(script.facebookButton));
	}

	[Fact]
	public void InviteButtonWorksAgainAfterTheInviteIsCancelled()
	{
		GameObject item = new GameObject("InviteItem");
		ScoreListInviteFriendFB invite = item.AddComponent<ScoreListInviteFriendFB>();
		// The invite item holds the UIWobbleButton component itself, not the GameObject.
		invite.inviteButton = Button(item, "Invite").GetComponent<UIWobbleButton>();
		Engine.Step();
		// The invite listener is registered on the first step.
		Assert.Equal(1, Listeners(invite.inviteButton.gameObject));

		// The listener is one-shot, and the count is 1 again after each tap, so a second tap finds
		// it again.
		Tap(invite.inviteButton.gameObject);
		Assert.Equal(1, Listeners(invite.inviteButton.gameObject));
		Assert.True(invite.inviteButton.onButtonUpStarted[0].oneShot);
		Tap(invite.inviteButton.gameObject);
		Assert.Equal(1, Listeners(invite.inviteButton.gameObject));
	}
}
