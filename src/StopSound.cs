/*
 * Each enable fades TutorialSounds_pf on targetTransform over one second, then self-disables.
 */
using UnityEngine;

public class StopSound : MonoBehaviour
{
    public Transform targetTransform;

    private void OnEnable()
    {
        MasterAudio.FadeOutSoundGroupOfTransform(targetTransform, "TutorialSounds_pf", 1f);
        enabled = false;
    }
}
