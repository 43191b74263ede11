using UnityEngine;

public class DisableGameObjectAfterParticleSystemFinished : MonoBehaviour {

	// Update is called once per frame
	void Update ()
	{
		// Without a particle system the object is left active.
		if (particleSystem == null)
		{
			return;			
		}
		
		if (particleSystem.IsAlive() == false)
		{
			gameObject.SetActive(false);
		}
	}
}
