using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sets the head's name label once, on Awake, from the portrait chosen in the inspector.
/// </summary>
public class SpeechPopupNameChanger : MonoBehaviour {
    public SpeechPopupParameters.Portrait portrait;
    public UILabel headLabel;

    private void Awake() {
        Dictionary<SpeechPopupParameters.Portrait, string> nameDict = new Dictionary<SpeechPopupParameters.Portrait, string>();

        nameDict.Add(SpeechPopupParameters.Portrait.portrait_bobo, "Optimistic Bobo");
        nameDict.Add(SpeechPopupParameters.Portrait.portrait_general, "Gen. Red Eye");
        nameDict.Add(SpeechPopupParameters.Portrait.portrait_maxine, "Maxine");
        nameDict.Add(SpeechPopupParameters.Portrait.portrait_professor, "Professor Q");

        string name = string.Empty;
        if (nameDict.ContainsKey(portrait)) {
            name = nameDict[portrait];
        }
        else {
            LORNEREX.Debug.LogWarning("There is no default name for " + portrait, LORNEREX.Debug.cat.Popup, this.gameObject);
            name = string.Empty;
        }
        headLabel.text = name;
    }
}
