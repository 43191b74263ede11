/*
 * Represents one world on the level map. On Start it shows the path to the next world only when
 * nextWorldUnlocked is set. It also places two child marker transforms at opposite corners of the
 * world's widget bounds. Its click handlers pass worldIndex, or a request to reselect the earlier
 * level, to the UILevelMapManager singleton.
 */
using UnityEngine;
using System.Linq;
using LORNEREX;

public class UILevelMapWorld : MonoBehaviour {
    public Transform markerStart { get; private set; }
    public Transform markerEnd { get; private set; }

    public int worldIndex;

    public UISplineRope pathToNextWorld;

    public bool nextWorldUnlocked;

    private UILevelMapManager manager;
	
	public Color highlightColorA = Color.white;
	public Color highlightColorB = Color.black;



    void Start() {
        World mWorld = WorldData.Instance.GetWorld(worldIndex);

        //set-up how to go from one world to the other
        if (pathToNextWorld) {
            pathToNextWorld.gameObject.SetActive(nextWorldUnlocked);
        }

        //setup markers
        Bounds wdgtBounds = NGUIMath.CalculateAbsoluteWidgetBounds(transform);
        GameObject tmp = new GameObject("Marker start");
        tmp.transform.parent = transform;
        // Center minus extents gives the minimum corner. For example, center (0,0,0) with extents
        // (2,1,0) puts the start marker at (-2,-1,0) and the end marker at (2,1,0).
        tmp.transform.position = wdgtBounds.center - wdgtBounds.extents;
        markerStart = tmp.transform;
        tmp = new GameObject("Marker end");
        tmp.transform.parent = transform;
        tmp.transform.position = wdgtBounds.center + wdgtBounds.extents;
        markerEnd = tmp.transform;
    }

    public void OnClickStarsSign() {
        UILevelMapManager.Instance.HighlightWorld(worldIndex);
    }

    public void onClickWorldTabInLevelTopList() {
        UILevelMapManager.Instance.HighlightWorld(worldIndex);
    }

    public void onClickLevelTabInWorldTopList() {
        UILevelMapManager.Instance.highlightPreviouslySelectedLevel();
    }
}
