/*
 * Tests of the dialog flow: showing a dialog, pausing the game, buying through its button,
 * cancelling with the click mask and chaining dialogs. Each test builds the manager's scene in the
 * constructor. The scene has a click mask and a holder with 0.25-second show and hide clips. Each
 * dialog prefab is registered under "Dialog Manager Dialogs/" with RegisterDialog, and
 * DialogParameters from Parameters shows it. The engine is stepped through the animations, buttons
 * are tapped, and tests check callback order, the time scale, the mask, the holder's child and
 * Mixpanel events.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CoreDialogTests : GameTest
{
	DialogManagerController manager;

	public CoreDialogTests()
	{
		// The constructor enters level_selection and Dispose returns to startscreen, so each test
		// starts from the same state; the shop test relies on seeing the state change away from
		// level_selection.
		BBStateMachine.ChangeState("level_selection");
		// The dialog manager's scene: a click mask and the holder that plays the show and hide clips.
		GameObject root = new GameObject("DialogManager");
		manager = root.AddComponent<DialogManagerController>();
		manager.clickMask = Child(root, "ClickMask");
		manager.clickMask.SetActive(false);
		manager.dialogHolder = Child(root, "DialogHolder");
		Animation clips = manager.dialogHolder.AddComponent<Animation>();
		manager.showDialogAnimation = Clip(clips, "DialogShow", 0.25f);
		manager.hideDialogAnimation = Clip(clips, "DialogHide", 0.25f);
		manager.dialogHolder.AddComponent<EQEQAnimationManager>();
	}

	public override void Dispose()
	{
		BBStateMachine.ChangeState("startscreen");
		base.Dispose();
	}

	static GameObject Button(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		// Each button gets a UIWobbleButton with its own WobbleAnimation asset, and Tap's OnPress
		// and OnClick messages reach this component.
		go.AddComponent<UIWobbleButton>().animation = ScriptableObject.CreateInstance<WobbleAnimation>();
		return go;
	}

	// A dialog prefab under "Dialog Manager Dialogs/", its helper wired as in the prefab.
	static GameObject RegisterDialog(string dialogName)
	{
		GameObject prefab = new GameObject(dialogName);
		// The key joins the path and the dialog name; Parameters gives the manager the same name,
		// so a mismatch leaves nothing to show.
		Engine.Resources["Dialog Manager Dialogs/" + dialogName] = prefab;
		DialogHelper helper = prefab.AddComponent<DialogHelper>();
		helper.productToBuy = string.Empty;
		helper.buyButton = Button(prefab, "BuyButton");
		helper.buyButtonLabel = Child(helper.buyButton, "Label").AddComponent<UILabel>();
		helper.closeButton = Button(prefab, "CloseButton");
		return prefab;
	}

	static DialogParameters Parameters(string dialogName, string product)
	{
		// Each dialog pauses the game, shows the mask and closes on a mask click; the tests check
		// the time scale of 0 and mask closing against these settings.
		DialogParameters dp = new GameObject("Parameters").AddComponent<DialogParameters>();
		dp.dialogName = dialogName;
		dp.productToBuy = product;
		dp.pauseGame = true;
		dp.showClickMask = true;
		dp.exitClickType = DialogParameters.ExitClickType.ClickMaskClick;
		return dp;
	}

	static void Tap(GameObject button)
	{
		// One frame passes between press and release before the click is sent.
		button.SendMessage("OnPress", true);
		Engine.Step();
		button.SendMessage("OnPress", false);
		button.SendMessage("OnClick");
	}

	GameObject Shown()
	{
		// The shown dialog is the holder's first child; null means none is shown, including after
		// one has closed and been removed.
		return manager.dialogHolder.transform.childCount > 0 ? manager.dialogHolder.transform.GetChild(0).gameObject : null;
	}

	[Fact]
	public void TheBuyButtonShowsTheCoinPriceAndBuysTheProductThenTheDialogCloses()
	{
		RegisterDialog("BuyGear");
		// 5000 coins cover the 2599 price the label is expected to show.
		PlayerData.OwnUser.freeCoins = 5000;
		DialogParameters dp = Parameters("BuyGear", "hat_tophat");
		List<string> calls = new List<string>();
		EventDelegate.Add(dp.onPurchaseSuccess, delegate { calls.Add("purchased"); });
		EventDelegate.Add(dp.onCloseDialog, delegate { calls.Add("closed"); });

		dp.ShowDialog();
		GameObject dialog = Shown();
		Assert.Equal("2 599", dialog.GetComponent<DialogHelper>().buyButtonLabel.text);
		Assert.True(manager.clickMask.activeSelf);
		Engine.Step(30);
		// pauseGame holds the time scale at 0 once the dialog has run its show frames.
		Assert.Equal(0f, Time.timeScale);

		Tap(dialog.GetComponent<DialogHelper>().buyButton);
		Engine.Step(90);
		Assert.Equal(1, PlayerData.OwnUser.getProduct("hat_tophat"));
		Assert.Equal(5000 - 2599, ProductManager.Instance.AvailableTotalCoins);
		// Purchase success fires before close, and the close also clears sessionVariables and
		// restores the time scale to 1.
		Assert.Equal(new List<string> { "purchased", "closed" }, calls);
		Assert.Null(Shown());
		Assert.False(manager.clickMask.activeSelf);
		Assert.Null(dp.sessionVariables);
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains(Mixpanel.Sent, l => l.StartsWith("SendEvent Dialog success"));
	}

	[Fact]
	public void TheFuelDialogLabelShowsTheFuelAndPriceAndFallsBackWhenPricesFail()
	{
		GameObject prefab = RegisterDialog("GetMoreEnerQ");
		// The fuel helper shares the DialogHelper's label, so both write to the same text.
		prefab.AddComponent<GetMoreEnerQDialogHelper>().buyButtonLabel = prefab.GetComponent<DialogHelper>().buyButtonLabel;

		Parameters("GetMoreEnerQ", "litku_S").ShowDialog();
		Engine.Step();
		DialogHelper helper = Shown().GetComponent<DialogHelper>();
		Assert.Equal("GET 1200 FUEL (5999)", helper.buyButtonLabel.text);

		ProductManager.Instance.FireProductPricesFailed("no store");
		// When prices fail, the label becomes "???" and the buy button is hidden at once, with no
		// frame stepped.
		Assert.Equal("???", helper.buyButtonLabel.text);
		Assert.False(helper.buyButton.activeSelf);
	}

	[Fact]
	public void TheShopButtonClosesTheDialogThenItsDelayedEventOpensTheShop()
	{
		GameObject fuelSelected = new GameObject("Selected");
		CoreScreenNavigationTests.RegisterShopScene(fuelSelected);
		GameObject prefab = RegisterDialog("NeedFuel");
		prefab.GetComponent<DialogHelper>().enerqShopButton = Button(prefab, "ShopButton");
		DialogParameters dp = Parameters("NeedFuel", string.Empty);
		List<string> calls = new List<string>();
		EventDelegate.Add(dp.onCloseDialog, delegate { calls.Add("closed in " + BBStateMachine.CurrentState); });

		dp.ShowDialog();
		Engine.Step(30);
		Tap(Shown().GetComponent<DialogHelper>().enerqShopButton);
		Engine.Step(90);
		// The close callback runs while the state is still level_selection, so the shop opens only
		// after the dialog has closed.
		Assert.Equal(new List<string> { "closed in level_selection" }, calls);
		Assert.Equal("shop", BBStateMachine.CurrentState);
		Assert.NotNull(ShopController.Instance);
		Assert.Contains(Mixpanel.Sent, l => l.StartsWith("SendEvent Dialog success"));
	}

	[Fact]
	public void OneDialogShowsAtATimeAndTheMaskClosesItOnlyOnceFullyShown()
	{
		RegisterDialog("First");
		RegisterDialog("Second");
		DialogParameters first = Parameters("First", string.Empty);
		List<string> closed = new List<string>();
		EventDelegate.Add(first.onCloseDialog, delegate { closed.Add("First"); });

		first.ShowDialog();
		// A second ShowDialog while First is up adds nothing; the holder keeps one child.
		Parameters("Second", string.Empty).ShowDialog();
		Assert.Equal(1, manager.dialogHolder.transform.childCount);
		Assert.Equal("First", Shown().name.Replace("(Clone)", ""));

		// This click comes before any frame has run, while the show clip is playing, and closes
		// nothing.
		manager.clickMask.SendMessage("OnClick");
		Engine.Step(30);
		Assert.Empty(closed);
		manager.clickMask.SendMessage("OnClick");
		Engine.Step(30);
		Assert.Equal(new List<string> { "First" }, closed);
		// Shown() is null 30 frames after the close, so the Second request was not kept to show
		// later within that span.
		Assert.Null(Shown());
		Assert.Contains(Mixpanel.Sent, l => l.StartsWith("SendEvent Dialog canceled"));
	}

	[Fact]
	public void ACloseCallbackOpensTheNextDialogWhichShowsAndClosesInTurn()
	{
		RegisterDialog("First");
		RegisterDialog("Second");
		DialogParameters first = Parameters("First", string.Empty);
		DialogParameters second = Parameters("Second", string.Empty);
		List<string> closed = new List<string>();
		// Showing Second from inside First's close callback, which the test expects to work once
		// First has gone.
		EventDelegate.Add(first.onCloseDialog, delegate { closed.Add("First"); second.ShowDialog(); });
		EventDelegate.Add(second.onCloseDialog, delegate { closed.Add("Second"); });

		first.ShowDialog();
		Engine.Step(30);
		manager.clickMask.SendMessage("OnClick");
		Engine.Step(60);
		Assert.Equal("Second", Shown().name.Replace("(Clone)", ""));
		// Unlike after a close, sessionVariables is set while the dialog is shown.
		Assert.NotNull(second.sessionVariables);

		manager.clickMask.SendMessage("OnClick");
		Engine.Step(30);
		Assert.Equal(new List<string> { "First", "Second" }, closed);
		Assert.Null(Shown());
	}
}
