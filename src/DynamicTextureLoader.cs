/*
 * Loads the HD or SD named texture, chosen by MasterGUIController.IsRetina, into this object's
 * UITexture at 240 by 240; nothing loads when the chosen name is empty. On destroy, the texture is
 * passed to TextureLoaderManager.DestroyTexture and cleared.
 */
using UnityEngine;

public class DynamicTextureLoader : MonoBehaviour {

	public string filename_hd;
	public string filename_sd;

	public void LoadTexture()
	{
		string fileName = MasterGUIController.IsRetina() ? filename_hd : filename_sd;

		if (!string.IsNullOrEmpty(fileName))
		{
			Texture2D tex = TextureLoaderManager.Instance.LoadTexture(fileName);

			UITexture uiTexture = GetComponent<UITexture>();
			uiTexture.mainTexture = tex;
			uiTexture.width = 240;
			uiTexture.height = 240;
		}
	}

	void OnDestroy()
	{
		UITexture uiTexture = GetComponent<UITexture>();
		if (uiTexture.mainTexture != null && TextureLoaderManager.Instance != null) {
			TextureLoaderManager.Instance.DestroyTexture (uiTexture.mainTexture as Texture2D);
			uiTexture.mainTexture = null;
		}
	}
}
