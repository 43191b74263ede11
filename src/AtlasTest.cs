/*
 * On pressing the 1 key, requests a side-view render of each record score's bird gear for level
 * index 1 and collects the results in a shared list through a callback. After a fixed number of
 * frames it packs the collected textures into one atlas and puts it on the target object's
 * material.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AtlasTest : MonoBehaviour {
	private List<Texture2D> birdTextures;
	
	public GameObject targetGameObject;
	
	void Start() {
		ReplayBirdPhotoBoothController.LoadPhotoBooth();
		
		// The list must exist before any render callback arrives.
		birdTextures = new List<Texture2D>();
		
		LORNEREX.Debug.LogDebug("AtlasTest.Start");
		
		PlayerData.EnsureInstanceIsReady();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown("1")) {
			StartCoroutine(CreateAtlasCoroutine());
		}
	}
	
	IEnumerator CreateAtlasCoroutine() {
		LORNEREX.Debug.LogDebug("CreateAtlasCoroutine");
		
		List<RecordScore> levelRecordScores = PlayerData.Instance.GetRecordScores(LevelData.Instance.GetLevelByIndex(1).ID);
			
		foreach (RecordScore recordScore in levelRecordScores) {
			LORNEREX.Debug.Log("RS: " + recordScore);
			
			BirdAppearanceData birdAppearanceData = new BirdAppearanceData();
		
			try {
				birdAppearanceData.hat = recordScore.UserInfoFromCache.CurrentHat;
				birdAppearanceData.wheels = recordScore.UserInfoFromCache.CurrentFender;
			} catch (System.Exception e) {
				LORNEREX.Debug.LogWarning("Could not initialize gear. Using defaults.", LORNEREX.Debug.cat.Gear);
				LORNEREX.Debug.LogError("Exception: " + e.Message + "\n" + e.StackTrace);
				continue;
			}
			
			ReplayBirdPhotoBoothController.MakeTexture2D(
				ReplayBirdPhotoBoothController.CameraAngle.Side,
				birdAppearanceData,
				TextureRenderedCallback
				);
		}
		
		// Waits one frame per score plus three more, so for 5 scores that is 8 frames; textures
		// delivered after that are left out of the atlas.
		for (int i=0;i<levelRecordScores.Count;i++) {
			yield return null;
		}
		
		yield return null;
		yield return null;
		yield return null;
		
		Texture2D textureAtlas = new Texture2D(1024,1024);
		// Uses 2 pixels of padding and a 1024 maximum size; the returned rects are in UV space and
		// follow the input order.
		Rect[] positions = textureAtlas.PackTextures(birdTextures.ToArray(), 2, 1024);
		
		foreach (Rect r in positions) {
			LORNEREX.Debug.Log("R: " + r);
		}
		
		targetGameObject.renderer.material.mainTexture = textureAtlas;
	}
	
	void TextureRenderedCallback(Texture tex) {
		LORNEREX.Debug.Log("Adding texture " + tex.GetInstanceID());
		// A texture that is not a Texture2D makes this cast throw.
		birdTextures.Add((Texture2D)tex);
	}
}
