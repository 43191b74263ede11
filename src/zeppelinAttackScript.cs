using UnityEngine;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs repeated volleys: places reticles, waits, then fires freeze rays, freezing the player if a
/// reticle ends within 2 units of them.
/// </summary>
public class zeppelinAttackScript : MonoBehaviour {

    public int shotsPerVolley = 3;

    public float shotSpread = 5.0f;
    public float reticleTrackingSpeed = 15.0f;
    public float aimDelay = 1.0f;
    public float shotToShotDelay = 0.3f;
    public float attackInterval = 2.0f;

    float freezeRayTrackingSpeed = 1.0f;

    public GameObject freezeRayGun; //the point from which zeppelins fire "freeze ray" attacks
    public GameObject freezeRay; //the "freeze ray" (actually just some effects) used to muddy the bird
    public GameObject freezeFlash;

    public GameObject targetReticle; //targetting reticle for visual indication which bird is about to be fired at

    bool fireOnPlayer;
    Transform playerTarget;
    Transform currentTarget;
    public bool onlyAttackPlayer; //force attacks on player only - turn off if auto-spawning birds? (Killing them instantly)
    List<Transform> otherTargets = new List<Transform>();

    Vector3 shotCoordinates; //coordinates of the shot

    bool playerIsHit;

    List<GameObject> volleyTargets = new List<GameObject>(); //targetting reticles added to the array; will be removed/deleted by aiming script upon lock-on
    List<GameObject> volleyZaps = new List<GameObject>(); //zap effects added to array, will be removed/deleted by firing script after firing is done

    [HideInInspector]
    public bool zeppelinAttacking;

    IEnumerator attackCoroutine;

    float freezeRaySnapSpeed;
    Animator animator;

    void Start()
    {
        // Requires a zeppelinMotionScript on the same object whose zeppelinObject carries the
        // Animator.
        animator = GetComponent<zeppelinMotionScript>().zeppelinObject.GetComponent<Animator>();
        // Also caches the player transform, so PlayerBirdScript.Instance must exist before Start.
        resetAttack();
    }

    IEnumerator zeppelinAttack()
    {

        // Loops until resetAttack clears zeppelinAttacking; stopAttack also halts the coroutine
        // directly.
        while (zeppelinAttacking)
        {
            //check if player or any NPCs are available for attack

            acquireTarget();

            // Each volley has shotsPerVolley reticles, and zap i is always paired with reticle i
            // in the firing pass.
            int volley = shotsPerVolley;

            //reset volley lists
            volleyTargets = new List<GameObject>();
            volleyZaps = new List<GameObject>();

            while (volley > 0)
            {

                //calculate starting shot coordinates
                if (fireOnPlayer)
                {
                    //if firing for player, aim ahead of player for lead
                    float travelTime = aimDelay + shotToShotDelay;
                    // Needs a Rigidbody on the player target.
                    shotCoordinates = currentTarget.transform.position + currentTarget.rigidbody.velocity * travelTime + UnityEngine.Random.insideUnitSphere * shotSpread;

                }
                else
                {
                    //if firing for NPCs, aim for current position
                    shotCoordinates = currentTarget.transform.position + UnityEngine.Random.insideUnitSphere * shotSpread;
                }

                //clamp shot coordinates to Z z
                if (fireOnPlayer) shotCoordinates = new Vector3(shotCoordinates.x, shotCoordinates.y, 0);

                //add a targetting reticle
                GameObject reticleObj = Instantiate(targetReticle) as GameObject;
                reticleObj.transform.position = shotCoordinates;
                reticleObj.GetComponent<zeppelinReticleScript>().targetObj = currentTarget.transform.gameObject;
                reticleObj.GetComponent<zeppelinReticleScript>().trackingSpeed = reticleTrackingSpeed;
                volleyTargets.Add(reticleObj);

                //add a zap effect
                GameObject zapObj = Instantiate(freezeRay) as GameObject;
                zapObj.transform.parent = freezeRayGun.transform;
                // Local offset of the ray origin relative to the gun.
                zapObj.transform.localPosition = new Vector3(0, -1.1f, 5.2f);
                volleyZaps.Add(zapObj);

                //decrement remaining volley counter
                volley--;

                // Reticles appear one after another, so volley placement takes shotsPerVolley
                // times shotToShotDelay.
                yield return new WaitForSeconds(shotToShotDelay);

            }

            yield return new WaitForSeconds(aimDelay);

            //establish beam target
            playerIsHit = false;

            for (int i = 0; i < volleyZaps.Count; i++)
            {

                // Defaults the beam to the reticle; replaced by the player object only on a hit.
                volleyZaps[i].GetComponent<zeppelinFreezeRayScript>().rayTarget = volleyTargets[i];

                //check if the ray passes through the player
                if (fireOnPlayer && !playerIsHit)
                {

                    Collider[] hitColliders;
                    // Hit test uses the reticle's final position, which may have tracked toward
                    // the target while waiting.
                    hitColliders = Physics.OverlapSphere(volleyTargets[i].transform.position, 2f);

                    for (int c = 0; c < hitColliders.Length; c++)
                    {

                        if (hitColliders[c].collider.transform.gameObject.layer == 11)
                        {

                            //play the bird getting hit sound here so it's better synced with the image

                            MasterAudio.PlaySound3DAtTransform(Sounds.ZeppelinSounds.zeppelinHitBird, BirdAudioController.Instance.transform, 1f, null, 0.2f);

                            playerIsHit = true;
                            volleyZaps[i].GetComponent<zeppelinFreezeRayScript>().rayTarget = PlayerBirdScript.Instance.gameObject;

                            FreezeParams fp = GetComponent<FreezeParams>();

                            PlayerBirdScript.Instance.freeze(fp);


                            GameObject freezeFlashObj = Instantiate(freezeFlash) as GameObject;
                            freezeFlashObj.transform.position = PlayerBirdScript.Instance.transform.position;
                            Destroy(freezeFlashObj, 1.0f);

                            // Forces the inner loop to end after the first player collider.
                            c = hitColliders.Length;
                        }

                    }

                }

                //remove the targetting reticle
                float zDist = Camera.main.transform.position.z - 20; //clamp to Z 20 meters away from the camera

                // Pulls the reticle toward the gun by a distance derived from the camera Z, so it
                // leaves the target as it fades.
                volleyTargets[i].transform.position = Vector3.MoveTowards(volleyTargets[i].transform.position, freezeRayGun.transform.position, zDist);
                // Clearing the target stops the reticle from tracking before it is destroyed.
                volleyTargets[i].GetComponent<zeppelinReticleScript>().targetObj = null;
                Destroy(volleyTargets[i], 1.0f);

                //snap the freeze ray gun to the target
                freezeRaySnapSpeed = 20;

                //attack the target
                volleyZaps[i].GetComponent<zeppelinFreezeRayScript>().startAttack();
                Destroy(volleyZaps[i], 1.0f);

                //play the animation here

                animator.SetBool("zeppelinFiring", true);
                // Only the first shot plays the zap sound, so a volley does not stack it.
                if (i == 0) MasterAudio.PlaySound3DAndForget(Sounds.ZeppelinSounds.iceLaserZapClose, transform);

                yield return new WaitForSeconds(shotToShotDelay);

                animator.SetBool("zeppelinFiring", false);

            }

            yield return new WaitForSeconds(attackInterval);

            //switch to attacking NPCs at this point
            if (!onlyAttackPlayer)
            {
                // Alternates between player and NPC volleys only while NPC targets remain.
                if (otherTargets.Count > 0) fireOnPlayer = !fireOnPlayer;
            }

            //attacking player! Stop attacking until I start chasing again!
            if (playerIsHit) stopAttack();

        }

    }

