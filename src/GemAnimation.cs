/*
 * Gem collectable that sets the playback speed of its assigned animation clip on Start. It also
 * has a coroutine that destroys the gem object after a short wait.
 */
using UnityEngine;
using System.Collections;

public class GemAnimation : Collectable
{
    public GameObject  objectToHide1;
    public GameObject objectToHide2;
    public GameObject objectToHide3;

    public AnimationClip animClip;
    public float animationSpeed = 4.0f;
	void Start ()
    {
        if (animClip != null)
        {
            // Looks up the clip's state by name on the legacy Animation component, so the clip
            // must be present on that component.
            animation[animClip.name].speed = animationSpeed;
        }
        else
        {
            Debug.LogWarning("Warning, animClip is null, this Gem wont work as expected");
        }
	    
	}
	
    IEnumerator DestroyGem()
    {
        yield return new WaitForSeconds(0.01f);

        // The two waits add up to about 1.51 s before the gem object is removed.
        yield return new WaitForSeconds(1.5f);

        if (gameObject != null)
        {
            GameObject.Destroy(gameObject);
        }
    }

}
