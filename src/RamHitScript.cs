/*
 * Calls RamHit on root's PenguinCannonScript when a layer-11 collider enters while the player bird
 * is on wheels and moving faster than 10 units per second (sqrMagnitude above 100).
 */
using UnityEngine;

public class RamHitScript : MonoBehaviour {

	public Transform root;
	
	private GameObject bird;
	
	
	void Start () {

		bird = PlayerBirdScript.gObj;

	}

	void OnTriggerEnter(Collider c)
	{
		if(c.gameObject.layer == 11)
		{
			if(bird.transform.GetComponent<PlayerBirdScript>().birdState == BirdState.Wheels && bird.transform.rigidbody.velocity.sqrMagnitude > 100)
			{
				root.GetComponent<PenguinCannonScript>().RamHit();
			}
			
		}
	}
	
}
