using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The shop's photo corner: a bird wearing the equipped gear and a camera that takes its picture
/// into the preview texture. ChangeGear calls ReloadCurrentGear after the data controller has
/// saved and reloaded, so the bird reads the new gear.
/// </summary>
public class ShopScreenshotController : MonoBehaviour {

	public ShopController shopController;
	public BirdAppearanceController appearanceController;
	public Camera screenshotCamera;
	public UITexture preview;
	public int width = 512;
	public int height = 512;

	public Texture2D lastScreenshot { get; private set; }

	public void ReloadCurrentGear() {
		if (appearanceController == null) {
			return;
		}
		foreach (KeyValuePair<BirdGearPart, BBProduct> gear in shopController.dataController.currentGear) {
			appearanceController.ChangePart(gear.Key, gear.Value.productID);
		}
	}

	/// <summary>
	/// Renders the camera into a texture of width x height and shows it in the preview. Without a
	/// camera the picture stays blank.
	/// </summary>
	public void TakeScreenshot() {
		Analytics.SendGADesignEvent(GACustom.Design.Social.ShopScreenshot.TakeScreenshot, false);
		ReloadCurrentGear();

		Texture2D shot = new Texture2D(width, height, TextureFormat.ARGB32, false, true);
		shot.name = "Shop screenshot";
		if (screenshotCamera != null) {
			RenderTexture oldRt = RenderTexture.active;
			RenderTexture rt = new RenderTexture(width, height, 24, RenderTextureFormat.Default);
			screenshotCamera.targetTexture = rt;
			RenderTexture.active = rt;
			screenshotCamera.Render();
			shot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			shot.Apply();
			screenshotCamera.targetTexture = null;
			RenderTexture.active = oldRt;
		}
		lastScreenshot = shot;

		if (preview != null) {
			preview.mainTexture = shot;
			preview.gameObject.SetActive(true);
		}
	}
}
