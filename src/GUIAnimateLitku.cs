/*
 * Spawns a copy of the litkuFromIceCube prefab and flies it from a given object to the configured
 * target through GUIAnimate, destroying the copy when the tween ends.
 */
using UnityEngine;

public class GUIAnimateLitku : MonoBehaviour {
	public GameObject target;
	public GameObject litkuFromIceCube;
	
	private static GUIAnimateLitku _instance;
	
	public static GUIAnimateLitku Instance{
		get{
			if (_instance == null){

				_instance = (GUIAnimateLitku) FindObjectOfType(typeof(GUIAnimateLitku));
				
				if (_instance == null && Application.isPlaying) 
					LORNEREX.Debug.LogFatal("There is no GUI Animate Litku prefab in this Scene. Subsequent method calls will fail.");
			}
			return _instance;
		}
		set {
			_instance = null;
		}
	}
	
	public void Awake(){
		_instance = this;
	}
	
	void OnDestroy() {
		_instance = null;
	}
	
	/// <summary>
	/// Reads _instance directly, so this object's Awake must have run; GUIAnimate then re-parents
	/// the copy under its own transform.
	/// </summary>
	public static TweenPosition AnimateLitku(GameObject from, float duration = 1f) {
		GameObject sprite = NGUITools.AddChild(_instance.gameObject, _instance.litkuFromIceCube);
		sprite.name = _instance.litkuFromIceCube.name;
		TweenPosition tp = GUIAnimate.TweenFromTo(sprite, from, _instance.target, duration);
		tp.AddOnFinished(()=>{Destroy(sprite);});
		
		return tp;
	}
}
