/*
 * Returns from level selection to the world map on click, using two panels found by scene path in
 * Awake, which must exist by then.
 */
using UnityEngine;

public class HomeButton : MonoBehaviour
{
    GameObject _worldMapPanel;
    GameObject _levelSelectionPanel;

    private void Awake()
    {
        _worldMapPanel = GameObject.Find("StartGUI/Camera/Anchor/WorldMap").gameObject;
        _levelSelectionPanel = GameObject.Find("StartGUI/Camera/Anchor/LevelSelection").gameObject;
    }

    private void OnClick()
    {
        _levelSelectionPanel.SetActive(false);
        _worldMapPanel.SetActive(true);
    }
}
