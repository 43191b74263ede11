/*
 * Shares one static collision-validity flag, starting true.
 */
using UnityEngine;

public class BirdCollisionState : MonoBehaviour {
	
	public static bool isValidCollision = true;
}
