/*
 * Handles rescuing a frozen bobo. The first time the player moves in a level, it spawns a randomly
 * chosen frozen male or female bobo under animationObj and shows a tutorial popup on early levels.
 * When the player's object enters the trigger, it fires the rescued event once and plays ice
 * effects and sounds. It then swaps the frozen model for the matching freed one and runs a rescue
 * animation followed by a dance. randomBobo links the frozen and freed choices.
 */
using UnityEngine;
using System.Collections;

public class boboRescueScript : MonoBehaviour {
    public GameObject frozenMalePrefab;
    public GameObject malePrefab;

    public GameObject frozenFemalePrefab;
    public GameObject femalePrefab;

    public GameObject placeholderObj;
    public GameObject animationObj;
    public GameObject tutorialPopup;
    public GameObject icePuffObj;

    public ParticleSystem iceShardsFX;

    private int currentLevelNum;
    /// <summary>
    /// Levels with an index of 3 or lower show the tutorial popup.
    /// </summary>
    private int tutorialPopupCutoffLevel = 3;

    private IEnumerator animationCoroutine;
    private GameObject frozenBoboObj;
    private GameObject freedBoboObj;
    private int randomBobo;

    private bool isBoboRescued = false;

    void Start () {
        if (placeholderObj.activeSelf)
        {
            placeholderObj.SetActive(false);
        }
        
        Level currentLevel = LevelData.Instance.CurrentLevel;
        currentLevelNum = currentLevel.Index;
        EnvironmentManager.PlayerMovedFirstTimeInLevelEvent += OnPlayerMovedFirstTimeInLevelEvent;
    }
    
    void OnPlayerMovedFirstTimeInLevelEvent()
    {
        // Unsubscribes first so the frozen bobo is spawned only once per level.
        EnvironmentManager.PlayerMovedFirstTimeInLevelEvent -= OnPlayerMovedFirstTimeInLevelEvent;
        if (currentLevelNum <= tutorialPopupCutoffLevel)
        {
            tutorialPopup.SetActive(true);
        }
        // Casting a UnityEngine.Object to bool gives false both for null and for a destroyed
        // object.
        if ((bool)frozenBoboObj)
        {
            Destroy(frozenBoboObj);
        }
        
        // The int Random.Range excludes its upper bound, so randomBobo is 0 or 1 with equal odds,
        // and 1 picks the male models.
        randomBobo = Random.Range(0, 2);
        
        if (randomBobo == 1)
        {
            frozenBoboObj = Instantiate(frozenMalePrefab) as GameObject;
        }
        else
        {
            frozenBoboObj = Instantiate(frozenFemalePrefab) as GameObject;
        }
        frozenBoboObj.transform.parent = animationObj.transform;
        frozenBoboObj.transform.localPosition = new Vector3(0, 0, 0);
        // Fixed local rotation for the frozen model, while the freed model uses (270, 180, 0).
        frozenBoboObj.transform.localRotation = Quaternion.Euler(270, 270, 0);
    }

    void OnTriggerEnter(Collider other)
    {
        // Matches the name of the collider's root object against the bird's name. If the player
        // reaches the trigger before moving, randomBobo is still 0 and the female freed model is
        // used.
        if ((!isBoboRescued) && other.transform.root.name == PlayerBirdScript.Instance.name)
        {
            isBoboRescued = true;
            
            EnvironmentManager.FireBoboRescuedEvent();

            tutorialPopup.SetActive(false);
            
            // Places the puff at this object's origin while it is inactive, then activates it and
            // plays it.
            GameObject puffObj = Instantiate(icePuffObj) as GameObject;
            puffObj.SetActive(false);
            puffObj.transform.parent = transform;
            puffObj.transform.localPosition = new Vector3(0, 0, 0);
            puffObj.SetActive(true);
            puffObj.GetComponent<ParticleSystem>().Play();
            iceShardsFX.Play();

            MasterAudio.PlaySound(Sounds.GUISounds.BobopultRescued);
			MasterAudio.PlaySound3DAndForget(Sounds.EnvironmentSounds.IceCubeBreak, transform);

            if ((bool)frozenBoboObj)
            {
                Destroy(frozenBoboObj);
            }
            if ((bool)freedBoboObj)
            {
                Destroy(freedBoboObj);
            }
            
            if (randomBobo == 1)
            {
                freedBoboObj = Instantiate(malePrefab) as GameObject;
            }
            else
            {
                freedBoboObj = Instantiate(femalePrefab) as GameObject;
            }
            
            // Stops the freed model's own Animation, because the rescue clips are played on
            // animationObj instead.
            freedBoboObj.GetComponent<Animation>().Stop();
            freedBoboObj.transform.parent = animationObj.transform;
            freedBoboObj.transform.localPosition = new Vector3(0, 0, 0);
            freedBoboObj.transform.localRotation = Quaternion.Euler(270, 180, 0);

            animationCoroutine = rescueAnimations();
            StartCoroutine(animationCoroutine);
        }
        
    }
    
    IEnumerator rescueAnimations()
    {
        animationObj.GetComponent<Animation>().Play("bobo_rescued_animation");
        // The dance starts 1 s later and replaces the rescue clip, since Play by default stops
        // other clips on the same layer.
        yield return new WaitForSeconds(1f);
        animationObj.GetComponent<Animation>().Play("bobo_happy_dance_animation");
    }
    
    void OnDestroy()
    {
        // Also unsubscribes here for when the object is destroyed before the player ever moved.
        EnvironmentManager.PlayerMovedFirstTimeInLevelEvent -= OnPlayerMovedFirstTimeInLevelEvent;
    }
}
