/*
 * Plays soundName once per enable, either in 3D following targetTransform or as a plain sound,
 * then disables itself. On first activation OnEnable runs before Start, so that first play is
 * deferred to Start through enabledBeforeStart.
 */
using UnityEngine;

public class TriggerSound : MonoBehaviour
{
    public string soundName;
    public bool play3d;
    public Transform targetTransform;

    bool startRan;
    bool enabledBeforeStart;

	void Start ()
	{
	    startRan = true;

        if (enabledBeforeStart)
        {
            PlayTheSound();
        }
	}

	void OnEnable ()
	{
        if (!startRan)
        {
            enabledBeforeStart = true;
            return;
        }

	    PlayTheSound();
	}

    private void PlayTheSound()
    {
        if (play3d)
        {
            MasterAudio.PlaySound3DFollowTransform(soundName, targetTransform);
        }
        else
        {
            MasterAudio.PlaySound(soundName);
        }

        enabled = false;
    }
}
