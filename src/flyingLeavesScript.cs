/*
 * Drives a falling-leaves particle system from the wind. Start picks a material by lighting mood.
 * It runs randomLeaves only when a wind controller is set, its wind is active and leavesActive is
 * true. Each cycle, lasting one particle-system duration, uses the shared static windSpeed to set
 * emission, lifetime, size, gravity and speed. While calmNow is set, emission only drains towards
 * 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class flyingLeavesScript : MonoBehaviour 
{	
	
	private bool windActive = false; // is windController (scene folder) present and wind activated?
	
	public bool leavesActive = false;
    public GameObject windController;
    public ParticleSystem leafPFX;
	
	public static float windSpeed;
	public static float windTrend;
	public static bool calmNow;
	
	// one material for each possible lighting mood
	public Material dayMaterial;
	public Material sunsetMaterial;
	public Material nightMaterial;
	
	private int fxScale = 0;
	
	private IEnumerator leafCoroutine;
	
	void Start () 
	{
		Level level = LevelData.Instance.CurrentLevel;
        switch (level.LightingMood.ToLower()) 
		{
			case "day":
				leafPFX.renderer.material = this.dayMaterial;
				break;
			case "sunset":
				leafPFX.renderer.material = this.sunsetMaterial;
				break;
			case "night":
			 	leafPFX.renderer.material = this.nightMaterial;
				break;
			default:
			   	LORNEREX.Debug.Log("flyingLeavesScript::Start, the LightingMood (" + level.LightingMood + ") in this level was not recognized, disabling flying_leaves at " + this.transform.position);
			   	return;
		}
		
		if (this.windController == null) {
			LORNEREX.Debug.Log("flyingLeavesScript::Start, windControllerScript is not set, disabling flying_leaves at " + this.transform.position);
			return;
		} else {
			this.windActive = windController.GetComponent<windControllerScript>().windActive;
		}
		
		if (this.windActive && this.leavesActive) {
			
			// Unlike the dune dust, this scale is shifted down by one to 0..9. For example, z =
			// 420 gives 4 - 1 = 3.
			this.fxScale = Mathf.Clamp(Mathf.RoundToInt( this.transform.position.z / 100f ),1,10) -1;
			this.leafCoroutine = this.randomLeaves();
			StartCoroutine(this.leafCoroutine);
		}			
	}
	
	private IEnumerator randomLeaves() 
	{
		if (this.leavesActive) {
			this.leafPFX.Play();		
		}
		
		while(this.leavesActive)
		{
			if (!calmNow) {
				// fxScale / 3 is integer division. fxScale 0–2 gives 2, 3–5 gives 1, and 6–9 gives
				// 0, which the clamp raises to 1.
				int fxEmissionRate = Mathf.RoundToInt(Mathf.Clamp(2 - fxScale/3, 1f, 5f));
				this.leafPFX.emissionRate = fxEmissionRate;

				// windSpeed 3 gives (12 / 1.5) = 8 s, while windSpeed 13.5 or more hits the 1 s
				// floor.
				float fxLifetime = Mathf.Round(Mathf.Clamp((15f - windSpeed)/1.5f, 1f, 10f)*100f)/100f;
				this.leafPFX.startLifetime = fxLifetime;
				
				// fxScale 3 gives 1.9, and 4 or more caps at 2.
				float fxStartSize = Mathf.Clamp(1f + fxScale*0.3f, 1f, 2f);
				this.leafPFX.startSize = fxStartSize;
				
				// Calmer wind makes leaves fall harder. windSpeed 5 gives 0.2, and windSpeed 0
				// caps at 0.3.
				float fxGravity = Mathf.Clamp(((15f - windSpeed)/50f),0.05f, 0.3f);
				this.leafPFX.gravityModifier = fxGravity;
				
				this.leafPFX.startSpeed = Mathf.Clamp(windSpeed, 3.0f, 15.0f);				
				
			} else {
				// Emission drops by 2 each cycle until it reaches 0.
				this.leafPFX.emissionRate = Mathf.MoveTowards(this.leafPFX.emissionRate, 0f, 2f);
			}
			yield return new WaitForSeconds(this.leafPFX.duration);					
		}
	}
	

}
