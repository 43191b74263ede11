/*
 * Checks TimerClass events: each one fires once on real time even while timeScale is 0. Events can
 * be deleted by name before they fire, and a callback that throws does not stop the others.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CoreTimerTests : GameTest
{
	[Fact]
	public void ATimedEventRunsOnceWithItsDataWhenItsRealTimeHasPassedEvenWhilePaused()
	{
		List<object> got = new List<object>();
		Time.timeScale = 0f;
		// The 0.5 s event is still pending after 29 steps and has fired after 31, with its data 3
		// passed to the callback. It does not fire again later.
		TimerClass.Instance.AddEvent(0.5f, "countdown", delegate(object data) { got.Add(data); }, 3);

		Engine.Step(29);
		Assert.Empty(got);
		Engine.Step(2);
		Assert.Equal(new List<object> { 3 }, got);
		Engine.Step(60);
		Assert.Single(got);
	}

	[Fact]
	public void DeletedEventsNeverRunAndAThrowingCallbackDoesNotStopTheOthers()
	{
		List<string> got = new List<string>();
		TimerClass.Instance.AddEvent(0.1f, "popupevents", delegate { got.Add("typing"); });
		TimerClass.Instance.AddEvent(0.2f, "popupevents", delegate { got.Add("close"); });
		TimerClass.Instance.AddEvent(0.1f, "broken", delegate { throw new System.InvalidOperationException("bad timer"); });
		// DeleteEventsByName("popupevents") does not remove an event whose name is null, so this
		// one still runs.
		TimerClass.Instance.AddEvent(0.1f, null, delegate { got.Add("other"); });

		TimerClass.Instance.DeleteEventsByName("popupevents");
		Engine.Step(30);
		Assert.Equal(new List<string> { "other" }, got);
		Assert.Contains(logged, l => l.Contains("bad timer"));
	}
}
