/*
 * Drives a treasure chest node on the level map. Start finds the parent map world, looks up the
 * stage for stageIndex, builds the bottom decoration and shows one of three chest objects for the
 * stage's collection state. A click from the UIWobbleButton sends ChestClicked with stageIndex
 * upward unless the collected chest is showing. UpdateData reruns the setup when a stage exists.
 */
using UnityEngine;
using LORNEREX;
using Debug = LORNEREX.Debug;

public class UILevelMapTreasure : UILevelMapNodeBase {
    public Stage stage { get; private set; }

    public GameObject visibleContent;
    public Transform bottomPrefab;
    protected Transform bottomInstance;
    protected Transform platformInstance;
    protected UILevelMapWorld levelMapWorld;
    protected World world;
    protected Level level;

    public GameObject closedChest;
    public GameObject openChest;
    public GameObject collectedChest;
    public GameObject firstTimeTip;
	
	public int stageIndex = -1;
	
    public override void Start() {
        base.Start();
        // This node must sit under a UILevelMapWorld; its worldIndex selects the World.
        levelMapWorld = NGUITools.FindInParents<UILevelMapWorld>(gameObject);
        world = WorldData.Instance.GetWorld(levelMapWorld.worldIndex);
		stage = WorldData.Instance.GetStage(stageIndex);
        if (stage == null) {
            Debug.LogWarning(("No stage found with index " + stageIndex), Debug.cat.UI);
        }
        SetupSprites();
        UpdateData();
        Debug.Log("UILevelMapTreasure button listener added", Debug.cat.UI);
        EventDelegate.Add(GetComponent<UIWobbleButton>().onClickUpAnimationStarted, OnWobbleButtonClick);
    }

    public override void Update() {
        base.Update();
        UpdateDataDynamic();
    }

    public override float WantsToPerformEvent() { return - 1f; }

    public override void PerformEvent() {
        if (stage != null) {
        }
    }

    void SetupSprites () {
        if (bottomInstance == null) {
            // The null check keeps repeated SetupSprites calls from stacking bottoms, and DontSave
            // keeps the instance out of saved scenes.
            bottomInstance = Instantiate(bottomPrefab) as Transform;
            bottomInstance.gameObject.hideFlags = HideFlags.DontSave;
            bottomInstance.parent = visibleContent.transform;
            bottomInstance.localPosition = Vector3.zero;
            bottomInstance.localScale = Vector3.one;
        }

        // Without a stage there is no chest state to show; only the bottom is set up.
        if (stage == null) return;
        bool hasFreshTreasure = stage.CanCollectSomething;
        bool hasCollectedAll = stage.HasCollectedAll;

        // Nothing fresh and not all collected shows the closed chest, fresh treasure the open one,
        // and everything collected the collected one.
        closedChest.SetActive(!hasCollectedAll && !hasFreshTreasure);
        openChest.SetActive(hasFreshTreasure);
        collectedChest.SetActive(hasCollectedAll);
        
        // Set the diamond if earned
        if (!hasCollectedAll && hasFreshTreasure && stage.HasCollectedFirstThree) {
            if (closedChest.activeSelf) {
                closedChest.transform.Find("Chest/Lid/Diamond").gameObject.SetActive(true); 
            }
            if (openChest.activeSelf) {
                openChest.transform.Find("Chest/Lid/Diamond").gameObject.SetActive(true); 
            }
            if (collectedChest.activeSelf) {
                collectedChest.transform.Find("Chest/Lid/Diamond").gameObject.SetActive(true);
            }
        }

        Debug.LogDebug(stageIndex + ", openChest:" + hasFreshTreasure, Debug.cat.UI);
        
        firstTimeTip.SetActive(hasFreshTreasure);
    }

    public override void UpdateData() {
        if (stage == null) return;
        SetupSprites();
    }

    private void UpdateDataDynamic() {
    }
    
    public void OnWobbleButtonClick()
    {
        Debug.LogDebug("ChestClicked " + stageIndex, Debug.cat.UI);
        // SendMessageUpwards reaches a ChestClicked method on this object or any ancestor.
        if(collectedChest.activeSelf == false) {
            SendMessageUpwards("ChestClicked", stageIndex);
        }
    }
}
