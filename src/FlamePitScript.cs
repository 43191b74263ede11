/*
 * Plays a fire sound that follows the pit when a layer-11 collider enters during the
 * "level_playing" state, and stops it when such a collider exits.
 */
using UnityEngine;

public class FlamePitScript : MonoBehaviour 
{
    private PlaySoundResult sfx;


    void OnTriggerEnter(Collider c)
    {
        if (c.gameObject.layer == 11 && BBStateMachine.CurrentState == "level_playing")
        {
            // Skips starting a second sound while one is still playing.
            if (sfx == null || sfx.ActingVariation == null)
            {
                sfx = MasterAudio.PlaySound3DFollowTransform(Sounds.EnvironmentSounds.FirePit, transform);
            }
        }
    }

    void OnTriggerExit(Collider c)
    {
        if (c.gameObject.layer == 11 && sfx != null && sfx.ActingVariation != null)
        {
            sfx.ActingVariation.Stop();
            sfx = null;
        }
    }
}
