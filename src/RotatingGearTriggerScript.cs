/*
 * Trigger area that forwards a layer-11 collider's entry to every registered gear's
 * BirdTriggerThis and its exit to BirdUnTriggerThis. The triggered flag keeps enters and exits
 * alternating. The gear list is filled by RotatingGearScript.Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class RotatingGearTriggerScript : MonoBehaviour {

	private bool triggered;
	[HideInInspector] public List<RotatingGearScript> gear = new List<RotatingGearScript>();

	void OnTriggerEnter(Collider c){

		if(triggered)
		return;
		
		if(c.gameObject.layer == 11)
		{
			triggered = true;
			foreach(RotatingGearScript g in gear) {
				g.BirdTriggerThis(c);
			}
		}
	}

	void OnTriggerExit(Collider c){

		if(!triggered)
		return;
		
		if(c.gameObject.layer == 11)
		{
			triggered = false;
			foreach(RotatingGearScript g in gear) {
				g.BirdUnTriggerThis(c);
			}

		}

	}

}
