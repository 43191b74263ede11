using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-popup settings placed in the scene; its trigger shows and, for OnTriggerExit style, hides
/// the popup.
/// </summary>
public class SpeechPopupParameters : MonoBehaviour {

    public String popupText;

    public DisappearStyle disappearStyle;

    public float disappearDelay;

    public bool isMirrored;

    public Portrait portrait;

    public SideSprite sideSprite;

    public VerticalPosition verticalPosition;

    public bool ignoreTrigger; // Don't trigger even if we have a collider and the correct layer
    public bool pauseGame;
    public bool enableRetrigger;

    /// <summary>
    /// Not serialized, so each scene load starts with it cleared.
    /// </summary>
    private bool alreadyShown;

    /// <summary>
    /// Defaults to replacing whatever popup is currently shown.
    /// </summary>
    public bool forceOverride = true;

    [HideInInspector]
    public List<EventDelegate> onYesButtonClicked = new List<EventDelegate>();

    [HideInInspector]
    public List<EventDelegate> onPopupAppear = new List<EventDelegate>();

    // Accessors

    public bool hasSideSprite {
        get {
            return (sideSprite != SideSprite.none);
        }
    }

    public bool hasYesNo {
        get {
            return (disappearStyle == DisappearStyle.AfterYesNo);
        }
    }

    public bool hasContinue {
        get {
            return (disappearStyle == DisappearStyle.AfterContinue);
        }
    }

    // Trigger hides

    private void OnTriggerEnter(Collider c) {
        // Only the player's "bodyTrigger" object on layer 11 counts; other colliders are ignored.
        bool isPlayerCollider = c.gameObject.layer == 11 && c.gameObject.name == "bodyTrigger";
        if (!isPlayerCollider) return;
        
        if (ignoreTrigger) return;
        if (alreadyShown && !enableRetrigger) return;

        // Marked shown even if the controller then refuses the popup because another one is
        // visible.
        alreadyShown = true;

        SpeechPopupController.Instance.ShowPopup(this, null);
    }

    private void OnTriggerExit(Collider c) {
        bool isPlayerCollider = c.gameObject.layer == 11 && c.gameObject.name == "bodyTrigger";
        if (!isPlayerCollider) return;

        if (ignoreTrigger) return;

        if (disappearStyle == DisappearStyle.OnTriggerExit) {
            // Hides only when this popup is the one showing; otherwise HidePopup just warns.
            SpeechPopupController.Instance.HidePopup(this);
        }
    }

    // Testing

    public void ResetAlreadyShown() {
        alreadyShown = false;
    }

    [ContextMenu("ForceDisplay (with delay)")]
    private void ForceDisplay() {
        TimerClass.Instance.AddEvent(0.5f, null, 
            delegate(object obj) {
                SpeechPopupController.Instance.ShowPopup(this);
            }
        );
    }

    [ContextMenu("ForceHide (with delay)")]
    private void ForceHide() {
        TimerClass.Instance.AddEvent(0.5f, null, 
            delegate(object obj) {
                SpeechPopupController.Instance.HidePopup(this);
            }
        );
    }

    public override string ToString() {
        return string.Format("[SpeechPopupParameters: hasSideSprite={0}, hasYesNo={1}, hasContinue={2}]: {3}", hasSideSprite, hasYesNo, hasContinue, popupText);
    }

    public enum DisappearStyle {
        AfterContinue, AfterYesNo, AfterDelay, OnTriggerExit
    }

    public enum Portrait {
        portrait_professor, portrait_general, portrait_bobo, portrait_maxine
    }

    public enum SideSprite {
        none,
        hilite_blimp_texture,
        hilite_right_jump_texture,
        hilite_button_right_texture,
        hilite_button_balloon_texture,
        hilite_button_nitro_texture,
        hilite_tent1_texture,
        hilite_gem_sign_texture,
        hilite_booster_acceleration_texture,
        hilite_booster_balloon_texture,
        hilite_booster_magnet_texture,
        hilite_booster_springs_texture
    }

    public enum VerticalPosition {
        Top,
        Middle,
        Bottom
    }
}
