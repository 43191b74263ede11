/*
 * Entering this state switches the global state machine to death, sends analytics with the die
 * reason and the litku used, and saves the death; param must be a DeadParams.
 */
using UnityEngine;

public class BirdStateDead : BirdStateBase {
	public override void EnterState(Object param) {
		DeadParams deadParams = (DeadParams)param;
		BBStateMachine.ChangeState("death");
		AnalyticsObject analyticsData = new AnalyticsObject("Bird died", "reason", deadParams.dieReason.ToString());
		analyticsData.AddProperty("litku_used", ProductManager.Instance.LitkuConsumedDuringLevel);
		Analytics.SendEventAll(analyticsData);
		PlayerData.Instance.PlayerAnalyticsData.SendLitkuUsedInLevelAnalytics();

		PlayerData.Instance.SaveDeathEvent(deadParams.dieReason.ToString());
		Analytics.SendGADesignEvent(string.Format("Level:Death:{0}", deadParams.dieReason.ToString()), 0f, PlayerBirdScript.Instance.transform.position, false);
	}

	public override void LeaveState() {
		// Leaving is not expected, so this only logs a warning.
		LORNEREX.Debug.LogWarning("Bird is leaving Dead state?");
	}
}
