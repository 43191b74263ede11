/*
 * Plays the gargoyle breath sound at this object, and TrapFireNozzle calls it on every breath.
 */
using UnityEngine;
using static Sounds;

public class TrapFireAudio : MonoBehaviour {
    public void Breath()
    {
        MasterAudio.PlaySound3DAtTransformAndForget(Sounds.EnvironmentSounds.GargoyleBreath, transform);
    }
}
