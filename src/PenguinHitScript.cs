/*
 * On entry of a layer-11 collider, reports a penguin hit to the cannon script on root and sets the
 * bird's vertical velocity to 15, keeping its other velocity.
 */
using UnityEngine;

public class PenguinHitScript : MonoBehaviour {
	public Transform root;
	private GameObject bird;

	// Use this for initialization
	void Start () {
		
		bird = PlayerBirdScript.gObj;
	}
	
	void OnTriggerEnter(Collider c)
	{
		if(c.gameObject.layer == 11) {
			root.GetComponent<PenguinCannonScript>().PenguinHit();
			bird.transform.rigidbody.velocity = new Vector3(bird.transform.rigidbody.velocity.x ,15 , bird.transform.rigidbody.velocity.z);
		}
	}
}
