/*
 * Handles one breakable zeppelin part, which takes effect only once. startEffect tells the health
 * script when a critical part is hit, plays the particle effects and starts blowUpBits. That
 * coroutine detaches each bit into environmentRoot (set by zeppelinHealthScript.Start), frees its
 * rigidbody, pushes it away and spins it. After two seconds it replaces each bit with a debris
 * instance. OnDestroy stops the coroutine if it was started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class zeppelinDamageScript : MonoBehaviour {

    public zeppelinHealthScript zHealth;

    public bool criticalPart; //setting this true will initiate the killing process on the zeppelin!

    public List<ParticleSystem> particleEffects;
    public List<GameObject> blowyBits;

    public GameObject debrisObj;

    public Transform environmentRoot;

    bool isDamaged;

    IEnumerator bitsCoroutine;

    public void startEffect()
    {
        // Repeat calls are ignored, so the critical notification and the effects happen only once.
        if (isDamaged) return;

        isDamaged = true;
        if (criticalPart) zHealth.criticalPartDestroyed();

        if (particleEffects.Count > 0)
        {
            for (int a = 0; a < particleEffects.Count; a++)
            {
                particleEffects[a].Play();
            }
        }

        if (blowyBits.Count > 0)
        {

            bitsCoroutine = blowUpBits();
            StartCoroutine(bitsCoroutine);
        }

    }
    
    IEnumerator blowUpBits()
    {
        for (int a = 0; a < blowyBits.Count; a++)
        {

            // Passing true keeps each bit's world position while it stops following the zeppelin's
            // motion.
            blowyBits[a].transform.SetParent(environmentRoot, true);
            Rigidbody rb = blowyBits[a].GetComponent<Rigidbody>();
            rb.isKinematic = false;

            //add an explosion force

            yield return new WaitForSeconds(0.1f);

            Vector3 explosionPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z + 5);
            // The force is 1000 and the radius 100, with an upwards modifier of 5. The explosion
            // point sits 5 units along +z from this part.
            rb.AddExplosionForce(1000, explosionPosition, 100, 5);

            // The integer Range overload gives whole values from -100 to 99 on each axis.
            Vector3 explosionTorque = new Vector3(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100));
            // Each bit needs a ConstantForce component for this line to work.
            blowyBits[a].constantForce.torque = explosionTorque;

            yield return new WaitForSeconds(0.2f);
            
        }


        yield return new WaitForSeconds(2);

        //spawn debris
        for (int a = 0; a < blowyBits.Count; a++)
        {
            //spawn debris on this object
            GameObject debris = Instantiate(debrisObj) as GameObject;
            // Emission is off while the instance is moved and turned back on at the bit's
            // position.
            debris.GetComponent<ParticleSystem>().enableEmission = false;
            debris.transform.position = blowyBits[a].transform.position;
            debris.GetComponent<ParticleSystem>().enableEmission = true;

            // With a zero timer, doDebris skips the spinning mesh and schedules the explosion
            // without delay.
            debris.GetComponent<zeppelinDebrisScript>().doDebris(0);

            Destroy(blowyBits[a]);

            yield return new WaitForSeconds(0.2f);
        }
    }

    void OnDestroy()
    {
        //cancel any running coroutines if applicable

        if (bitsCoroutine != null) StopCoroutine(bitsCoroutine);
    }

}
