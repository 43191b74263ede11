/*
 * Acts as a trigger volume for the follow behaviour. While the player's root is inside and the
 * trigger is armed, it starts following once. On exit it stops following and re-arms itself after
 * the cooldown through Invoke.
 */
using UnityEngine;

public class zeppelinFollowScript : MonoBehaviour {

    public zeppelinMotionScript mainScript;

    bool zeppelinIsFollowing;
    bool zeppelinCanReturn = true;

    float cooldownTime;

	// Use this for initialization
	void Start () {

        // The cooldown is read once here, so later changes to retriggerDelay are not seen.
        cooldownTime = mainScript.retriggerDelay;

	}

    public void OnTriggerStay(Collider other)
    {

        // The match is made by comparing the collider's root object name with the player's name.
        if (other.transform.root.name == PlayerBirdScript.Instance.name && zeppelinCanReturn)
        {
            zeppelinCanReturn = false;
            zeppelinIsFollowing = true;
            mainScript.startFollow();
        }

    }

    public void OnTriggerExit(Collider other)
    {

        if (other.transform.root.name == PlayerBirdScript.Instance.name)
        {
            //reset the can-return Bool after n seconds
            if (zeppelinIsFollowing)
            {
                zeppelinIsFollowing = false;
                Invoke("resetTrigger", cooldownTime);
                mainScript.stopFollow();
            }
        }
          
    }

    void resetTrigger()
    {
        zeppelinCanReturn = true;
    }


}
