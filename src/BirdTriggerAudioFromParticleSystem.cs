/*
 * While an object on layer 11 stays in the trigger during level_playing, plays the sound once each
 * time pSystem goes from no particles to some, with particleActive as the edge flag.
 */
using UnityEngine;

public class BirdTriggerAudioFromParticleSystem : MonoBehaviour {
	
	public string soundName;
	public ParticleSystem pSystem;
	private PlaySoundResult sfx;
	private bool particleActive = false;
	
	void OnTriggerStay(Collider c){
		if(c.gameObject.layer != 11 || BBStateMachine.CurrentState != "level_playing"){
			return;
		}
		
		// Only the rising edge plays; the flag clears once the particle count is back to 0, arming
		// the next play.
		if(!particleActive && pSystem.particleCount > 0)
		{
			LORNEREX.Debug.LogInfo("Activate sound " + soundName);
			particleActive = true;
			sfx = MasterAudio.PlaySound3DAtVector3(soundName, new Vector3(this.transform.position.x, this.transform.position.y, 0));
		}
		else if(particleActive && pSystem.particleCount == 0)
		{
			particleActive = false;
			LORNEREX.Debug.LogInfo("Marking particle system as inactive " + soundName);
		}
	}
}
