/*
 * Plays the bullet's player-impact or wall-impact sound at its position, without keeping a handle
 * to the sound.
 */
using UnityEngine;

public class RapidShooterProjectileSFX : MonoBehaviour
{
	public AudioClip[] hitPlayerAudio;
	public AudioClip[] hitWallAudio;
	
	public void hitPlayer()
	{
		MasterAudio.PlaySound3DAtTransformAndForget(Sounds.PenguinSounds.RapidShooterImpactPlayer, transform);
	}
	
	public void hitWall()
	{
		MasterAudio.PlaySound3DAtTransformAndForget(Sounds.PenguinSounds.RapidShooterImpactWall, transform);
	}
}
