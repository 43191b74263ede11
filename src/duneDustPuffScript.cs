/*
 * Drives a dust particle system whose look follows the wind. Start picks a material for the
 * level's lighting mood. It runs randomPuff only if a wind controller is set, its wind is active
 * and dustActive is true. Each cycle, lasting one particle-system duration, reads the static
 * windSpeed and calmNow values and resets emission, lifetime, size and speed. While calm, emission
 * drains towards 0 instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class duneDustPuffScript : MonoBehaviour 
{	
	private bool windActive = false; // is windController (scene folder) present and wind activated?
	
	public bool dustActive = false;
    public GameObject windController;
    public ParticleSystem dustPFX;
	
	/// <summary>
	/// Static, so every instance shares these values. This class only reads them.
	/// </summary>
	public static float windSpeed;
	public static float windTrend;
	public static bool calmNow;
	
	// one material for each possible lighting mood
	public Material dayMaterial;
	public Material sunsetMaterial;
	public Material nightMaterial;
	
	private int fxScale = 0;
	
	private IEnumerator puffCoroutine;
	
	void Start () 
	{
		Level level = LevelData.Instance.CurrentLevel;
        switch (level.LightingMood.ToLower()) 
		{
			case "day":
				dustPFX.renderer.material = this.dayMaterial;
				break;
			case "sunset":
				dustPFX.renderer.material = this.sunsetMaterial;
				break;
			case "night":
			 	dustPFX.renderer.material = this.nightMaterial;
				break;
			// An unknown mood returns here, so wind is never checked and the coroutine never
			// starts.
			default:
			   	LORNEREX.Debug.Log("duneDustPuffScript::Start, the LightingMood (" + level.LightingMood + ") in this level was not recognized, disabling dune_dust_puff at " + this.transform.position);
			   	return;
		}
		
		if (this.windController == null) {
			LORNEREX.Debug.Log("duneDustPuffScript::Start, windControllerScript is not set, disabling dune_dust_puff at " + this.transform.position);
			return;
		} else {
			this.windActive = windController.GetComponent<windControllerScript>().windActive;
		}
		
		if (this.windActive && this.dustActive) {
			// Depth sets the scale: z = 320 rounds to 3, clamped to 1..10.
			this.fxScale =  Mathf.Clamp(Mathf.RoundToInt(this.transform.position.z / 100f), 1, 10);
			this.puffCoroutine = this.randomPuff();
			StartCoroutine(this.puffCoroutine);
		}			
	}
	
	private IEnumerator randomPuff() 
	{
        if (this.dustActive)
        {
            this.dustPFX.Play();
        }
		while(this.dustActive)
		{
			if (!calmNow) {
				// Example: windSpeed 5 gives clamp(10) = 10, and fxScale 3 brings the rate to 7.
				int fxEmissionRate = Mathf.RoundToInt(Mathf.Clamp(5f + windSpeed, 1f, 20f)) - fxScale;
				this.dustPFX.emissionRate = fxEmissionRate;

				
				// Stronger wind gives shorter lives. windSpeed 5 gives 12 s, and windSpeed 16 or
				// more bottoms out at 1 s.
				float fxLifetime = Mathf.Round(Mathf.Clamp((17f - windSpeed), 1, 15)*100f)/100f;
				this.dustPFX.startLifetime = fxLifetime;
				
				// Size is 10 plus fxScale, so 11..20 for fxScale 1..10.
				float fxStartSize = Mathf.Clamp(10f + fxScale*1f, 10f, 20f);
				this.dustPFX.startSize = fxStartSize;
				
				this.dustPFX.startSpeed = Mathf.Clamp(windSpeed, 3.0f, 15.0f);
				
			} else {
				// Emission drops by 2 each cycle until it reaches 0.
				this.dustPFX.emissionRate = Mathf.MoveTowards(this.dustPFX.emissionRate, 0f, 2f);
			}
			yield return new WaitForSeconds(this.dustPFX.duration);					
		}
	}
	

}
