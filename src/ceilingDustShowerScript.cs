using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays ceiling dust on a random timer while the object is visible, choosing small or large dust
/// by percentage chance.
/// </summary>
public class ceilingDustShowerScript : MonoBehaviour {
	
    // small dust, can happen more frequently
    public List<ParticleSystem> smallDustParticleFx = new List<ParticleSystem>();
    public Transform smallDustCollider;
    public bool smallDustFxEnabled = true;   
    public int smallDustFxChance = 30;
    public float smallDustCooldown = 1.0f;
    private float smallDustParticleFxLifetime = 2.0f;
  		
    // large dust AKA dust storm, happens less frequently and looks awesome
    public List<ParticleSystem> largeDustParticleFx = new List<ParticleSystem>();
    public bool largeDustFxEnabled = true;
    public int largeDustFxChance = 30;
    public float largeDustCooldown = 2.0f;
    private float largeDustParticleFxLifetime = 3.0f;
    private bool largeDustLandingFxEnabled = true;
	
	private float firstEffectDelay = 0.5f;

	// few extra seconds of cooldown in case a no-effect trigger happens
	public float noEffectCooldown = 3.0f;
	
	private IEnumerator dustCoroutine;
    private bool dustFxRunning = false;

    void Start () {
    	if (!smallDustFxEnabled && !largeDustFxEnabled) {
    		// no dust being enabled is just for decorative almost static ones
			gameObject.SetActive(false);
			return;
		}
		
		// fix percentages if they add to more than 100. Try to steal a bit from the one more common, or split evenly if equal
		if ((smallDustFxEnabled && largeDustFxEnabled) && (smallDustFxChance + largeDustFxChance > 100)) {
			if (smallDustFxChance == largeDustFxChance) {
				smallDustFxChance = largeDustFxChance = 50;
			} else {
				// Rescales the two chances to sum to 100, e.g. small 80 and large 40 give
				// round(100*80/120) = 67 small and 33 large.
				int resultFxChance = Mathf.RoundToInt(100f * smallDustFxChance / (smallDustFxChance+largeDustFxChance));
				smallDustFxChance = resultFxChance;
				largeDustFxChance = 100 - smallDustFxChance;
			}
		} 
		
		// In the off-chance that one of the effects has a chance > 100 (perhaps because this is the only active effect)
		if (smallDustFxChance > 100 ) smallDustFxChance = 100;
		if (largeDustFxChance > 100 ) largeDustFxChance = 100;
	
		if (smallDustFxEnabled) {
			RaycastHit hit;
			// Moves the small dust collider to the floor straight below, so it lands where the
			// dust falls.
			if (Physics.Raycast(this.transform.position, -Vector3.up, out hit)) {
				smallDustCollider.position = hit.point;
			}
		}
		
		if (largeDustFxEnabled) {
			RaycastHit hit;
			if (Physics.Raycast(this.transform.position, -Vector3.up, out hit)) {
				largeDustParticleFx[0].transform.position = hit.point;
				// Delays the first large system by a tenth of the fall distance in seconds, e.g. a
				// 12.34 hit distance gives round(1234)/1000 = 1.234 s.
				largeDustParticleFx[0].startDelay = Mathf.Round(hit.distance*100)/1000;
				
				// Landing dust is skipped when the floor is 20 units or more below.
				if (Mathf.Abs(hit.distance) >= 20.0f) {
					largeDustLandingFxEnabled = false;
				} else {
					largeDustLandingFxEnabled = true;
				}
			}				
		}
    }
	
	void OnBecameVisible () {
		this.dustFxRunning = true;
		this.dustCoroutine = this.randomDustTrigger();
		StartCoroutine(dustCoroutine);
	}
	
	void OnBecameInvisible () {
		this.dustFxRunning = false;
		// Stopping the coroutine directly ends the loop now instead of waiting for it to see the
		// flag.
		StopCoroutine(dustCoroutine);
	}
				
	private void OnDestroy () {
	}

	private IEnumerator randomDustTrigger() {
		yield return new WaitForSeconds(this.firstEffectDelay);
		
		while(this.dustFxRunning) {
			// random start with chances of effects for each of the different dusts
			bool smallFxTriggered = false;
			bool largeFxTriggered = false;
			
			// Roll from 1 to 100 inclusive; the upper bound of the int Range is exclusive.
			int fxPercentage = UnityEngine.Random.Range(1,101);

			if (this.smallDustFxEnabled ) {
				if (fxPercentage <= this.smallDustFxChance) {
					this.triggerDustFx("small");
					smallFxTriggered = true;
				} else {
					// Shifts the roll past the small band so the large chance covers the next
					// range, e.g. small 30 and large 30 mean rolls 31 to 60 trigger large.
					fxPercentage = fxPercentage - this.smallDustFxChance;
				}
			}	
			if (this.largeDustFxEnabled && !smallFxTriggered) {
				if (fxPercentage <= this.largeDustFxChance) {
					this.triggerDustFx("large");
					largeFxTriggered = true;
				} 
			}	
			
			// Wait x seconds after any type of dust was triggered, no points in checking all the time
			if (!smallFxTriggered && !largeFxTriggered) { 
				yield return new WaitForSeconds( this.noEffectCooldown );
			} else if (smallFxTriggered) {
				yield return new WaitForSeconds(this.smallDustCooldown + this.smallDustParticleFxLifetime);
			} else if (largeFxTriggered) {
				yield return new WaitForSeconds(this.largeDustCooldown + this.largeDustParticleFxLifetime);
			}
		}
	}

	private void triggerDustFx (string fxType) {
		if (fxType == "small") {			
			this.playParticleSystems(this.smallDustParticleFx, false);
		} else if (fxType == "large") {
			this.playParticleSystems(this.largeDustParticleFx, true);
		}
	}
	
	private void playParticleSystems(List<ParticleSystem> psList, bool checkLandingDust) {	
		for (int i = 0; i < psList.Count; i++) {
			// Index 0 of the large list is the landing dust at the floor; every other system
			// always plays.
			if ((i > 0) || !checkLandingDust || (checkLandingDust && this.largeDustLandingFxEnabled)) {
				psList[i].Play();
			}
		}
	}
	
	private void stopParticleSystems(List<ParticleSystem> psList) {	
		for (int i = 0; i < psList.Count; i++) {
			psList[i].Stop();
		}
	}
}
