using UnityEngine;

/// <summary>
/// The ice cannon penguin's sounds, played at its transform through MasterAudio as RapidShooterSFX
/// does for the rapid shooter: a squawk on activation, the turret's rotation, the shot, a laugh
/// (not overlapping itself) when the bird is hit, and a gurgle on death.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class PenguinCannonSFXScript : MonoBehaviour
{
	PlaySoundResult rotate;
	PlaySoundResult laugh;

	public void Activation()
	{
		MasterAudio.PlaySound3DAtTransformAndForget(Sounds.PenguinSounds.PenguinSquawk, transform);
	}

	public void RotateCannon()
	{
		rotate = MasterAudio.PlaySound3DAtTransform(Sounds.PenguinSounds.IceCannonRotate, transform);
	}

	public bool IsRotateSFXPlaying()
	{
		return isPlaying(rotate);
	}

	public void Shoot()
	{
		MasterAudio.PlaySound3DAtTransformAndForget(Sounds.PenguinSounds.IceCannonShoot, transform);
	}

	public void hitBird()
	{
		if (!isPlaying(laugh)) {
			laugh = MasterAudio.PlaySound3DAtTransform(Sounds.PenguinSounds.PenguinLaugh, transform);
		}
	}

	public void StopLaugh()
	{
		if (laugh != null && laugh.ActingVariation != null) {
			laugh.ActingVariation.Stop();
		}
		laugh = null;
	}

	public void death()
	{
		MasterAudio.StopAllSoundsOfTransform(transform);
		MasterAudio.PlaySound3DAtTransformAndForget(Sounds.PenguinSounds.PenguinGurgle, transform);
	}

	static bool isPlaying(PlaySoundResult result)
	{
		return result != null && result.ActingVariation != null && result.ActingVariation.audio != null && result.ActingVariation.audio.isPlaying;
	}
}
