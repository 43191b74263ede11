/*
 * MonoBehaviour holding only static theme-music state: it finds the PlaylistController named
 * Sounds.ThemeMusicPrefab, starts the theme playlist at ThemeStart seconds, and fades it out.
 * theme stays null until InitTheme or startMusic finds a match, and the fade and setters use it
 * directly.
 */
using UnityEngine;

public class ThemeSoundPlayerScript : MonoBehaviour {
	
	public static float ThemeStart;
	public static PlaylistController theme = null;
	public static float tempVolume;
	private static float tempFadeInTime;
	
	public static void InitTheme(){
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
				
				// Captures crossfade time and volume right after the switch, so FadeOutThemeMusic
				// can write them back.
				tempFadeInTime = controller2.CurrentPlaylist.crossFadeTime;
				tempVolume = controller2.playlistVolume;
				
				
				controller2.audio.time = ThemeStart;
				
				theme = controller2;
			}
		}
	}
	
	public static void FadeOutThemeMusic()
	{
		// Defaults the fade to half a second.
		FadeOutThemeMusic(0.5f);
	}
	
	public static void FadeOutThemeMusic(float t)
	{
		// When the volume reaches 0, the callback stops the playlist and sets its volume to 1.
		theme.FadeToVolume(0f, t, delegate{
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
