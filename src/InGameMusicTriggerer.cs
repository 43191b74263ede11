/*
 * Plays a one-off ambience music cue the first time a collider enters this trigger. On entry every
 * existing interior and exterior detail and music group is faded out, and 0.6 seconds later the
 * interior or exterior music group starts with the variation picked in Start. The static
 * musicTriggered flag is raised on entry and lowered 10 seconds after that music starts.
 */
using UnityEngine;
using System.Collections.Generic;
using LORNEREX;

public class InGameMusicTriggerer : MonoBehaviour
{
    public bool interior = true;
    private string variationName;
    private bool played = false;
    /// <summary>
    /// Shared by every instance; besides RandomSFXPossible, any instance's Start also clears it.
    /// </summary>
    public static bool musicTriggered = false;
    public List<string> variationNames = new List<string>();
    PlaySoundResult sfx;

    void Start()
    {
        // The int overload of Random.Range excludes its upper bound, giving indexes 0 to Count-1;
        // an empty list makes this indexing throw.
        variationName = variationNames[Random.Range(0, variationNames.Count)];
        musicTriggered = false;
    }

    void StartMusicInterior()
    {
        MasterAudio.PlaySound(Sounds.AmbienceEgyptInterior.Music, 1.2f, null, 0f, variationName);
        Invoke("RandomSFXPossible", 10f);
    }

    void RandomSFXPossible()
    {
        musicTriggered = false;
    }

    void StartMusicExterior()
    {
        MasterAudio.PlaySound(Sounds.AmbienceEgyptExterior.Music, 1.2f, null, 0f, variationName);
        Invoke("RandomSFXPossible", 10f);
    }

    void FadeOutIfExists(string soundGroup, float fadeOut)
    {
        if (MasterAudio.SoundGroupExists(soundGroup))
        {
            MasterAudio.FadeOutAllOfSound(soundGroup, fadeOut);
        }
    }

    void OnTriggerEnter(Collider c)
    {
        float fadeOut = Sounds.FadeOutAfterTriggeredMusic;
        
        if (played)
        {
            return;
        }
        
        if (interior)
        {
            musicTriggered = true;
            FadeOutIfExists(Sounds.AmbienceEgyptInterior.Detail, fadeOut);
            FadeOutIfExists(Sounds.AmbienceEgyptInterior.Music, fadeOut);
            FadeOutIfExists(Sounds.AmbienceEgyptExterior.Detail, fadeOut);
            FadeOutIfExists(Sounds.AmbienceEgyptExterior.Music, fadeOut);
            Invoke("StartMusicInterior", 0.6f);
        }
        else
        {
            musicTriggered = true;
            FadeOutIfExists(Sounds.AmbienceEgyptExterior.Detail, fadeOut);
            FadeOutIfExists(Sounds.AmbienceEgyptExterior.Music, fadeOut);
            FadeOutIfExists(Sounds.AmbienceEgyptInterior.Detail, fadeOut);
            FadeOutIfExists(Sounds.AmbienceEgyptInterior.Music, fadeOut);
            Invoke("StartMusicExterior", 0.6f);
        }
        played = true;
    }
}
