/*
 * On enable, shows a speech popup. With waitForCompletion, the component stays enabled until the
 * popup's finish callback disables it; otherwise it disables itself at once.
 */
using UnityEngine;

public class BBTriggerSpeechPopup : MonoBehaviour {

	public SpeechPopupParameters popupParameters;
	public bool waitForCompletion;
	
	void OnEnable()
	{
        if (waitForCompletion)
        {
            SpeechPopupController.Instance.ShowPopup(popupParameters, OnPopupFinished);
        }
        else
        {
            SpeechPopupController.Instance.ShowPopup(popupParameters, null);
            enabled = false;
        }
    }
    
    void OnPopupFinished()
    {
        enabled = false;
    }
	
}
