using UnityEngine;
using Xunit;

public class StartupTests : GameTest
{
	[Fact]
	public void GameStartupShowsTheEmptyPanelAndInstallsTheIngameLogger()
	{
		Engine.Scenes["EmptyPanel (IngameGUI)"] = delegate() {
			new GameObject("EmptyPanel");
		};

		GameObject boot = new GameObject("GameStartup");
		boot.AddComponent<GameStartup>();
		Debug.Log("after the start");
		Engine.Step(5);

		GameObject panel = GameObject.Find("/EmptyPanel");
		Assert.NotNull(panel);
		Assert.True(panel.activeInHierarchy);
		Assert.Equal(Vector3.zero, panel.transform.localPosition);
		Assert.True(MasterGUIController.IsInstantiated());
		Assert.NotNull(IngameLogger.Instance);
		Assert.Contains(IngameLogger.Instance.GetEntries(0), e => e.logString == "after the start" && e.type == LogType.Log);
	}
}
