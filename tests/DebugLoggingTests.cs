/*
 * Checks the line format and the filtering of QUAVIRA.debug and of the LORNEREX.Debug calls that
 * log through it. The constructor and Dispose set the debugger to inactive, level 9 and no
 * important object, so every test starts from the same settings. The tests then compare the lines
 * captured in logged.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DebugLoggingTests : GameTest
{
	public DebugLoggingTests()
	{
		QUAVIRA.debug.debuggerActive = false;
		QUAVIRA.debug.debugLevel = 9;
		QUAVIRA.debug.importantGO = "";
	}

	public override void Dispose()
	{
		QUAVIRA.debug.debuggerActive = false;
		QUAVIRA.debug.debugLevel = 9;
		QUAVIRA.debug.importantGO = "";
		base.Dispose();
	}

	[Fact]
	public void InactiveDebuggerWritesOnePlainTimestampedLine()
	{
		// While inactive, the debugger writes only a time, the category number in brackets and the
		// text. Newlines are kept and the context object is not used.
		QUAVIRA.debug.log((int)QUAVIRA.debug.cat.CAMERA, "first\nsecond", 9, new GameObject("Bird"));

		Assert.Equal(new[] { "000.000 [3]> first\nsecond" }, logged.ToArray());
	}

	[Fact]
	public void ActiveDebuggerDropsLinesAboveTheLevelOrWithTheirCategoryOff()
	{
		QUAVIRA.debug.debuggerActive = true;
		QUAVIRA.debug.debugLevel = 5;
		// Every flag except CAMERA's is set, and level 5 keeps only lines at level 5 or lower.
		// Info (5), warning (2), error (1) and fatal (0) pass, and debug and trace are dropped.
		QUAVIRA.debug.debugFlags = ~(1L << (int)QUAVIRA.debug.cat.CAMERA);

		LORNEREX.Debug.LogDebug("too detailed", LORNEREX.Debug.cat.GAME);
		LORNEREX.Debug.LogTrace("too detailed", LORNEREX.Debug.cat.GAME);
		LORNEREX.Debug.LogInfo("camera is off", LORNEREX.Debug.cat.CAMERA);
		LORNEREX.Debug.LogInfo("game info", LORNEREX.Debug.cat.GAME);
		LORNEREX.Debug.LogWarning("game warning", LORNEREX.Debug.cat.GAME);
		LORNEREX.Debug.LogError("game error", LORNEREX.Debug.cat.GAME);
		LORNEREX.Debug.LogFatal("game fatal", LORNEREX.Debug.cat.GAME);

		Assert.Equal(4, logged.Count);
		Assert.Contains("-{5} </color>game info", logged[0]);
		Assert.Contains("-{2} </color>game warning", logged[1]);
		Assert.Contains("-{1} </color>game error", logged[2]);
		Assert.Contains("-{0} </color>game fatal", logged[3]);
		Assert.DoesNotContain(logged, l => l.Contains("camera is off") || l.Contains("too detailed"));
	}

	[Fact]
	public void ActiveDebuggerWritesTheColouredCategoryLineWithTheContextRoot()
	{
		QUAVIRA.debug.debuggerActive = true;
		GameObject level = new GameObject("Level");
		GameObject bird = new GameObject("Bird");
		bird.transform.parent = level.transform;

		// While active, the debugger puts the category in a colour tag, removes the newlines from
		// the message and appends the name of the context's root.
		LORNEREX.Debug.LogInfo("head\ntail", LORNEREX.Debug.cat.CAMERA, bird);
		// When the context's root is named the same as importantGO, the colour in the tag changes.
		QUAVIRA.debug.importantGO = "Level";
		LORNEREX.Debug.LogInfo("marked", LORNEREX.Debug.cat.CAMERA, bird);

		Assert.Equal("000.000\t <color=#52CC29>[CAMERA] \t-{5} </color>headtail<i>\t\t\t[ Level]</i>\n", logged[0]);
		Assert.StartsWith("000.000\t <color=#FF0000>[CAMERA] ", logged[1]);
	}

	[Fact]
	public void EveryCategoryIsOnByDefaultAndHasAFlagOfItsOwn()
	{
		QUAVIRA.debug.debuggerActive = true;
		// Backend and ENV print before any flag is set in this test, so every category is on by
		// default.
		LORNEREX.Debug.LogInfo("backend", LORNEREX.Debug.cat.Backend);
		LORNEREX.Debug.LogInfo("env", LORNEREX.Debug.cat.ENV);
		QUAVIRA.debug.debugFlags = ~(1L << (int)QUAVIRA.debug.cat.ENV);
		LORNEREX.Debug.LogInfo("env off", LORNEREX.Debug.cat.ENV);
		// ENV minus 32 is the STATE category, so ENV's number is 32 or more and its flag sits
		// above the low 32 bits of the long.
		LORNEREX.Debug.LogInfo("state", LORNEREX.Debug.cat.ENV - 32);

		Assert.Equal(3, logged.Count);
		Assert.Contains("[Backend] ", logged[0]);
		Assert.Contains("[ENV] ", logged[1]);
		Assert.Contains("[STATE] ", logged[2]);
	}

	[Fact]
	public void EveryCategoryTheScriptsLogWithHasAColourAndTheSameNumberInBothEnums()
	{
		string[] lornerex = System.Enum.GetNames(typeof(LORNEREX.Debug.cat));
		string[] quavira = System.Enum.GetNames(typeof(QUAVIRA.debug.cat));

		// GetNames returns the names in order of value, so equal arrays mean the two enums give
		// each name the same number. colors needs one entry per category.
		Assert.Equal(lornerex, quavira);
		Assert.Equal(quavira.Length, QUAVIRA.debug.colors.Length);
		QUAVIRA.debug.debuggerActive = true;
		LORNEREX.Debug.LogInfo("env", LORNEREX.Debug.cat.ENV);
		Assert.Contains("[ENV] ", logged.Single());
	}
}
