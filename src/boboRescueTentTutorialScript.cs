/*
 * Tent tutorial sign that stays active only when the parent TentStartScript asks for a rescue and
 * the level index is 3 or lower. Otherwise it deactivates itself in Start. While active, it hides
 * the sign when the player's root object enters the trigger and shows it again on exit. The
 * playerRescuedBobo event switches it off for good.
 */
using UnityEngine;

public class boboRescueTentTutorialScript : MonoBehaviour {
    public Animation tutorialAnimation;

    private int currentLevelNum;
    private int tutorialPopupCutoffLevel = 3;
    
    private bool showTutorial = true;
    public bool rescueBobo;

    void Start () {        
        rescueBobo = base.transform.parent.GetComponent<TentStartScript>().rescueBobo;
        
        if (!rescueBobo)
        {
            showTutorial = false;
            gameObject.SetActive(false);
            return;
        }
        
        Level currentLevel = LevelData.Instance.CurrentLevel;
        currentLevelNum = currentLevel.Index;
        if (currentLevelNum > tutorialPopupCutoffLevel)
        {
            gameObject.SetActive(false);
            showTutorial = false;
        } 
        else
        {
            // Subscribes only on tutorial levels, and that path requires rescueBobo, which is the
            // same condition disableTip and OnDestroy check before unsubscribing.
            EnvironmentManager.playerRescuedBobo += disableTip;
        }
    }
    
    void OnTriggerEnter(Collider other)
    {
        if (showTutorial)
        {
            if (other.transform.root.name == PlayerBirdScript.Instance.name)
            {
                hideTip();
            }
        }
    }
    
    void OnTriggerExit(Collider other)
    {
        if (showTutorial)
        {
            if (other.transform.root.name == PlayerBirdScript.Instance.name)
            {
                showTip();
            }
        }
    }
    
    /// <summary>
    /// Runs when the bobo is rescued. It disables the collider so enter and exit stop firing, hides
    /// the sign and unsubscribes.
    /// </summary>
    void disableTip()
    {
        GetComponent<Collider>().enabled = false;
        showTutorial = false;
        hideTip();
        if (rescueBobo)
        {
            EnvironmentManager.playerRescuedBobo -= disableTip;
        }
    }
    
    void hideTip()
    {
        // Fades bounce to weight 0 and hide to weight 1 over 0.5 s. ClampForever holds hide's last
        // frame, so the sign stays hidden.
        tutorialAnimation.Blend("tutorial_sign_bounce_animation", 0.0f, 0.5f);
        tutorialAnimation["tutorial_sign_hide_animation"].wrapMode = WrapMode.ClampForever;
        tutorialAnimation.Blend("tutorial_sign_hide_animation", 1, 0.5f);
    }
    
    void showTip()
    {
        // Plays appear from the start and holds its last frame. Over 1 s it then fades appear's
        // weight to 0 and bounce's to 1.
        tutorialAnimation["tutorial_sign_appear_animation"].wrapMode = WrapMode.ClampForever;
        tutorialAnimation.Play("tutorial_sign_appear_animation");
        tutorialAnimation.Blend("tutorial_sign_appear_animation", 0, 1);
        tutorialAnimation.Blend("tutorial_sign_bounce_animation", 1.0f, 1f);
    }
    
    void OnDestroy()
    {
        if (rescueBobo)
        {
            EnvironmentManager.playerRescuedBobo -= disableTip;
        }
    }
}
