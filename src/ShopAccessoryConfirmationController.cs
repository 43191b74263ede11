/*
 * Fills in an accessory purchase dialog: loads the same texture file for both resolutions, shows
 * the price with thousand separators, and shows either the buy button or the more-litku button,
 * never both.
 */
using UnityEngine;

public class ShopAccessoryConfirmationController : MonoBehaviour
{
	public DynamicTextureLoader textureLoader;
	public GameObject buyButton;
	public GameObject moreLitkuButton;
	public UILabel litkuAmountLabel;

	public int litkuAmount;
	public string textureFilename;
	public bool hasEnoughLitku;

	[ContextMenu("UpdateLayout")]
	public void UpdateLayout()
	{
        textureLoader.filename_sd = textureFilename;
        textureLoader.filename_hd = textureFilename;
        textureLoader.LoadTexture();
		litkuAmountLabel.text = BBMisc.FormatWithThousandSeparator(litkuAmount);
		if (hasEnoughLitku)
		{
			buyButton.SetActive(true);
			moreLitkuButton.SetActive(false);
		}
		else
		{
			buyButton.SetActive(false);
			moreLitkuButton.SetActive(true);
		}
	}
}
