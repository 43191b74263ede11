/*
 * Handles the player's level choice. Start caches the world map, level selection and dimmer
 * children by path. LevelSelected hides all three with NGUI, then asks the FadeBlack singleton to
 * fade and load the chosen level's scene asynchronously.
 */
using UnityEngine;
using LORNEREX;
using Debug = UnityEngine.Debug;

public class MasterLevelSelectionView : MonoBehaviour {

    private GameObject _worldMap;
    private GameObject _levelSelection;
    private GameObject _dimmer;
	
    /// <summary>
    /// These lookups throw if a path is missing. LevelSelected relies on Start having run first.
    /// </summary>
    void Start() {
        _worldMap = transform.Find("WorldMap").gameObject;
        _levelSelection = transform.Find("LevelSelection").gameObject;
        _dimmer = transform.Find("WorldPanels/Dimmer").gameObject;
    }

    public void LevelSelected(Level aLevel) {
        Debug.Log("MasterLevelSelectionView::LevelSelected");
        NGUITools.SetActive(_worldMap, false);
        NGUITools.SetActive(_levelSelection, false);
        NGUITools.SetActive(_dimmer, false);

        Debug.Log("Time at load level:" + Time.time);
        // The scene is named by `aLevel.SceneName`, with 0.5f passed as the second argument.
        FadeBlack.Instance.FadeToLevelCompletedAndLoadLevelAsync(aLevel.SceneName, 0.5f); 
    }
}