	// Update is called once per frame
	void Update () {

        //Rotate the freeze ray gun towards the current target
        if (zeppelinAttacking)
        {
            // Requires currentTarget, which is only set once the attack coroutine has acquired a
            // target.
            float moveSpeed = freezeRayTrackingSpeed;
            if (freezeRaySnapSpeed > 0)
            {
                moveSpeed = freezeRaySnapSpeed;
                freezeRaySnapSpeed = 0;
            }

            Vector3 trackVector = currentTarget.position - freezeRayGun.transform.position;
            float step = moveSpeed * Time.deltaTime;
            // Turns the gun at most step radians per frame toward the target, e.g. speed 1 at 60
            // fps turns about 0.017 radians.
            Vector3 newDir = Vector3.RotateTowards(freezeRayGun.transform.forward, trackVector, step, 0.0f);
            freezeRayGun.transform.rotation = Quaternion.LookRotation(newDir);


        }

	}

    /// <summary>
    /// Picks the player unless NPC volleys are due; an NPC target is consumed from the list and not
    /// reused.
    /// </summary>
    void acquireTarget()
    {

        bool hasSwitched = true;

        if (!onlyAttackPlayer || !fireOnPlayer) hasSwitched = false;

        // With no NPCs the player is always chosen, whatever the other flags say.
        if (otherTargets.Count == 0) hasSwitched = true; //there are no NPCs to target, so stick to the player

        if (hasSwitched)
        {
            currentTarget = playerTarget;
        }
        else
        {
            int target = 0;
            currentTarget = otherTargets[target];
            otherTargets.RemoveAt(target);
        
        }
    }

    public void resetAttack()
    {
        fireOnPlayer = true;
        zeppelinAttacking = false;
        playerIsHit = false;

        playerTarget = PlayerBirdScript.Instance.transform;

        // Relies on volleyTargets and volleyZaps having equal length, as each volley adds to both
        // together.
        for (int i = 0; i < volleyTargets.Count; i++)
        {
            if (volleyTargets[i] != null) volleyTargets[i].GetComponent<zeppelinReticleScript>().fadeAway();
            if (volleyZaps[i] != null) Destroy(volleyZaps[i]);
        }

    }

    public void startAttack()
    {
        // A hit ends attacks until playerIsHit is cleared, which happens inside the attack loop or
        // in resetAttack.
        if (playerIsHit) return;

        zeppelinAttacking = true;

        // Stops any previous loop so two volleys never run at once.
        if (attackCoroutine != null) StopCoroutine(attackCoroutine);
        attackCoroutine = zeppelinAttack(); //cache the coroutine so it can be stopped if necessary
        StartCoroutine(attackCoroutine);

    }

    public void stopAttack()
    {

        // Assumes startAttack has run; with no cached coroutine this call has nothing to stop.
        StopCoroutine(attackCoroutine);
        resetAttack();

    }

}
