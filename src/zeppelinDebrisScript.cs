using UnityEngine;

public class zeppelinDebrisScript : MonoBehaviour {

    public GameObject debrisMesh; //turned on during the announce phase of the attack so you can see which one is going to explode

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// A positive timer first shows the mesh spinning as a warning; the explosion follows after
    /// debrisTimer seconds.
    /// </summary>
    public void doDebris(float debrisTimer)
    {
        if (debrisTimer > 0)
        {
            debrisMesh.SetActive(true);
            Vector3 explosionTorque = new Vector3(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100));
            constantForce.torque = explosionTorque;
        }

        Invoke("doExplosion", debrisTimer);
    }

    /// <summary>
    /// Freezes the body and hides the mesh so only the particle burst remains, then removes the
    /// object after 2 seconds.
    /// </summary>
    public void doExplosion()
    {
        Vector3 explosionTorque = new Vector3(0,0,0);
        constantForce.torque = explosionTorque;

        debrisMesh.SetActive(false);
        GetComponent<Rigidbody>().isKinematic = true;
        
        GetComponent<ParticleSystem>().Play();
        
        Destroy(this.gameObject, 2);
    }

}
