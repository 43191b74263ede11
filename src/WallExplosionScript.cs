using UnityEngine;
using System.Collections.Generic;

public class WallExplosionScript : MonoBehaviour
{
	/// <summary>
	/// When set, the boulder keeps its speed through the wall instead of being slowed by the hit.
	/// </summary>
	public bool GoBoulderThroughtWithoutDecreasingVelocity;
	
	
	Vector3 lastVelocity;
	
	
	public GameObject explosionPrefab;
	private Transform explode;

	private Transform explodePosition;

	private List<Transform> childrens = new List<Transform>();
	
	void Start(){
		for (int i = 0; i < transform.childCount;i++){
			childrens.Add(transform.GetChild(i));
		}
		
		// The explosion is created inactive at start so hitting the wall only has to activate it.
		GameObject _explode = (GameObject)GameObject.Instantiate(explosionPrefab, transform.position, transform.rotation);
		_explode.SetActive (false);
		
		explode = _explode.transform;
		
		// An optional ExplodingPosition child moves the explosion; without it, the explosion uses
		// the wall's own position.
		explodePosition = transform.Find ("ExplodingPosition");
		if (explodePosition != null) {
			explode.position = explodePosition.position;
		}
	}
	
	
	//When something hits the wall and it has the proper tag, destroy the wall. 
	public void OnCollisionEnter (Collision other){
		if (other.gameObject.tag == "BoulderTrap"){
			
			// if we are using smaller velocity to blow wall, 
			// then let the boulder to bulldoze it trough
			if (GoBoulderThroughtWithoutDecreasingVelocity)
			{
			   // use the lowest to ensure that the boulder bulldozes it
			   other.transform.rigidbody.velocity = other.relativeVelocity; 
			}
			
			explode.gameObject.SetActive (true);
			
			
			
			// Hides and disables the wall at once, then removes it after 3 s, so the explosion
			// effect can play before the object is gone.
			GetComponent<MeshRenderer>().enabled = false;
			collider.enabled = false;
			transform.collider.enabled = false;

			Destroy(gameObject, 3.0f);
		}
	}
}
