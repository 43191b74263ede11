/*
 * Inspector-set pickup and collectible flags plus a point value; pickedUp stays hidden.
 */
using UnityEngine;

public class GameObjectParameters : MonoBehaviour {	
	public bool pickupable;
	[HideInInspector]
	public bool pickedUp;
	public bool collectible;
	public int points;
	
	
}
