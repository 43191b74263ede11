/*
 * After 1 second and then every 10 seconds, asks LevelsetConfigureScript to play the level-cleared
 * ambience.
 */
using UnityEngine;

 public class LevelClearedAudioScript : MonoBehaviour {


	void Start () {
		InvokeRepeating("PlayAmbienceMusic",1, 10);
	}
	void PlayAmbienceMusic()
	{
		LevelsetConfigureScript.PlayLevelClearedDetails();
	}
}
