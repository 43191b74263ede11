/*
 * Keeps an ice cube kinematic for two seconds after Awake, then hands it to physics. PlayParticle
 * plays a collision particle that sits at the top of the cube's collider, unless that particle is
 * already playing.
 */
using UnityEngine;
using System.Collections;

public class IceCubeCollisionParticlePuffScript : MonoBehaviour {

    public GameObject CollisionParticle;
	
	private GameObject particlePrefab;

	void Awake () {
        transform.rigidbody.isKinematic = true;
		Invoke("SetPhysics", 2.0f);
	}

    public void PlayParticle()
    {
        if (!particlePrefab.particleSystem.isPlaying)
        {
            particlePrefab.particleSystem.Play();
            StartCoroutine("DestroyParticle", particlePrefab);
        }
    }
	
	void SetPhysics()
	{
		transform.rigidbody.isKinematic = false;
	}
	
	void Start()
	{
        particlePrefab = (GameObject)Instantiate(CollisionParticle);
        particlePrefab.transform.parent = transform;
        particlePrefab.transform.position = transform.position + Vector3.up * (transform.collider.bounds.size.y / 2);
    }
    
    /// <summary>
    /// Hides the particle object once its system's duration has passed.
    /// </summary>
    IEnumerator DestroyParticle(GameObject particle)
    {
        yield return new WaitForSeconds(particle.particleSystem.duration);
        particle.SetActive(false);
    }
}
