using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The HUD's booster rack. The selected boosters are the player's booster licences
/// (PlayerData.GetSelectedBoosters); a click on a rack item takes or gives back the licence, and
/// is refused when the fuel does not cover the selected boosters plus this one. When the bobopult
/// launches (gameStarts) the rack is locked and each selected booster's fuel is paid; a booster
/// the fuel no longer covers is given back. Items are the BoosterItemScripts among the children,
/// by booster id in child order.
/// </summary>
public class BoosterGridScript : MonoBehaviour {

	private Dictionary<string, BoosterItemScript> items;
	private bool gameStarted;

	private void Start() {
		PlayerData.Instance.selectedBoostersChangedEvent += Refresh;
		ProductManager.LitkuAmountsChanged += HandleLitkuAmountsChanged;
		Refresh();
	}

	private void OnDestroy() {
		PlayerData.Instance.selectedBoostersChangedEvent -= Refresh;
		ProductManager.LitkuAmountsChanged -= HandleLitkuAmountsChanged;
	}

	public IDictionary<string, BoosterItemScript> getBoosterItemScripts() {
		if (items == null) {
			items = new Dictionary<string, BoosterItemScript>();
			foreach (BoosterItemScript item in GetComponentsInChildren<BoosterItemScript>()) {
				items[item.boosterID] = item;
			}
		}
		return items;
	}

	public int getTotalActiveBoosters() {
		return PlayerData.Instance.GetSelectedBoosters().Count;
	}

	/// <summary>
	/// True when the fuel covers at least one booster of the rack.
	/// </summary>
	public bool isFuelForSomeBooster() {
		foreach (BoosterItemScript item in getBoosterItemScripts().Values) {
			if (item.Price <= ProductManager.Instance.AvailableTotalLitku) {
				return true;
			}
		}
		return false;
	}

	public void ToggleBooster(BoosterItemScript item) {
		if (gameStarted) {
			return;
		}
		List<string> selected = PlayerData.Instance.GetSelectedBoosters();
		bool select = !selected.Contains(item.boosterID);
		if (select && SelectedPrice(selected) + item.Price > ProductManager.Instance.AvailableTotalLitku) {
			MasterAudio.PlaySound(Sounds.GUISounds.ForbiddenSelect);
			return;
		}
		MasterAudio.PlaySound(Sounds.GUISounds.Select);
		PlayerData.OwnUser.setProduct(item.boosterID, select ? 1 : 0);
		SaveSelection();
	}

	public void gameStarts() {
		gameStarted = true;
		bool changed = false;
		foreach (string boosterID in PlayerData.Instance.GetSelectedBoosters()) {
			int price = ProductManager.Instance.GetProduct(boosterID).litkuPrice;
			if (price <= ProductManager.Instance.AvailableTotalLitku) {
				ProductManager.Instance.ConsumeLitku(price);
			} else {
				PlayerData.OwnUser.setProduct(boosterID, 0);
				changed = true;
			}
		}
		if (changed) {
			SaveSelection();
		}
	}

	private int SelectedPrice(List<string> selected) {
		int price = 0;
		foreach (string boosterID in selected) {
			price += ProductManager.Instance.GetProduct(boosterID).litkuPrice;
		}
		return price;
	}

	private void SaveSelection() {
		UnityLayer.SaveUserInfo(PlayerData.OwnUser);
		PlayerData.Instance.Save();
		PlayerData.Instance.FireSelectedBoostersChangedEvent();
	}

	private void HandleLitkuAmountsChanged(int aAmount) {
		Refresh();
	}

	/// <summary>
	/// Shows each item's state and switches the HUD's control buttons to their booster look.
	/// </summary>
	private void Refresh() {
		List<string> selected = PlayerData.Instance.GetSelectedBoosters();
		int fuel = ProductManager.Instance.AvailableTotalLitku;
		foreach (BoosterItemScript item in getBoosterItemScripts().Values) {
			item.UpdateLayout(selected.Contains(item.boosterID), item.Price <= fuel);
		}
		if (IngameGUIUpdate.Instance != null) {
			IngameGUIUpdate.Instance.updateButtonsBySelectedBoosters(selected.Contains(BBProduct.Booster.Speed), selected.Contains(BBProduct.Booster.Helium));
		}
	}
}
