/*
 * Plays a 3D sound at this object's x and y (z forced to 0) when an object on layer 11 enters the
 * trigger during the level_playing state, and stops it when that object leaves.
 */
using UnityEngine;

public class BirdTriggerAudio : MonoBehaviour {
	
	public string soundName;
	private PlaySoundResult sfx;
		
	void OnTriggerEnter(Collider c){
		if(c.gameObject.layer != 11){
			return;
		}
		
		if(BBStateMachine.CurrentState != "level_playing"){
			return;
		}
		// A second entry is ignored while the earlier sound still has an acting variation, so
		// sounds don't stack.
		if(sfx != null && sfx.ActingVariation != null) {
			return;
		}
		
		sfx = MasterAudio.PlaySound3DAtVector3(soundName, new Vector3(this.transform.position.x, this.transform.position.y, 0),1,null, 0, null);
		
	}
	
	void OnTriggerExit(Collider c){
		if(c.gameObject.layer != 11){
			return;
		}
		
		if(sfx == null || sfx.ActingVariation == null) {
			return;
		}
		
		sfx.ActingVariation.Stop(false);
		sfx = null;
	}

}
