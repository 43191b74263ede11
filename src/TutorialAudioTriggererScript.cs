/*
 * On the first entry of an object on layer 11, plays audioName and, if themePlayed is positive,
 * starts the theme at themeStarts seconds with the set crossfade time and volume, then fades it
 * out themePlayed seconds later. The fade goes through stopMusic, which Update consumes, and a
 * stopper object with a TutorialAudioTriggererStopperScript gets a reference to this component.
 */
using UnityEngine;

public class TutorialAudioTriggererScript : MonoBehaviour {
	
	public string audioName;
	public float audioVolume;
	public float pitch = 1f;
	public float themeStarts;
	public float themePlayed;
	public float themeMaxVolume = 0.3f;
	public float themeCrossFadeTime = 0.50f;
	public GameObject stopper = null;
	[HideInInspector]
	public bool stopMusic = false;
	private bool triggered = false;
	
	void Start(){
		if(stopper != null && stopper.GetComponent<TutorialAudioTriggererStopperScript>() != null)
		{
			// Gives the stopper a reference back to this triggerer.
			stopper.GetComponent<TutorialAudioTriggererStopperScript>().triggerer = this;
		}
	}
		
	void OnTriggerEnter(Collider c){
		if(!this.triggered && c.gameObject.layer == 11){
			this.triggered = true;
			if(audioName!=null)
			{
			MasterAudio.PlaySound(audioName, audioVolume, pitch, 0, null);
			}
			if(this.themePlayed > 0)
				StartMusic();
		}
	}
	
	public void StartMusic()
	{
			// InitTheme runs first because SetCrossFadeTime and SetVolume write through the
			// controller it finds.
			ThemeSoundPlayerScript.InitTheme();
			ThemeSoundPlayerScript.SetCrossFadeTime(themeCrossFadeTime);
			ThemeSoundPlayerScript.SetVolume(themeMaxVolume);
			ThemeSoundPlayerScript.ThemeStart = themeStarts;
			ThemeSoundPlayerScript.startMusic();
			StartCoroutine("Stopping");
	}
	
	void Update(){
		if(this.stopMusic)
		{
			// Cleared before the fade, so each request fades only once.
			this.stopMusic = false;
			ThemeSoundPlayerScript.FadeOutThemeMusic();
		}
	}
    private System.Collections.IEnumerator Stopping()
    {
        yield return new WaitForSeconds(themePlayed);
		this.stopMusic = true;
    }
}
