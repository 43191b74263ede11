/*
 * Maps GameSounds.levelset to level-specific sounds: the gem sound name, and whether GameSounds
 * plays its inside or outside audio after a level is cleared.
 */
using UnityEngine;

public class LevelsetConfigureScript : MonoBehaviour {

	private static PlaySoundResult sfx;
	
	void Start () {
	
	
	
	}
	
	public static string GetGemGroup(){
		string ret;
		// Levelset 2 gives the Ireland gem; 1 and any other value give the default Gem.
		switch (GameSounds.levelset){
			//EGYPT
			case 1: 
				ret = Sounds.EnvironmentSounds.Gem;
			break;
			
			//IRELAND
			case 2: 
				ret = Sounds.EnvironmentSounds.Gem_ireland;
			break;
			
			//DEFAULT
			default:
				ret = Sounds.EnvironmentSounds.Gem;
			break;
		}
		return ret;
	}
	
	public static void PlayLevelClearedDetails()
	{
		if(sfx == null || (sfx.SoundPlayed)) {
			switch (GameSounds.levelset){
				//EGYPT
			case 1:
				// inAudio 1 plays inside audio and 2 outside audio; other values play nothing.
				switch (GameSounds.inAudio) {
		    		case 1:
		        		GameSounds.Instance.PlayInsideAudio();
						break;
		    		case 2:
		        		GameSounds.Instance.PlayOutSideAudio();
		        	break;
					}
				break;
				//IRELAND
			case 2: 
				// Levelset 2 also treats inAudio 4 as outside; levelsets other than 1 and 2 play
				// nothing at all.
				switch (GameSounds.inAudio) {
		    		case 1:
		        		GameSounds.Instance.PlayInsideAudio();
						break;
		    		case 2:
		        		GameSounds.Instance.PlayOutSideAudio();
		        		break;
		        	case 4:
		        		GameSounds.Instance.PlayOutSideAudio();
		        	break;
				}
				break;
			}
		}
	}
	
	
}
