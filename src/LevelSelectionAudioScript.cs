/*
 * On start, begins the theme from its beginning at volume 0.3 and schedules the ambience detail
 * sound 5.8 seconds later; on destroy, fades the theme out over one second.
 */
using UnityEngine;
using System.Collections;

public class LevelSelectionAudioScript : MonoBehaviour
{
		
	private PlaySoundResult sfx;
		
	void Start () {
		Invoke("PlayAmbienceDetail",5.8f);
		StartMusic();
	}
	
	/// <summary>
	/// startagain and stop start each other after 5 seconds each, alternating Sounds.Toggle(true)
	/// and Sounds.Toggle(false).
	/// </summary>
	IEnumerator startagain(){
		yield return new WaitForSeconds(5f);
		Debug.Log("Toggle On");
		Sounds.Toggle(true);
		StartCoroutine("stop");
	}
	
	IEnumerator stop(){
		yield return new WaitForSeconds(5f);
		Debug.Log("Toggle Off");
		Sounds.Toggle(false);
		StartCoroutine("startagain");
	}
	
    private void PlayAmbienceDetail() {
		
		
	    // A new sound starts only if none was started yet or the last result reports SoundPlayed.
	    if (sfx == null || (sfx.SoundPlayed)) {
	        		sfx = MasterAudio.PlaySound(Sounds.LevelSelectionAmbienceEgypt.Details);
		}	
	
	}
	
	private void PlayAmbienceMusic(){
		if(sfx == null || (sfx.SoundPlayed)) {
	        		sfx = MasterAudio.PlaySound(Sounds.LevelSelectionAmbienceEgypt.music);
		}	
	
		
	}
	
	public void StartMusic()
	{
			// InitTheme runs before SetVolume because SetVolume writes through the controller it
			// finds.
			ThemeSoundPlayerScript.InitTheme();
			ThemeSoundPlayerScript.ThemeStart = 0;
			ThemeSoundPlayerScript.SetVolume(0.3f);
			ThemeSoundPlayerScript.startMusic();
	}
	
    void OnDestroy(){
    	ThemeSoundPlayerScript.FadeOutThemeMusic(1f);
    }
}
