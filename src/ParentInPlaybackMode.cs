/*
 * In Start, reparents this object under parentObject's transform.
 */
using UnityEngine;

public class ParentInPlaybackMode : MonoBehaviour
{
	public GameObject parentObject;
	
	void Start()
	{
		transform.parent = parentObject.transform;
	}
}
