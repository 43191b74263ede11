/*
 * Loads a texture by file name into this object's UITexture, picking the HD or SD name by
 * MasterGUIController.IsRetina(), and scales it to targetHeight while keeping its aspect ratio.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TextureLoader : MonoBehaviour {

	public string filename_hd;
	public string filename_sd;
	public float targetHeight;
	public bool dontChangeXYPos;
	
	void Start () {
		LoadTexture();
	}
	
	public void LoadTexture () {
		string filename = (MasterGUIController.IsRetina()) ? filename_hd : filename_sd;
		if(!string.IsNullOrEmpty(filename))
		{
			Texture2D texture = TextureLoaderManager.Instance.LoadTextureAsBytes(filename);
			UITexture UItexture = GetComponent<UITexture>();
			
			// A 512x256 texture with targetHeight 128 gives modifier 0.5 and a 256x128 widget,
			// which is then moved to x -128, y 64.
			float modifier = targetHeight/texture.height;
			
			UItexture.mainTexture = texture;
			UItexture.width = Mathf.FloorToInt(texture.width*modifier);
			UItexture.height = Mathf.FloorToInt(texture.height*modifier);
	
			if(!dontChangeXYPos)
			{
				Vector3 p = UItexture.transform.localPosition;
				p.x = -(UItexture.width/2);
				p.y = (UItexture.height/2);
				UItexture.transform.localPosition = p;
			}
		}
	}
}
