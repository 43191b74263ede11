/*
 * Switches to inside audio, stopping all playlists, when a player-layer collider enters this
 * trigger, and to outside audio when it leaves, unless GameSounds is locked.
 */
using UnityEngine;

public class InCaveTriggerScript : MonoBehaviour 
{	
	void OnTriggerEnter(Collider c) 
	{
		if(GameSounds.locked) return;
		
		if (c.gameObject.layer == 11) //Player layer
		{
			MasterAudio.StopAllPlaylists();
			GameSounds.Instance.InsideAudio();
		}
	}
	
	
	void OnTriggerExit(Collider c) 
	{
		if(GameSounds.locked) return;
		
		if (c.gameObject.layer == 11) //Player layer
		{
			GameSounds.Instance.OutsideAudio();
		}
	}
}//class
