using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Tracks damageable parts and their order; targets[0] is kept back as the final part.
/// </summary>
public class zeppelinHealthScript : MonoBehaviour {

    public int zeppelinHealth; //the zepplin must retreat when its health runs out
    public List<GameObject> targets; //targets should be added to the scene as Transforms on the appropriate objects. These will script controlled.

    List<GameObject> debrisSpawns;
    public GameObject debrisObj;

    bool healthError;

    int targetNum;

    IEnumerator criticalDamageCoroutine;

    void Start()
    {

        // Without targets the zeppelin is flagged broken and selectTarget always returns null.
        if (targets.Count == 0)
        {
            Debug.Log("zeppelinHealthScript::Start: no damage targets have been defined for Zeppelin!");
            healthError = true;
            return;
        }

        //clamp zeppelin health between 1 and the maximum number of targets; damage targets that are not counted (<2/4) will deal damage but not destroy the zeppelin!
        zeppelinHealth = Mathf.Clamp(zeppelinHealth, 1, targets.Count - 1);

        // A copy keeps debris positions even after targets are removed.
        debrisSpawns = new List<GameObject>(targets);

        //set the environment root of each object - this allows for better placement behind sprites
        for (int a = 0; a < targets.Count; a++)
        {
            targets[a].GetComponent<zeppelinDamageScript>().environmentRoot = transform.parent;
        }

    }

    public GameObject selectTarget()
    {
        if (healthError) return null;

        //select a target and remove it from the list of targets. If there are no targets left, throw an error and bail

        if (zeppelinHealth > 1)
        {
            //if the zeppelin has 2 or more health, clamp its selectable random number between 1 and the number of targets (so the home target can never be hit before critical damage is achieved)
            targetNum = UnityEngine.Random.Range(1, targets.Count);
        }
        else if (zeppelinHealth == 1)
        {
            //if the zeppelin has 1 health left, its last entry (that it's safe to kill) is located in targets[0]
            targetNum = 0;
        }
        
        // With zero or less health targetNum keeps its previous value, which may be out of range.
        GameObject target = targets[targetNum];
        targets.RemoveAt(targetNum);
        zeppelinHealth--;

        return target;
    }

    public void criticalPartDestroyed()
    {
        //start "dying loop"
        GetComponent<zeppelinMotionScript>().preventZeppelinLeaving = true;
        Invoke("commandRetreat", 2.0f);

        criticalDamageCoroutine = criticalDamageLoop();
        StartCoroutine(criticalDamageCoroutine);

    }

    IEnumerator criticalDamageLoop()
    {

        zeppelinMotionScript zMain = GetComponent<zeppelinMotionScript>();

        while (!zMain.zeppelinRetreated)
        {
            GameObject debris = Instantiate(debrisObj) as GameObject;
            debris.GetComponent<ParticleSystem>().enableEmission = false;
            debris.transform.position = debrisSpawns[UnityEngine.Random.Range(0, debrisSpawns.Count)].transform.position;
            debris.GetComponent<ParticleSystem>().enableEmission = true;

            debris.GetComponent<zeppelinDebrisScript>().doDebris(0.5f);

            yield return new WaitForSeconds(0.2f);
        }

        // Stops the loop once the motion script reports the zeppelin has retreated.
        StopCoroutine(criticalDamageCoroutine);
    }

    void commandRetreat()
    {
        GetComponent<zeppelinMotionScript>().retreat();
    }

}
