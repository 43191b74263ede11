/*
 * On the first trigger entry from layer 11, hides objects and plays particle systems and legacy
 * animations, once only.
 */
using UnityEngine;
using LORNEREX;

public class TutorialHideAndPlay : MonoBehaviour {
	public GameObject[] objectsToHide;
	public ParticleSystem[] particlesToPlay;
	public GameObject[] animationsToPlay;

	private bool alreadyPlayed;
	
	void OnTriggerEnter(Collider c)
	{
		if(c.gameObject.layer != 11)
		{
			return;
		}
		
		if(alreadyPlayed)
		{
			return;
		}
		
		UnityEngine.Debug.Log("TutorialHideAndPlay "+gameObject.name, this);
		// The flag is set before any list is processed, so later entries are ignored.
		alreadyPlayed = true;
		
		foreach(GameObject g in objectsToHide)
		{
			g.SetActive(false);
		}
		foreach (ParticleSystem ps in particlesToPlay)
		{
			ps.Play();
		}
		foreach(GameObject g in animationsToPlay)
		{
			g.animation.Play();
		}
	}
}
