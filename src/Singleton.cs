using UnityEngine;

/// <summary>
/// One T per run for plain classes, created on first access.
/// </summary>
public class Singleton<T> where T : new()
{
	static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new T();
			}
			return _instance;
		}
	}
}
