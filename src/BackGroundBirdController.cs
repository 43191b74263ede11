/*
 * Moves a background bird leftward at a constant 12 units per second.
 */
using UnityEngine;

public class BackgroundBirdController : MonoBehaviour {

	void Update () 
	{
		gameObject.transform.Translate(Vector3.left * 12f * Time.deltaTime);
	}
}
