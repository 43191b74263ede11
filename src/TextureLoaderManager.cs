using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Handles the loading and destroying of textures that are intended to be used by NGUI
/// </summary>
public class TextureLoaderManager : ProtectedSingleton<TextureLoaderManager> {
	/// <summary>
	/// Cache keyed by the Resources path. It is shared by LoadTexture and LoadTextureAsBytes, so
	/// the same name returns whichever texture was loaded first.
	/// </summary>
	private Dictionary<string, Texture2D> textureDict = null;
	
	private TextureLoaderManager() {}
	
	/// <summary>
	/// This method will return a texture. If this texture has already been loaded then
	/// the same reference will be returned. Do not delete this texture once you're done with it.
	/// </summary>
	/// <returns>
	/// The loaded texture.
	/// </returns>
	/// <param name='filename'>
	/// The relative path to the given texture. This is the same path used by Resources.Load.
	/// </param>
	public Texture2D LoadTexture(string filename)
	{		
		if(textureDict == null)
		{
			textureDict = new Dictionary<string, Texture2D>();
		}
		
		if(textureDict.ContainsKey(filename))
		{
			return textureDict[filename];	
		}
		else
		{
			Texture2D returnTexture = (Texture2D) Resources.Load(filename, typeof(Texture2D));
			if(returnTexture == null)
			{
				throw new System.Exception("Couldn't load file "+filename);
			}
			returnTexture.name = filename;
			textureDict.Add(filename, returnTexture);
			return returnTexture;
		}
	}
	
	/// <summary>
	/// Alternative version to LoadTexture that loads textures as bytes instead.
	/// </summary>
	/// <returns>
	/// The loaded texture.
	/// </returns>
	/// <param name='filename'>
	/// The relative path to the given texture. This is the same path used by Resources.Load.
	/// </param>
	public Texture2D LoadTextureAsBytes(string filename)
	{
		if(textureDict == null)
		{
			textureDict = new Dictionary<string, Texture2D>();
		}
		
		if(textureDict.ContainsKey(filename))
		{
			Debug.LogError("Returning texture from the memory for '"+filename+"'");
			return textureDict[filename];	
		}
		else
		{
			TextAsset fasterLoadTextureObject = Resources.Load(filename) as TextAsset;
			if(fasterLoadTextureObject == null)
			{
				throw new System.Exception("Couldn't load file "+filename);
			}
			// Starts as a 1x1 placeholder, and LoadImage resizes it to the decoded image.
			Texture2D returnTexture = new Texture2D(1,1);
			
			// Attempt for Unity versions after 3.5.6p8
			returnTexture.hideFlags = HideFlags.DontSave;
			returnTexture.filterMode = FilterMode.Trilinear;
			returnTexture.anisoLevel = 9;
			returnTexture.mipMapBias = -0.5f;
			
			returnTexture.name = filename;
			returnTexture.LoadImage(fasterLoadTextureObject.bytes);
			// The raw bytes asset is released once decoded, and only the Texture2D is kept in the
			// cache.
			Resources.UnloadAsset(fasterLoadTextureObject);
			
			// These filters should actually by in EDITOR/ASSET properties, since
			// using them at runtime eats so much memory. Also re-assigning them here seems to take only
			// effect on later versions of Unity (> 3.5.6p8).
			returnTexture.filterMode = FilterMode.Trilinear;
			returnTexture.anisoLevel = 9;
			returnTexture.mipMapBias = -0.5f;
			
			textureDict.Add(filename, returnTexture);
			return returnTexture;
		}
	}
	
	/// <summary>
	/// Destroys the given texture.
	/// </summary>
	/// <param name='tex'>
	/// The texture given previously created by LoadTexture
	/// </param>
	public void DestroyTexture(Texture2D tex)
	{
		string filename = null;
		// Throws a NullReferenceException if nothing has been loaded yet, because the dictionary
		// is created lazily.
		foreach(KeyValuePair<string,Texture2D> pair in textureDict)
		{
			if(pair.Value == tex)
			{
				filename = pair.Key;
				break;
			}
		}
		if(filename == null)
		{
			LORNEREX.Debug.LogWarning("We couldn't find texture to destroy: "+tex, LORNEREX.Debug.cat.Misc, gameObject);
			return;
		}
		
		(textureDict[filename])=null;
		textureDict.Remove(filename);
	}
	/// <summary>
	/// This method will destroy all known instances of textures loaded by this manager.
	/// This can be useful when switching between scenes.
	/// </summary>
	public void DestroyAllTextures()
	{
		Debug.LogError("DestroyAllTextures");
		// Nothing to do if no texture was ever loaded, because textureDict is still null then.
		if(textureDict == null)
		{
			return;
		}
		foreach(KeyValuePair<string,Texture2D> pair in textureDict)
		{
			Destroy(pair.Value);
		}
		textureDict.Clear();
	}
}
