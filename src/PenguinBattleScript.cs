/*
 * Drives music for a penguin encounter zone. When an object on layer 11 enters, it fades out the
 * Egypt ambience, switches BirdAudioController to intensive music half a second later, and on the
 * first entry plays the normal or massive penguin-appearance music; leaving switches back to
 * normal music. KillPenguin counts penguins down and at zero plays the killed music, goes relaxed,
 * disables the collider and returns to normal music after 6 seconds. triggered and sfx are static,
 * so every instance shares them.
 */
using System;
using UnityEngine;

public class PenguinBattleScript : MonoBehaviour {
	
	[HideInInspector]
	public string[] penguinKilled;
	public int penguins = 1;
	public bool massiveMusic = false;

	private bool firstTime = true;
	public bool InvokeMusicPlay = true;
	public static PlaySoundResult sfx;
	
	/// <summary>
	/// True only while the last penguin music result has a variation whose AudioSource is playing.
	/// </summary>
	public static bool IsPlaying(){
		if(sfx != null && sfx.ActingVariation != null && sfx.ActingVariation.audio != null && sfx.ActingVariation.audio.isPlaying){
			return true;
		}
		return false;
	}
	/// <summary>
	/// Being static, one zone's entry blocks entries into other zones until an exit or the final
	/// kill clears it; Start resets it.
	/// </summary>
	public static bool triggered = false;
	void Start () {
		triggered = false;
		firstTime = true;
	}
	
	
	void OnTriggerEnter(Collider c){
		if(!this.InvokeMusicPlay){
			return;
		}
		if(!triggered && c.gameObject.layer == 11){
			triggered = true;

			Invoke("Action", 0.5f);
			
			float fadetime = Sounds.FadeOutAfterTriggeredMusic;
			
			if(MasterAudio.SoundGroupExists(Sounds.AmbienceEgyptExterior.Music))
				MasterAudio.FadeOutAllOfSound(Sounds.AmbienceEgyptExterior.Music, fadetime);
			if(MasterAudio.SoundGroupExists(Sounds.AmbienceEgyptExterior.Detail))
				MasterAudio.FadeOutAllOfSound(Sounds.AmbienceEgyptExterior.Detail, fadetime);
		
			if(MasterAudio.SoundGroupExists(Sounds.AmbienceEgyptInterior.Music))
				MasterAudio.FadeOutAllOfSound(Sounds.AmbienceEgyptInterior.Music, fadetime);
			if(MasterAudio.SoundGroupExists(Sounds.AmbienceEgyptInterior.Detail))
				MasterAudio.FadeOutAllOfSound(Sounds.AmbienceEgyptInterior.Detail, fadetime);
			
			// Later entries stop after the ambience fade, so the appearance music plays only on
			// the first entry of this component.
			if(!firstTime)
				return;
			
			if(MasterAudio.SoundGroupExists(Sounds.PenguinSounds.PenguinAppearsMusic))
				MasterAudio.StopAllOfSound(Sounds.PenguinSounds.PenguinAppearsMusic);
			if(MasterAudio.SoundGroupExists(Sounds.PenguinSounds.PenguinAppearsMusicMassive))
				MasterAudio.StopAllOfSound(Sounds.PenguinSounds.PenguinAppearsMusicMassive);
			firstTime = false;
			if(!massiveMusic)
				sfx = MasterAudio.PlaySound(Sounds.PenguinSounds.PenguinAppearsMusic, 1, null, 0.2f, null);
			else
				sfx = MasterAudio.PlaySound(Sounds.PenguinSounds.PenguinAppearsMusicMassive, 1, null, 0.2f, null);
		}
	}
	private void Action(){
			BirdAudioController.Instance.LoopMusic(BirdAudioController.MUSIC_INTENSIVE);
			
	}
	
	
	void OnTriggerExit(Collider c){
		if(!this.InvokeMusicPlay){
			return;
		}
		if(c.gameObject.layer == 11){
			triggered = false;
			
				BirdAudioController.Instance.LoopMusic(BirdAudioController.MUSIC_NORMAL);
			
		}
	}
	public void KillPenguin() {
		if(!this.InvokeMusicPlay){
			return;
		}
		// With penguins = 2, the second call reaches 0 and runs the ending; further calls go
		// negative and do nothing.
		penguins--;
		if (penguins == 0) {
			BirdAudioController.Instance.LoopMusic(BirdAudioController.MUSIC_RELAXED);
			
			// With the collider off, this zone raises no more enter or exit events, so exits can't
			// switch music after the ending.
			this.transform.collider.enabled=false;
			Invoke("BackToNormal", 6);
			
			
			MasterAudio.FadeOutAllOfSound(Sounds.PenguinSounds.PenguinAppearsMusicMassive, 0.3f);
			MasterAudio.FadeOutAllOfSound(Sounds.PenguinSounds.PenguinAppearsMusic, 0.3f);
			MasterAudio.StopAllOfSound(Sounds.PenguinSounds.PenguinKilledMusic);
			
			sfx = MasterAudio.PlaySound(Sounds.PenguinSounds.PenguinKilledMusic);
			
			triggered=false;
			
		}
	}
	
	private void BackToNormal(){
		BirdAudioController.Instance.LoopMusic(BirdAudioController.MUSIC_NORMAL);
	}

}
