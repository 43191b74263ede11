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
		ResetGameStatics();
		Engine.Reset();
		Application.RegisterLogCallback(delegate(string condition, string stackTrace, LogType type) {
			logged.Add(condition);
		});
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		ResetGameStatics();
	}

	// A new object under parent (at the root when parent is null), as a scene holds it.
	protected static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	// A clip of that name and length, added to animation.
	protected static AnimationClip Clip(Animation animation, string name, float length)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		animation.AddClip(clip, name);
		return clip;
	}

	// The store lists every coin pack with a price, as a store set up for the game does.
	protected static void StoreListsEveryCoinPack()
	{
		foreach (string sku in BBProduct.CoinProducts)
		{
			OnePF.OpenIAB.TestSetSkuDetails(new OnePF.SkuDetails { Sku = sku.ToLower(), Title = sku, PriceValue = "0.99", CurrencyCode = "EUR" });
		}
	}

	static Dictionary<FieldInfo, object> firstValues;

	// Puts every static field of the game's classes back to the value it had when the first test
	// began, as a new run of the player would have it (static events and singletons included).
	static void ResetGameStatics()
	{
		if (firstValues == null)
		{
			firstValues = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(GameStartup).Assembly.GetTypes())
			{
				if (type.IsGenericTypeDefinition) continue;
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsLiteral || field.IsInitOnly) continue;
					firstValues[field] = typeof(Delegate).IsAssignableFrom(field.FieldType) || field.FieldType == type ? null : field.GetValue(null);
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> first in firstValues)
		{
			first.Key.SetValue(null, first.Value);
		}
	}
}
