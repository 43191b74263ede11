/*
 * Runs GameStartup with its scenes built by the test through Engine.Scenes, and checks what it
 * sets up. That covers the empty panel at the origin, the GUI controller, the dialog manager, the
 * purchase status panel, the in-game logger and the saved sound choice.
 */
using UnityEngine;
using Xunit;

public class StartupTests : GameTest
{
	[Fact]
	public void GameStartupShowsTheEmptyPanelLoadsTheDialogAndPurchaseScreensAndInstallsTheIngameLogger()
	{
		Engine.Scenes["EmptyPanel (IngameGUI)"] = delegate() {
			new GameObject("EmptyPanel");
		};
		Engine.Scenes["DialogManager (IngameGUI)"] = delegate() {
			new GameObject("DialogManager").AddComponent<DialogManagerController>();
		};
		Engine.Scenes["PurchaseStatusPanel (IngameGUI)"] = delegate() {
			GameObject go = new GameObject("PurchaseStatusPanel");
			// Wired while inactive, so any Awake or OnEnable of the controller, which Unity holds
			// back until activation, sees its fields already set.
			go.SetActive(false);
			PurchaseStatusPanelController panel = go.AddComponent<PurchaseStatusPanelController>();
			panel.clickmask = panel.pendingWidget = panel.successWidget = panel.failedWidget = NGUITools.AddChild(go).AddComponent<UIWidget>();
			panel.pendingField = panel.successField = panel.failedField = NGUITools.AddChild(go).AddComponent<UILabel>();
			go.SetActive(true);
		};

		GameObject boot = new GameObject("GameStartup");
		boot.AddComponent<GameStartup>();
		// Logged before any step, yet the logger's entries still hold it.
		Debug.Log("after the start");
		Engine.Step(5);

		GameObject panel = GameObject.Find("/EmptyPanel");
		Assert.NotNull(panel);
		Assert.True(panel.activeInHierarchy);
		Assert.Equal(Vector3.zero, panel.transform.localPosition);
		Assert.True(MasterGUIController.IsInstantiated());
		Assert.NotNull(DialogManagerController.Instance);
		Assert.NotNull(Object.FindObjectOfType(typeof(PurchaseStatusPanelController)));
		Assert.NotNull(IngameLogger.Instance);
		Assert.Contains(IngameLogger.Instance.GetEntries(0), e => e.logString == "after the start" && e.type == LogType.Log);
		Assert.True(Sounds.Toggled);
		Assert.False(MasterAudio.MixerMuted);
	}

	[Fact]
	public void AStartAppliesTheSoundChoiceThatTheLastRunSavedOff()
	{
		PlayerPrefs.SetInt(BBConfig.SOUND, 0);

		// No step is needed: adding the component already applies sound 0 as unticked sounds, a
		// muted mixer and volume 0.
		new GameObject("GameStartup").AddComponent<GameStartup>();

		Assert.False(Sounds.Toggled);
		Assert.True(MasterAudio.MixerMuted);
		Assert.Equal(0f, MasterAudio.MasterVolumeLevel);
	}
}
