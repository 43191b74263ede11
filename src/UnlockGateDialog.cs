/*
 * Shows the dialog for unlocking a star gate. Init adds up the player's stars from a world's first
 * level to the highest level before the gate, fills in the labels, wires the buttons and mask, and
 * fades in. The yes button buys the gate, or opens the coin shop when coins fall short and rewires
 * after it closes. HideDialog removes the handlers and deactivates the object once the fade-out
 * ends.
 */
using UnityEngine;
using System.Collections;

using LORNEREX;
using Debug = LORNEREX.Debug;

public class UnlockGateDialog : MonoBehaviour
{
	public UILabel gainedStarCount;
	public UILabel neededStarCount;
	public UILabel rewardText;
	public UILabel priceText;
	
	public UIWobbleButton yesButton;
	public UIWobbleButton noButton;
	
	public GameObject mask;
	
	private PlayerGateData _gateData;
	
	private float _lastUpdate;
	private float _updateInterval = 0.9f;
	
	public void Init(Stargate aGate)
	{
		GetComponent<UIPanel>().alpha = 0;
		int gainedStars = 0;
		System.Collections.Generic.IList<Level> _levelsBefore = aGate.LevelsBefore;
		
		int lastLevel = 0;
		// firstWorld ends as the world of the last entry in LevelsBefore; with no entries it stays
		// 1 and lastLevel stays 0.
		int firstWorld = 1;
		
		foreach(Level level in _levelsBefore)
		{
			firstWorld = WorldData.Instance.GetWorldForLevel(level).Index;
			lastLevel = Mathf.Max(lastLevel, level.Index);
		}
		
		int firstLevel = WorldData.Instance.GetWorld(firstWorld).FirstLevelIndex;
		
		for(int i = firstLevel; i <= lastLevel; i++)
		{
			Level _level = LevelData.Instance.GetLevelByIndex(i);
			gainedStars += PlayerData.Instance.GetStarCount(_level.ID);
		}
		
		// For example, a gate needing 30 stars with 24 gained shows "6 more stars".
		int neededStars = aGate.StarsToUnlock - gainedStars;
		if(neededStars > 0) {
			gainedStarCount.text = neededStars.ToString() + " more " + ((neededStars == 1) ? "star" : "stars") + " to break the ice";
		} else {
			gainedStarCount.text = "Reach the gate to break the ice";
		}
		
		// Replace edits the label's current text, so the placeholder is filled only on the first
		// Init.
		rewardText.text = rewardText.text.Replace("[PRIZE]", ProductManager.Instance.GetProduct("gate_unlock_prize").coinPrice.ToString());
		setNormalPriceText();
		
		_gateData = PlayerData.Instance.GetGateData(aGate.ID);

		InitButtons();
			
		
		EventDelegate.Add(noButton.onClickUpAnimationStarted, CancelDialog, true);
		UIEventListener.Get(mask).onClick += MaskClicked;		
		
		TweenAlpha.Begin(gameObject, 0.3f,1f);
	}
	
	private void InitButtons()
	{
		Debug.Log("init buttons", Debug.cat.UI);
		
		// Which one-shot listener is added depends on the balance at call time.
		if(ProductManager.Instance.AvailableTotalCoins >= ProductManager.Instance.GetProduct("unlock_milestonelevel").coinPrice)
		{
			EventDelegate.Add(yesButton.onClickUpAnimationStarted, PurchaseGate, true);
		} else {
			EventDelegate.Add(yesButton.onClickUpAnimationStarted, BuyMoreCoins, true);
		}
	}
	
	private void BuyMoreCoins()
	{
		EventDelegate.Add(ShopController.onShopClosed, delegate()
		{
			OnShopClosed();
		});
		
		MasterGUIController.Instance.ShowShop(ShopTabController.Tab.Coins);
	}
	
	private void OnShopClosed()
	{
		InitButtons();
	}
	
	private void PurchaseGate()
	{
		Debug.Log("buy gate", Debug.cat.UI);
	}
	
	private void HandleUnlockSuccess(bool aSuccess, BBProduct aProduct, string aMessage, System.Exception e = null)
	{
		ProductManager.PurchaseProcessed -= HandleUnlockSuccess;
		
		HideDialog();
	}
	
	private void MaskClicked(GameObject go)
	{
		HideDialog();
	}
	
	private void CancelDialog()
	{
		HideDialog();
	}
	
	private void HideDialog()
	{
		EventDelegate.Remove(yesButton.onClickUpAnimationStarted, PurchaseGate);
		EventDelegate.Remove(noButton.onClickUpAnimationStarted, CancelDialog);
		
		UIEventListener.Get(mask).onClick -= MaskClicked;
		
		TweenAlpha a = TweenAlpha.Begin(gameObject, 0.3f,0f);
		EventDelegate.Add(a.onFinished, delegate()
		{
			gameObject.SetActive(false);
		}, true);
	}
	
	private void setNormalPriceText()
	{
		priceText.text = ProductManager.Instance.GetProduct("unlock_milestonelevel").coinPrice + " to unlock now";
	}
}
