/*
 * Drives one shop item tile: a browser or dialog fills its public fields, then calls UpdateLayout
 * to push them into the labels, image and buttons. A tile is in one of three states, equipped,
 * owned or for sale, and only the for-sale state shows a price. A click runs the delegates in
 * onItemClicked, which is how the owning browser or dialog learns which product was picked; the
 * tile itself buys nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ShopCoinProductItemController : MonoBehaviour {

    private static Color32 HAS_ENOUGH_MONEY_COLOR = new Color32(255, 255, 255, 255);
    private static Color32 HAS_NOT_ENOUGH_MONEY_COLOR = new Color32(255, 255, 255, 255);

    [HideInInspector]
    public List<EventDelegate> onItemClicked = new List<EventDelegate>();

    public DynamicTextureLoader textureLoader;
    public UISprite productImage;
    public Transform imageIndexHolder;
    
    public UILabel titleLabel;
    public UILabel descriptionLabel;
    public UILabel amountLabel;
    public UILabel speedBonusLabel;
    public GameObject speedBonus;
    public GameObject speedBonusNone;
    public GameObject speedBonusTier1;
    public GameObject speedBonusTier2;
    public GameObject speedBonusTier3;

    public GameObject buyButton;
    public UILabel buyLabel;
    public GameObject ownedButton;
    public GameObject inUseButton;

    public int priceAmount;
    public string formattedPrice;
    public string amountText;
    public string textureFilename;
    public string spriteName;
    public string title;
    public string description;
    public bool equipped;
    public bool owned;
    public bool hasEnoughCurrency;

    /// <summary>
    /// -1 means no indexed image; a value of 0 or more activates that child of imageIndexHolder.
    /// </summary>
    public int imageIndex = -1;

    /// <summary>
    /// Must be set before UpdateLayout, which passes it to GetBoostClass.
    /// </summary>
    public BBProduct product;

    private void Start() {
    }

    [ContextMenu("UpdateLayout")]
    public void UpdateLayout() {
        // A texture file takes priority over the atlas sprite; spriteName is applied only when no
        // file is given.
        if (!String.IsNullOrEmpty(textureFilename)) {
            textureLoader.filename_sd = textureFilename;
            textureLoader.filename_hd = textureFilename;
            textureLoader.LoadTexture();
        } else {
            productImage.spriteName = spriteName;
        }

        if (imageIndex >= 0 && imageIndexHolder != null) {
            imageIndexHolder.GetChild(imageIndex).gameObject.SetActive(true);
        }

        // An empty title, description or amount leaves whatever text the prefab already has.
        if (!String.IsNullOrEmpty(title)) {
            titleLabel.text = title;
        }

        if (!String.IsNullOrEmpty(description)) {
            descriptionLabel.text = description;
        }

        if (!String.IsNullOrEmpty(amountText)) {
            amountLabel.text = amountText;
        }

        // Equipped wins over owned, so an item that is both shows only the in-use button.
        if (equipped) {
            UpdateInUseButton(true);
            UpdateOwnedButton(false);
            buyButton.SetActive(false);
        } else if (owned) {
            UpdateInUseButton(false);
            UpdateOwnedButton(true);
            buyButton.SetActive(false);
        } else {
            UpdateInUseButton(false);
            UpdateOwnedButton(false);
            buyButton.SetActive(true);
            // A non-empty formattedPrice is shown as given and the label colour is left as it is;
            // otherwise the coin price is shown with a thousands separator and coloured by
            // hasEnoughCurrency.
            if (!String.IsNullOrEmpty(formattedPrice)) {
                buyLabel.text = formattedPrice;
            } else {
                buyLabel.text = BBMisc.FormatWithThousandSeparator(priceAmount);
                if (hasEnoughCurrency) {
                    buyLabel.color = HAS_ENOUGH_MONEY_COLOR;
                } else {
                    buyLabel.color = HAS_NOT_ENOUGH_MONEY_COLOR;
                }
            }
        }
        
        // Class 0 shows no tier, up to 10 is tier 1, 11 to 15 is tier 2 and anything above 15 is
        // tier 3, so a class of 12 lights speedBonusTier2.
        int boostClass = ProductManager.Instance.GetBoostClass(product);
        if (boostClass == 0) {   
        } else if (boostClass <= 10) {
            speedBonusTier1.SetActive(true);
        } else if (boostClass <= 15) {
            speedBonusTier2.SetActive(true);
        } else {
            speedBonusTier3.SetActive(true);
        }

    }

    /// <summary>
    /// The in-use and owned buttons may be absent from the prefab, so they are null-checked;
    /// buyButton is not checked and must be assigned.
    /// </summary>
    private void UpdateInUseButton(bool active) {
        if (inUseButton != null) {
            inUseButton.SetActive(active);
        }
    }

    private void UpdateOwnedButton(bool active) {
        if (ownedButton != null) {
            ownedButton.SetActive(active);
        }
    }

    /// <summary>
    /// Fires the delegates a browser or dialog attached when it created this tile.
    /// </summary>
    public void OnItemClicked() {
        LORNEREX.Debug.LogDebug("ShopCoinProductItemController OnItemClicked", LORNEREX.Debug.cat.Shop, gameObject);
        EventDelegate.Execute(onItemClicked);
    }

}
