/*
 * Offers to unlock the level's best replay ghost for fuel. OnShowDialog requires a best replay
 * that is locked, otherwise it throws, and then Init shows the "unlock_bestghost" price against
 * the player's available fuel. With enough fuel the yes button buys; without it the get-more
 * button opens the fuel shop and a fuel-change listener switches the buttons once the balance
 * covers the price. A successful unlock marks the session as a success and queues a level restart
 * that runs after the dialog closes through DialogHelper.
 */
using UnityEngine;

using LORNEREX;
using System.Collections.Generic;
using Debug = LORNEREX.Debug;

public class UnlockGhostDialogHelper : MonoBehaviour {

	public UILabel priceText;
	public UILabel nameLabel;
	public UITexture birdModel;

	public UIWobbleButton yesButton;
	public UIWobbleButton getMoreButton;

	private UnityEngine.Color32 _hasEnoughMoneyColor = new UnityEngine.Color32(240, 160, 0, 255);
	private UnityEngine.Color32 _hasNotEnoughMoneyColor = new UnityEngine.Color32(255, 100, 50, 255);
	
	private UnityEngine.Color32 _hasEnoughMoneyStrokeColor = new UnityEngine.Color32(100, 50, 0, 255);
	private UnityEngine.Color32 _hasNotEnoughMoneyStrokeColor = new UnityEngine.Color32(150, 0, 0, 255);
	
	private UserInfo _user;
	private Level _level;

	public void Init(UserInfo aUser, Level aLevel) {
		_user = aUser;
		_level = aLevel;

		BBProduct _product = ProductManager.Instance.GetProduct("unlock_bestghost");

		priceText.text = _product.litkuPrice.ToString();

		nameLabel.text = BBMisc.getCleanedUpNickname(aUser.name);

		// For example a price of 300 with 250 available marks the price red and offers more fuel
		// instead of buying.
		bool hasEnoughMoney = _product.litkuPrice <= ProductManager.Instance.AvailableTotalLitku;
		if (!hasEnoughMoney) {
			priceText.effectColor = _hasNotEnoughMoneyStrokeColor;
			priceText.color = _hasNotEnoughMoneyColor;

			yesButton.gameObject.SetActive(false);
			getMoreButton.gameObject.SetActive(true);

			EventDelegate.Add(getMoreButton.onClickUpAnimationStarted, BuyMoreLitku);

			ProductManager.LitkuAmountsChanged += HandleLitkuAmountsChanged;
		} else {
			priceText.effectColor = _hasEnoughMoneyStrokeColor;
			priceText.color = _hasEnoughMoneyColor;
			
			yesButton.gameObject.SetActive(true);
			getMoreButton.gameObject.SetActive(false);

			// NGUI's one-shot flag removes PurchaseGhost after its first call, so one Init allows
			// one purchase.
			EventDelegate.Add(yesButton.onClickUpAnimationStarted, PurchaseGhost, true);
		}

		BirdAppearanceData _userAppearance = BirdAppearanceData.CreateFromUser(_user);
		ReplayBirdPhotoBoothController.MakeTexture2D(ReplayBirdPhotoBoothController.CameraAngle.Stylish, _userAppearance, birdModel);
	}


	public void OnShowDialog(DialogParameters dp) {
		Debug.LogTrace("OnShowDialog", Debug.cat.mainMenu, gameObject);

		RecordScore bestRecordScore = ReplayManager.Instance.getBestReplay();
		if (bestRecordScore == null) {
			throw new System.Exception("There is no best replay in this level!");
		}
		if (!ReplayManager.Instance.isReplayLocked(bestRecordScore)) {
			throw new System.Exception("Best replay is not locked in this level!");
		}

		Init(bestRecordScore.UserInfoFromCache, LevelData.Instance.CurrentLevel);
	}

	/// <summary>
	/// The passed amount is ignored; price and total are read again, and after switching to the yes
	/// button the handler unsubscribes.
	/// </summary>
	private void HandleLitkuAmountsChanged(int aAmount) {

		// check if we have enough for the bestghost
		if (ProductManager.Instance.GetProduct("unlock_bestghost").litkuPrice <= ProductManager.Instance.AvailableTotalLitku) {
			priceText.effectColor = _hasEnoughMoneyStrokeColor;
			priceText.color = _hasEnoughMoneyColor;

			yesButton.gameObject.SetActive(true);
			getMoreButton.gameObject.SetActive(false);

			EventDelegate.Remove(getMoreButton.onClickUpAnimationStarted, BuyMoreLitku);
			EventDelegate.Add(yesButton.onClickUpAnimationStarted, PurchaseGhost, true);

			ProductManager.LitkuAmountsChanged -= HandleLitkuAmountsChanged;
		}
	}
	
	private void BuyMoreLitku() {
		MasterGUIController.Instance.ShowShop(ShopTabController.Tab.Fuel);
	}
	
	private void PurchaseGhost() {
		ProductManager.PurchaseProcessed += HandleUnlockSuccess;

		ProductManager.Instance.UnlockGhost(_level, _user, GetComponent<DialogHelper>().dialogParameters.dialogName);
	}
	



	/// <summary>
	/// The dialog closes on failure too, without success, so the manager reports it as canceled.
	/// </summary>
	private void HandleUnlockSuccess(bool aSuccess, BBProduct aProduct, string aMessage, System.Exception e = null) {

		if (aSuccess) {
			GetComponent<DialogHelper>().dialogParameters.sessionVariables.SetToSuccess();
			GetComponent<DialogHelper>().dialogParameters.FirePurchaseSuccessEvent();
			// The restart is deferred to the session's delayedEvent so it runs only after the
			// dialog has been destroyed.
			GetComponent<DialogHelper>().dialogParameters.sessionVariables.delayedEvent += delegate() {
				// restart the level
				MasterGUIController.Instance.RestartLevel(MasterGUIController.RestartSource.Game);
			};
		}
		
		HideDialog();
	}
	
	/// <summary>
	/// Listeners come off before closing so no button or fuel event reaches this dialog during the
	/// hide animation.
	/// </summary>
	private void HideDialog() {
		
		// remove listeners
		EventDelegate.Remove(yesButton.onClickUpAnimationStarted, PurchaseGhost);
		
		EventDelegate.Remove(getMoreButton.onClickUpAnimationStarted, BuyMoreLitku);
		
		RemoveProductManagerListeners();
		
		GetComponent<DialogHelper>().CloseDialog();
	}

	private void RemoveProductManagerListeners() {

		// also because of the buying renew product event
		ProductManager.LitkuAmountsChanged -= HandleLitkuAmountsChanged;
		
		ProductManager.PurchaseProcessed -= HandleUnlockSuccess;
	}

}
