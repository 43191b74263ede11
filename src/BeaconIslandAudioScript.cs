/*
 * Static helpers that find the theme music PlaylistController by its object name, start the theme
 * playlist from ThemeStart seconds, and fade it out. theme stays null until InitTheme or
 * startMusic finds a controller named Sounds.ThemeMusicPrefab, and the fade and setter methods use
 * it directly, so one of those two must run first.
 */
using UnityEngine;

public class BeaconIslandAudioScript {
	public static float ThemeStart;
	public static PlaylistController theme = null;
	public static float tempVolume;
	private static float tempFadeInTime;
	
	public static void InitTheme(){
		// If several controllers share the name, the last one in Instances is kept.
		foreach(PlaylistController controller2 in PlaylistController.Instances){
			if(controller2.name == Sounds.ThemeMusicPrefab){
				theme = controller2;
			}
		}
	}
	
	public static void startMusic(){
		foreach(PlaylistController controller2 in PlaylistController.Instances){
			if(controller2.name == Sounds.ThemeMusicPrefab){
				controller2.ChangePlaylist(Sounds.ThemeMusicPlaylist, true);
				
				// Saves the playlist's crossfade time and volume right after the switch, so
				// FadeOutThemeMusic can write them back.
				tempFadeInTime = controller2.CurrentPlaylist.crossFadeTime;
				tempVolume = controller2.playlistVolume;
				
				
				controller2.audio.time = ThemeStart;
				
				theme = controller2;
			}
		}
	}
	
	public static void FadeOutThemeMusic()
	{
		// Fades to zero over three seconds; the callback then stops the playlist and sets its
		// volume back to 1.
		theme.FadeToVolume(0f, 3f, delegate{
			Debug.Log("faded out music");
			theme.StopPlaylist();
			theme.playlistVolume =1f;
		});
		
		theme.CurrentPlaylist.crossFadeTime = tempFadeInTime;
		theme.playlistVolume = tempVolume;
		
	}
	public static void SetCrossFadeTime(float t)
	{
		theme.CurrentPlaylist.crossFadeTime = t;
	}
	public static void SetVolume(float t)
	{
		theme.playlistVolume = t;
	}
	
}
