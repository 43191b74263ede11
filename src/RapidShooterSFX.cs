/*
 * Plays the shooter's activation, shot, reload, laugh and death sounds at its transform, and tells
 * an optional battle object when it dies.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(AudioSource))]
public class RapidShooterSFX : MonoBehaviour
{
	public GameObject penguinBattleTriggerer;
	PlaySoundResult laugh;
	
	public void Activation()
	{
		MasterAudio.PlaySound3DAtTransformAndForget(Sounds.PenguinSounds.RapidShooterActivation, transform);
	}
	
	public void NotActivatedAnymore()
	{
	}

	public void Shoot()
	{
		MasterAudio.PlaySound3DAtTransformAndForget(Sounds.PenguinSounds.RapidShooterShoot, transform);
	}
	
	public void Reload()
	{
		MasterAudio.PlaySound3DAtTransformAndForget(Sounds.PenguinSounds.RapidShooterReload, transform);
	}
	
	public void StopAllSounds()
	{
		MasterAudio.StopAllSoundsOfTransform(transform);	
	}
	public void randomVO()
	{
	}
	
	public void hitBird()
	{
		// The int range returns 0 to 4, so only a roll of 0, one time in five, gets through.
		if (UnityEngine.Random.Range(0,5) > 0){
			return;
		}
		
		// Starts a new laugh only if there is no earlier laugh or it has stopped playing.
		if (laugh == null || laugh.ActingVariation == null ||  laugh.ActingVariation.audio == null || !laugh.ActingVariation.audio.isPlaying){
			laugh = MasterAudio.PlaySound3DAtTransform(Sounds.PenguinSounds.PenguinLaugh, transform);
		}
	}
	
	public void death()
	{
		// Cuts every sound on this transform before the death sound.
		StopAllSounds();
		MasterAudio.PlaySound3DAtTransformAndForget(Sounds.PenguinSounds.RapidShooterDie, transform);
		// Plays the bird-death sound 0.55 seconds later.
		Invoke("DeathPuff", 0.55f);
		if(penguinBattleTriggerer != null)
		{	
			penguinBattleTriggerer.GetComponent<PenguinBattleScript>().KillPenguin();
		}
	}
	
	void DeathPuff () {
		MasterAudio.PlaySound3DAtTransformAndForget(Sounds.BirdDefaultSounds.BirdDeath, transform);
	}
}
