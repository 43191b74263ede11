/*
 * Collectable gem that relays follow and pickup callbacks to the score, the audio, the animation
 * object and the environment events. On pickup it hides the listed objects and ends the animation
 * object, then destroys itself 1.5 s later. destroyNow removes it without that delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Sounds;

public class GemScript : Collectable {
    public Animation gemGroupHilite;
    public Renderer gemMeshRenderer;
    public GemAnimation3 gemAnimationScript;
    public GemAudio gemAudioScript;
    public GameObject[] hideOnPickupArr;

    public override void startedFollowing()
    {
        // Listeners such as GemCollectedEffect filter this static event by the passed GameObject.
        EnvironmentManager.FireGemStartedFollowingPlayerEvent(gameObject);
        gemAudioScript.startedFollowing();
        gameScore.gemStartedFollowing(this);
    }

    public override void stoppedFollowing(){
        gameScore.gemStoppedFollowing(this);
    }

    public override void pickedUp()
    {
        gemAudioScript.pickedUp(gameScore);
        gameScore.gemCollected(this);
        EnvironmentManager.FireGemCollectedEvent(gameObject);
        gemAnimationScript.end();
        for (int i = 0; i < hideOnPickupArr.Length; i++)
        {
            hideOnPickupArr[i].SetActive(false);
        }
        StartCoroutine(destroyGem());
        Analytics.SendGADesignEvent("Level:Gem Collect", 0f,transform.position);
    }
    
    public void destroyNow()
    {
        gemAnimationScript.end();
        Destroy(gameObject);
    }

    /// <summary>
    /// Keeps the gem object alive for 1.5 s after pickup before destroying it.
    /// </summary>
    IEnumerator destroyGem()
    {
        yield return new WaitForSeconds(1.5f);
        Destroy(gameObject);
    }
}
