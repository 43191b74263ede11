using UnityEngine;

/// <summary>
/// Ends its tutorial audio triggerer's theme when the bird (layer 11) enters; the triggerer links
/// itself here in its Start.
/// </summary>
public class TutorialAudioTriggererStopperScript : MonoBehaviour
{
	[HideInInspector] public TutorialAudioTriggererScript triggerer;

	void OnTriggerEnter(Collider c)
	{
		if (triggerer != null && c.gameObject.layer == 11) {
			triggerer.stopMusic = true;
		}
	}
}
