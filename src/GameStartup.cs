/*
 * Runs one-time setup in Awake: it readies shared services, applies the stored sound setting, then
 * opens the empty panel screen.
 */
using UnityEngine;


public class GameStartup : MonoBehaviour
{

    public GameObject playerBirdPrefab;

    void Awake()
    {
        IngameLogger.MakeSureLoggerIsInstalled();
        ReplayBirdPhotoBoothController.LoadPhotoBooth();
        DialogManagerController.EnsureInstanceIsReady();
        PurchaseStatusPanelController.EnsureInstanceIsReady();
        // Any nonzero stored SOUND value turns sound on, and zero turns it off.
        Sounds.Toggle(BBConfig.GetInt(BBConfig.SOUND) != 0, false);

        MasterGUIController.Instance.ShowScreen(MasterGUIController.UIScene.EmptyPanel, delegate() {
                    });
    }
}
