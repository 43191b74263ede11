/*
 * Tutorial sign that hides when the player's root object enters its trigger and reappears on exit.
 * It blends the same clips as the tent sign, with no level or rescue checks.
 */
using UnityEngine;

public class boboRescueTutorialScript : MonoBehaviour {
    public Animation tutorialAnimation;
    void OnTriggerEnter(Collider other)
    {
        if (other.transform.root.name == PlayerBirdScript.Instance.name)
        {
            tutorialAnimation.Blend("tutorial_sign_bounce_animation", 0.0f, 0.5f);
            // ClampForever keeps the hide clip on its last frame while bounce fades out over 0.5
            // s.
            tutorialAnimation["tutorial_sign_hide_animation"].wrapMode = WrapMode.ClampForever;
            tutorialAnimation.Blend("tutorial_sign_hide_animation", 1, 0.5f);
        }
    }
    
    void OnTriggerExit(Collider other)
    {
        if (other.transform.root.name == PlayerBirdScript.Instance.name)
        {
            tutorialAnimation["tutorial_sign_appear_animation"].wrapMode = WrapMode.ClampForever;
            tutorialAnimation.Play("tutorial_sign_appear_animation");
            tutorialAnimation.Blend("tutorial_sign_appear_animation", 0, 1);
            tutorialAnimation.Blend("tutorial_sign_bounce_animation", 1.0f, 1f);
        }
    }
}
