/*
 * Switches a UISprite between two configured sprite names on request.
 */
using UnityEngine;

public class HandTextureChanger : MonoBehaviour {
	
	public string upTextureName;
	public string downTextureName;
	public UISprite sprite;
	
	// Use this for initialization
	void Start () {
		// Overwrites any inspector-assigned sprite with this object's UISprite; calls made before
		// Start use the inspector value.
		sprite = GetComponent<UISprite>();
	}
	
	public void SetToUpTexture() {
		LORNEREX.Debug.LogDebug("SetToUpTexture", LORNEREX.Debug.cat.dialog);
		sprite.spriteName = upTextureName;
	}
	
	public void SetToDownTexture() {
		LORNEREX.Debug.LogDebug("SetToDownTexture", LORNEREX.Debug.cat.dialog);
		sprite.spriteName = downTextureName;
	}
}
