/*
 * Plays the shop ambience music once, at a random time 1 to 3 seconds after start, unless an
 * earlier result has not reported SoundPlayed.
 */
using System;
using UnityEngine;

public class ShopAudioScript : MonoBehaviour {

	private PlaySoundResult sfx;
	
	void Start () {
		Invoke("PlayAmbienceMusic", UnityEngine.Random.Range(1f, 3f));
	}
	
	private void PlayAmbienceMusic(){
		if(sfx == null || (sfx.SoundPlayed)) {
			sfx = MasterAudio.PlaySound(Sounds.ShopAmbience.music);
		}
	}
}
