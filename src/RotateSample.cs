/*
 * Rotates this object a quarter turn on x and back in an endless iTween ping-pong, starting after
 * 0.4 s.
 */
using UnityEngine;

public class RotateSample : MonoBehaviour {

	void Start(){
		iTween.RotateBy(gameObject, iTween.Hash("x", .25, "easeType", "easeInOutBack", "loopType", "pingPong", "delay", .4));
	}
}
