/*
 * Times the collection of a gem group. When the first child gem of this object starts following
 * the player, it highlights the remaining gems one by one and starts a timeToCollect countdown.
 * Each matching gem is counted, and once all children are counted it waits for the next
 * GemCollectedEvent and then raises the group-collected event. If the timer expires first,
 * highlights are toggled off and later gems are no longer counted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class iceGemGroupScript : MonoBehaviour {
	
	
	
	private float timerStarted;
	
	public float timeToCollect = 3f;
	
	
	private int gemsToCollect;
	
	private int gemsCollected;
	
	[HideInInspector]
	public string myGemGroup;
	
	private List<Transform> gemsToHilite;
	
	[HideInInspector]
	public Transform lastCollectPosition;
	
	
	
	void Start() {
		EnvironmentManager.GemStartedFollowingPlayerEvent += HandleGemCollectedEvent;
	}
	
	
	private void OnDestroy() {
		EnvironmentManager.GemStartedFollowingPlayerEvent -= HandleGemCollectedEvent;
		EnvironmentManager.GemCollectedEvent -= HandleGemGroupCollectedEvent;
	}
	
	
	
	void HandleGemCollectedEvent (GameObject obj) {
		
		//Make sure event is for us for example: block_gemgroup_## and gem_group_##
		if (transform.name != obj.transform.parent.name) return;
		
		if (gemsCollected == 0) {
			//Start the timer (only the first time)
			
			gemsToHilite = new List<Transform>();
			
			myGemGroup = transform.name;
			
			// Every child counts as a gem, so a group of 5 children needs 5 pickups within
			// timeToCollect seconds.
			gemsToCollect = transform.childCount;
			
			foreach (Transform child in transform) {
				if (child != obj.transform) {
					gemsToHilite.Add(child);
				}
			}
			
			
			// The first gem is left out, so with 5 children, 4 are highlighted 0.1s apart.
			StartCoroutine(delayGemGroupHilite());
			
			//Start the gem group counter
			timerStarted = Time.time;
			
			StartCoroutine(gemGroupTimer());
			
			LORNEREX.Debug.Log("iceGemGroupScript::HandleGemCollectedEvent, Timer Started (" + myGemGroup + "): " + gemsToCollect + " gems to collect in " + timeToCollect + "s", LORNEREX.Debug.cat.Log);
			
		} 
		
		//Collect this specific gem.
		gemsCollected++;
		
		lastCollectPosition = obj.transform;
		
		LORNEREX.Debug.Log("iceGemGroupScript::HandleGemCollectedEvent, Gem Collected (" + myGemGroup + "): " + gemsCollected + "/" + gemsToCollect + " gems, " + (timerStarted + timeToCollect - Time.time) + "s left", LORNEREX.Debug.cat.Log);
		
		obj.GetComponent<GemAudio>().groupGem = true;

		
		//Enough gems collected?
		if (gemsCollected == gemsToCollect) {
			EnvironmentManager.GemStartedFollowingPlayerEvent -= HandleGemCollectedEvent;
			
			// Switching handlers here makes the group event fire on the next completed gem pickup,
			// and only once, since that handler removes itself.
			EnvironmentManager.GemCollectedEvent += HandleGemGroupCollectedEvent;
		}
		
	}
	
	
	void HandleGemGroupCollectedEvent (GameObject obj) {
		EnvironmentManager.GemCollectedEvent -= HandleGemGroupCollectedEvent;
		
		EnvironmentManager.FireGemGroupCollectedEvent(this);
	}
	
	
	
	
	
	
	
	private IEnumerator delayGemGroupHilite() {
		foreach (Transform child in gemsToHilite) {
			
			toggleGroupGemHilite(child);
			
			yield return new WaitForSeconds(0.1f);
		}	
	}
	
	
	private void toggleGroupGemHilite(Transform gemTarget) {
		
		GemScript gemScript = gemTarget.GetComponent<GemScript>();
		
		
		
		gemScript.gemGroupHilite.Play();
		
		// The materials array must be assigned back for the swap of slots 0 and 1 to take effect;
		// running it twice restores the original order.
		Material[] materials = gemScript.gemMeshRenderer.renderer.materials;
		Material temp = materials[0];
		materials[0] = materials[1];
		materials[1] = temp;
		gemScript.gemMeshRenderer.renderer.materials = materials;
	}
	
	
	
	public IEnumerator gemGroupTimer() {
		
		yield return new WaitForSeconds(timeToCollect);
		
		// Unsubscribing after the wait stops late gems from counting, whether or not the group was
		// finished.
		EnvironmentManager.GemStartedFollowingPlayerEvent -= HandleGemCollectedEvent;
		
		if (gemsCollected != gemsToCollect) {
			
			// Toggles each child's material swap again, then stops and rewinds its highlight
			// animation.
			foreach (Transform child in transform) {
				toggleGroupGemHilite(child);
				
				child.GetComponent<GemScript>().gemGroupHilite.Stop();
				child.GetComponent<GemScript>().gemGroupHilite.Rewind();
			}
			
		}
		
		LORNEREX.Debug.Log("iceGemGroupScript::gemGroupTimer, Timer Complete (" + myGemGroup + "): " + gemsCollected + "/" + gemsToCollect + " gems collected in " + timeToCollect + "s", LORNEREX.Debug.cat.Log);
		
	}
	

}
