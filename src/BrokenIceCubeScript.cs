/*
 * Shows a puff of particles where a broken ice cube was, then deactivates the cube. Awake builds a
 * child puff particle system from the prefab. OnEnable restores a visible, physics-driven body
 * that is locked on Z. ParticlePuff hides and freezes the body, plays the puff and schedules
 * SetInactive for when the puff's duration ends.
 */
using UnityEngine;

public class BrokenIceCubeScript : MonoBehaviour {
	
	public GameObject fracturingObjectParticle_puff;
	
	GameObject puffParticle;

	void Awake () {
		if(fracturingObjectParticle_puff != null)
		{
			puffParticle = (GameObject)Instantiate(fracturingObjectParticle_puff, Vector3.zero, Quaternion.identity);
			puffParticle.transform.parent = this.transform;
			puffParticle.transform.localPosition = Vector3.zero;
			puffParticle.particleSystem.playOnAwake = false;
			puffParticle.name = "puffParticle";
		}
	}

    void OnEnable()
    {
        transform.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
        transform.renderer.enabled = true;
        transform.rigidbody.isKinematic = false;
    }

	public void ParticlePuff(){
		float destroyDelay = 0.2f;

		if(fracturingObjectParticle_puff != null)
		{
			puffParticle.transform.localPosition = Vector3.zero;
			transform.renderer.enabled = false;
			transform.rigidbody.isKinematic = true;
			transform.rotation = Quaternion.Euler(Vector3.zero);
			puffParticle.particleSystem.Play();
			puffParticle.particleSystem.enableEmission = true;
			destroyDelay = puffParticle.particleSystem.duration;
		}
		// Without a puff prefab the cube still deactivates, after the default 0.2 seconds.
		Invoke("SetInactive", destroyDelay);
	}

    private void SetInactive()
    {
        gameObject.SetActive(false);
    }
}
