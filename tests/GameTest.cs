using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the tests: a fresh engine for each test, and the lines logged since.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly List<string> logged = new List<string>();

	protected GameTest()
	{
		Engine.Reset();
		Application.RegisterLogCallback(delegate(string condition, string stackTrace, LogType type) {
			logged.Add(condition);
		});
	}

	public virtual void Dispose()
	{
		Engine.Reset();
	}
}
