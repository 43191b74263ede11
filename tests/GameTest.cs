using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Base of the tests: a fresh engine for each test, the game's static events and plain singletons
/// cleared (as a new run of the player would have them), and the lines logged since.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly List<string> logged = new List<string>();

	protected GameTest()
	{
		Engine.Reset();
		ResetGameStatics();
		Application.RegisterLogCallback(delegate(string condition, string stackTrace, LogType type) {
			logged.Add(condition);
		});
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		ResetGameStatics();
	}

	static void ResetGameStatics()
	{
		foreach (Type type in typeof(GameStartup).Assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition) continue;
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (field.IsLiteral || field.IsInitOnly) continue;
				if (typeof(Delegate).IsAssignableFrom(field.FieldType) || field.FieldType == type)
				{
					field.SetValue(null, null);
				}
			}
		}
	}
}
