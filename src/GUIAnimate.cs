/*
 * Moves a sprite into this GUI object's space and tweens it from a point seen by the main camera
 * to a GUI target. Awake stores the instance and the camera under the same root, and TweenFromTo
 * reads both directly, so Awake must run first.
 */
using UnityEngine;

public class GUIAnimate : MonoBehaviour {
	
	private Camera _camera;
	
	private static GUIAnimate _instance;
	
	public static GUIAnimate Instance{
		get{
			if (_instance == null){
				_instance = (GUIAnimate) FindObjectOfType(typeof(GUIAnimate));
				
				if (_instance == null && Application.isPlaying) 
					LORNEREX.Debug.LogFatal("There is no GUI Animate prefab in this Scene. Subsequent method calls will fail.");
			}
			return _instance;
		}
		// Any assigned value is ignored and only clears the cache.
		set {
			_instance = null;
		}
	}
	
	public void Awake(){
		_instance = this;
		_camera = transform.root.GetComponentInChildren<Camera>();
		if (_camera == null){
			LORNEREX.Debug.LogFatal("Could not find camera for GUIAnimate");
		}
	}
	
	void OnDestroy() {
		_instance = null;
	}
	
	public static TweenPosition TweenFromTo(GameObject sprite, GameObject from, GameObject to, float duration = 1f) {
		// Main-camera world point to screen, then GUI-camera screen point back to world, then into
		// local space; z is dropped.
		Vector2 fromPos    = _instance.transform.InverseTransformPoint(_instance._camera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(from.transform.position)));
		Vector2 toPos  = _instance.transform.InverseTransformPoint(to.transform.position);
		
		sprite.transform.parent = _instance.transform;
		sprite.transform.localPosition = fromPos;
		
		return TweenPosition.Begin(sprite, duration, toPos);
	}
}
