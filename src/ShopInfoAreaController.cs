/*
 * Keeps the shop's header area in step with the player: it shows the equipped bobopult sprite and
 * the hat and fender textures, dresses the bird preview, and shows coin and fuel totals. Totals
 * are re-read from ProductManager whenever its static change events fire, and the subscriptions
 * are removed in OnDestroy so those static events stop calling a destroyed component. Icon and
 * meter clicks only pass a tab choice or a screenshot request on to the ShopController.
 */
using UnityEngine;

public class ShopInfoAreaController : MonoBehaviour {

    public ShopController shopController;
    public BirdAppearanceController appearanceController;

    public DynamicTextureLoader hatTextureLoader;
    public DynamicTextureLoader fenderTextureLoader;

    public UISprite tentSprite;
    public UISprite bobopultSprite;

    public UILabel coinLabel;
    public UILabel fuelLabel;

    private void Start() {
        ReloadCurrentGear();
        UpdateCoinLabel();
        UpdateFuelLabel();

        ProductManager.LitkuAmountsChanged += HandleLitkuAmountsChanged;
        ProductManager.CoinAmountsChanged += HandleCoinAmountsChanged;
    }

    private void OnDestroy() {
        ProductManager.LitkuAmountsChanged -= HandleLitkuAmountsChanged;
        ProductManager.CoinAmountsChanged -= HandleCoinAmountsChanged;
    }

    /// <summary>
    /// The passed amount is ignored; the label re-reads the available total.
    /// </summary>
    private void HandleLitkuAmountsChanged(int aAmount) {
        UpdateFuelLabel();
    }

    private void HandleCoinAmountsChanged(int aAmount) {
        UpdateCoinLabel();
    }

    private void UpdateCoinLabel() {
        coinLabel.text = ProductManager.Instance.AvailableTotalCoins.ToString();
    }

    private void UpdateFuelLabel() {
        fuelLabel.text = ProductManager.Instance.AvailableTotalLitku.ToString();
    }

    /// <summary>
    /// Changes only the bird's look and saves nothing; ReloadCurrentGear puts the equipped part
    /// back.
    /// </summary>
    public void PreviewGear(BBProduct product) {
        BirdGearPart birdGearType = BBProduct.GetBirdGearType(product.productID);
        appearanceController.ChangePart(birdGearType, product.productID);
    }

    public void ReloadCurrentGear() {
        LORNEREX.Debug.LogDebug("ReloadCurrentGear ");

        // Requires a current bobopult, so the player's CurrentBobopult must match one of the
        // bobopult products or this lookup throws.
        BBProduct upgrad = shopController.dataController.currentUpgrade[ShopDataController.UpgradePart.Bobopult];
        ProductGraphicData upgraData = ProductGraphicDB.Instance.Get(upgrad.productID);

        bobopultSprite.spriteName = upgraData.SpriteName;

        ReloadGear(BirdGearPart.Hat, hatTextureLoader);
        ReloadGear(BirdGearPart.Wheels, fenderTextureLoader);
    }

    /// <summary>
    /// Also requires an equipped item for the part in currentGear; the bird preview is reset to
    /// that item and its HD and SD textures are loaded.
    /// </summary>
    private void ReloadGear(BirdGearPart part, DynamicTextureLoader textureLoader) {
        BBProduct gear = shopController.dataController.currentGear[part];
        appearanceController.ChangePart(part, gear.productID);
        ProductGraphicData graData = ProductGraphicDB.Instance.Get(gear.productID);
        textureLoader.filename_hd = graData.TexturePathHD;
        textureLoader.filename_sd = graData.TexturePathSD;
        textureLoader.LoadTexture();
    }

    public void OnCoinMeterClicked() {
        LORNEREX.Debug.LogDebug("OnCoinMeterClicked");
        shopController.ShowTab(ShopTabController.Tab.Coins);
    }

    public void OnLitkuMeterClicked() {
        LORNEREX.Debug.LogDebug("OnLitkuMeterClicked");
        shopController.ShowTab(ShopTabController.Tab.Fuel);
    }

    public void OnHatIconClicked() {
        shopController.ShowTab(ShopTabController.Tab.Hats);
    }

    public void OnFenderIconClicked() {
        shopController.ShowTab(ShopTabController.Tab.Fenders);
    }

    public void OnTentIconClicked() {
        shopController.ShowTab(ShopTabController.Tab.Tents);
    }

    public void OnBobopultIconClicked() {
        shopController.ShowTab(ShopTabController.Tab.Pults);
    }

    public void OnScreenshotButtonClicked() {
        shopController.TakeScreenshot();
    }

}
