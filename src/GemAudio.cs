/*
 * Plays gem pickup sounds from a MasterAudio group, stepping through the group's variations upward
 * and then back down on successive pickups. The index and direction are static and shared by all
 * gems, and every Start resets them. startedFollowing plays the magnet sound only when the bird's
 * item magnet booster is on.
 */
using UnityEngine;
using System.Collections.Generic;
using static Sounds;

public class GemAudio : MonoBehaviour
{

    /// <summary>
    /// Index of the next variation to play, shared across all instances.
    /// </summary>
    private static int pickUpSoundToPlay = 0;
    private static bool increasing = true;
    private string gemSoundGroup;
    [HideInInspector]
    public bool groupGem;
    // Use this for initialization
    void Start()
    {
        pickUpSoundToPlay = 0;
        increasing = true;
        gemSoundGroup = LevelsetConfigureScript.GetGemGroup();
        groupGem = false;
    }

    public void startedFollowing()
    {
        if (PlayerBirdScript.Instance.birdBoosterParameters.useItemMagnet)
        {
            MasterAudio.PlaySound(Sounds.BirdDefaultSounds.BoosterGemMagnet);
        }
    }
    public void pickedUp(GameScore gameScore)
    {
        playAndGoNext();
		GameSounds.Instance.GemParAudio = false;
    }

    private void playAndGoNext()
    {
        int soundsCount = 0;
        string soundToPlay = string.Empty;
        float overrideRandPitch = 1f;
        // Grouped gems use the fixed gem group, which overwrites the level's group for this
        // instance.
        if (groupGem)
        {
            gemSoundGroup = Sounds.EnvironmentSounds.GemGroup;
        }
        if (MasterAudio.GetGroupInfo(gemSoundGroup) != null)
        {
            List<MasterAudio.AudioInfo> soundsInGroup = MasterAudio.GetGroupInfo(gemSoundGroup)._sources;
            soundsCount = soundsInGroup.Count;
            // Picks the variation name at index pickUpSoundToPlay. The loop is an indexed lookup
            // bounded by the group size.
            for (int i = 0; i < soundsCount; i++)
            {
                if (i == pickUpSoundToPlay)
                {
                    soundToPlay = soundsInGroup[i].variation.name;
                    break;
                }
            }
        }
        MasterAudio.PlaySound3DAtTransformAndForget(gemSoundGroup, transform, 1f, overrideRandPitch, 0f, soundToPlay);

        // With 4 variations the played indices run 0,1,2,3,2,1,0,1,2,3. Reaching the last index
        // flips the direction to decreasing and jumps to count-2. Reaching 0 while decreasing
        // flips the direction to increasing and jumps to 1.
        if (pickUpSoundToPlay < (soundsCount - 1) && pickUpSoundToPlay > -1)
        {
            if (pickUpSoundToPlay != 0 || increasing)
            {
                if (increasing)
                {
                    pickUpSoundToPlay++;
                }
                else
                {
                    pickUpSoundToPlay--;
                }
            }
            else
            {
                increasing = !increasing;
                if(increasing){
                    pickUpSoundToPlay = 1;
                  }else{
                    pickUpSoundToPlay = soundsCount - 2;
                }
            }
        }
        else
        {
            increasing = !increasing;
            if(increasing){
                pickUpSoundToPlay = 1;
                }else{
                pickUpSoundToPlay = soundsCount - 2;
                }
        }
    }
}
