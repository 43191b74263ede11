using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes portraits of birds in their gear for score lists and dialogs, one per camera angle and
/// gear combination, kept in a cache. There is no renderer here, so a portrait is a blank texture
/// of the angle's size. It is handed over on the next frame, as a render would be.
/// </summary>
public class ReplayBirdPhotoBoothController : MonoBehaviour
{
	public enum CameraAngle
	{
		Side,
		Stylish
	}

	public static int totalRenderCount;

	public static float totalRenderTime;

	private static ReplayBirdPhotoBoothController _booth;

	private static Dictionary<string, Texture2D> _textureCache = new Dictionary<string, Texture2D>();

	/// <summary>
	/// Sets up the booth once; it lives across scene loads.
	/// </summary>
	public static void LoadPhotoBooth()
	{
		if (_booth == null)
		{
			GameObject go = new GameObject("ReplayBirdPhotoBooth");
			DontDestroyOnLoad(go);
			_booth = go.AddComponent<ReplayBirdPhotoBoothController>();
		}
	}

	public static void MakeTexture2D(CameraAngle aAngle, BirdAppearanceData aAppearance, Action<Texture> aCallback)
	{
		LoadPhotoBooth();
		_booth.StartCoroutine(_booth.Deliver(GetTexture(aAngle, aAppearance), aCallback));
	}

	/// <summary>
	/// Puts the portrait on the widget, unless the widget is gone by then.
	/// </summary>
	public static void MakeTexture2D(CameraAngle aAngle, BirdAppearanceData aAppearance, UITexture aTarget)
	{
		MakeTexture2D(aAngle, aAppearance, delegate(Texture aTexture) {
			if (aTarget != null)
			{
				aTarget.mainTexture = aTexture;
			}
		});
	}

	/// <summary>
	/// Destroys every cached portrait; they are made again when asked.
	/// </summary>
	public static void ClearTextureCache()
	{
		foreach (Texture2D texture in _textureCache.Values)
		{
			Destroy(texture);
		}
		_textureCache.Clear();
	}

	private static Texture2D GetTexture(CameraAngle aAngle, BirdAppearanceData aAppearance)
	{
		string key = aAngle + ":" + aAppearance.ComboID;
		Texture2D texture;
		if (!_textureCache.TryGetValue(key, out texture) || texture == null)
		{
			float start = Time.realtimeSinceStartup;
			int size = aAngle == CameraAngle.Side ? 256 : 128;
			texture = new Texture2D(size, size);
			texture.name = "BirdPhoto " + key;
			_textureCache[key] = texture;
			totalRenderCount++;
			totalRenderTime += Time.realtimeSinceStartup - start;
		}
		return texture;
	}

	private IEnumerator Deliver(Texture aTexture, Action<Texture> aCallback)
	{
		yield return null;
		if (aCallback != null)
		{
			aCallback(aTexture);
		}
	}
}
