/*
 * Places a single pre-built missile at the launcher and hands it the path and target it needs.
 * Start hides the waypoint markers, gives the trigger the zeppelin's motion component and creates
 * the missile at the launcher's position and rotation. It then copies the waypoint list and
 * zeppelin reference into the missile's script. launchMissile, reached from the trigger, fires
 * that missile and plays the launch effect. It depends on Start having already created mObj.
 */
using UnityEngine;
using System.Collections.Generic;

public class boboMissileMainScript : MonoBehaviour {
	public GameObject zeppelinPrefab;
	public boboMissileTriggerScript missileTrigger;
	public GameObject missilePrefab;
	public ParticleSystem launchEffect;
	public Transform launcherObject;
	public List<GameObject> waypoints;
	
	private boboMissileProjectileScript projectileScript;
	private GameObject mObj;
	
	void Start ()
	{
		// The waypoints only mark positions for the missile, so their meshes are hidden.
		for (int i = 0; i < waypoints.Count; i++) waypoints[i].GetComponent<MeshRenderer>().enabled = false;
		
		missileTrigger.zMain = zeppelinPrefab.GetComponent<zeppelinMotionScript>();	// Trigger needs it
		
		mObj = Instantiate(missilePrefab) as GameObject;							// Create the pre-set missile
		projectileScript = mObj.GetComponent<boboMissileProjectileScript>();
		mObj.SetActive(false);
		// The missile and its children stay inactive until they have been moved to the launcher.
		for(int i = 0; i < mObj.transform.childCount; i++) mObj.transform.GetChild(i).gameObject.SetActive(false);
		
		mObj.transform.position = launcherObject.transform.position;
		mObj.transform.localRotation = launcherObject.transform.rotation;
		
		mObj.SetActive(true);
		for(int i = 0; i < mObj.transform.childCount; i++) mObj.transform.GetChild(i).gameObject.SetActive(true);
		
		for (int i = 0; i < waypoints.Count; i++) projectileScript.waypoints.Add(waypoints[i]);
		// The projectile's Start reads zeppelinPrefab. That Start has not run yet in this frame,
		// so assigning it here comes early enough.
		projectileScript.zeppelinPrefab = zeppelinPrefab;
	}
	
	public void launchMissile () {
		mObj.GetComponent<boboMissileProjectileScript>().launchMissile();
		launchEffect.Play();
	}
}
