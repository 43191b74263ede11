using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps spawning short-lived animated wind trails around the main camera for as long as the scene
/// runs.
/// </summary>
public class windTrailControllerScript : MonoBehaviour 
{

	public GameObject windTrailObject;
	
	private GameObject bird;
	
	private bool spawnWinds = false;
	
	// spawn delay in seconds, set via inspector
	public float trailSpawnDelayMin = 0.5f;
	public float trailSpawnDelayMax = 1.0f;
	
	// random scale for wind trail, set via inspector
	public float windTrailScaleMin = 1.0f;
	public float windTrailScaleMax = 1.0f;
	
	// depending on animation count below......in Start
	private int trailClipCount = 4;
	private string[] trailClips;
	

	void Start () {
		LORNEREX.Debug.Log("windTrailControllerScript::Start: setting things up (" + this.trailClipCount + " clips)");
		// generate names for the 4 wind trail animations
		this.trailClips = new string[this.trailClipCount];
		// Clip names are 1-based, so trailClipCount must match the clips on the prefab's
		// "Animation" child.
		for (int i = 0; i < this.trailClipCount; i++) {
			this.trailClips[i] = "wind_trail_animation" + (i+1);
		}
		
		this.bird = PlayerBirdScript.gObj;
		
		this.spawnWinds = true;
		StartCoroutine(spawnWindTrail());
	}
	
	private IEnumerator spawnWindTrail() 
	{
		LORNEREX.Debug.Log("windTrailControllerScript::spawnWindtrail: started");
		
		while(this.spawnWinds)
		{
			// create a wind trail prefab object
			GameObject trailPf =  Instantiate(this.windTrailObject) as GameObject;
			
			// randomize x,y (shift) a bit based on camera z (distance), minimum of 15 as it is behind the camera by around 5 units
			Vector3 trailPfShift = Random.insideUnitSphere * ( Mathf.Abs(Camera.main.gameObject.transform.position.z) / 2 );
			// Pushes trails ahead to at least z 15 or behind to at least z -5, away from the lens.
			if (trailPfShift.z < 15f && trailPfShift.z >= 0) trailPfShift.z = 15f;
			if (trailPfShift.z > -5f && trailPfShift.z < 0)	trailPfShift.z = -5f;
			
			// randomize position and set to camera center based with camera distance on x,y
			Vector3 cameraPos = Camera.main.gameObject.transform.position;
			// Only the camera's x and y are used; the depth comes from the shift.
			cameraPos.z = 0.0f;
			trailPf.transform.position = trailPfShift + cameraPos;
			
			// randomi "scale" too
			float trailPfRandomScale = Random.Range(this.windTrailScaleMin, this.windTrailScaleMax);
			trailPf.transform.localScale = new Vector3(trailPfRandomScale, trailPfRandomScale, trailPfRandomScale);
			
			
			// spawn wind move animation with random speed & destroy it on end
			string randomTrailClip = this.trailClips[Random.Range(0, this.trailClipCount)];
			
			Animation trailAnimation = trailPf.transform.Find("Animation").GetComponent<Animation>();
			trailAnimation[randomTrailClip].speed = 2.0f;
			trailAnimation.Play(randomTrailClip);	
			// The clip is sped up to 2 so it finishes within the 2 second lifetime.
			Destroy(trailPf, 2.0f);
			
			// spawn new one randomly, based on delays in inspector
			float trailSpawnDelay = Random.Range(this.trailSpawnDelayMin, this.trailSpawnDelayMax);
			yield return new WaitForSeconds(trailSpawnDelay);
		}
	}

}
