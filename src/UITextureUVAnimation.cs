/*
 * Steps a UITexture's uvRect sideways through a strip of frames at speed frames per second, plus a
 * steady drift. The rect is sized to the widget's share of the texture.
 */
using UnityEngine;

public class UITextureUVAnimation : MonoBehaviour {
	
	public Vector2 uvTiling = Vector2.one;
	public Vector2 uvOffset = Vector2.zero;
	public float aspect = 1.0f; //1 = square sprite
	public float speed = 1.0f;
	public int frames = 4;
	public float drift = 0;
	
	protected UITexture texture;
	protected float time;
	protected float driftTime;
	
	void Start() {
		texture = GetComponent<UITexture>();
	}
	
	void Update() {
		time += Time.deltaTime * speed;
		driftTime += Time.deltaTime * drift;
		// Floor makes x jump in whole frames: with frames 4, time 2.7 gives 0.5 before drift is
		// added.
		float x = Mathf.Floor(time) / frames + driftTime;
		SetUVRect(x);
	}
	
	void OnValidate() {
		texture = GetComponent<UITexture>();
		SetUVRect(0);
	}
	
	void SetUVRect(float x) {
		float aspectX = (float)texture.width / (float)texture.mainTexture.width;
		float aspectY = (float)texture.height / (float)texture.mainTexture.height;
		Rect tempUV = new Rect(x + uvOffset.x, uvOffset.y, aspectX * uvTiling.x, aspectY * uvTiling.y);
		texture.uvRect = tempUV;
	}
}
