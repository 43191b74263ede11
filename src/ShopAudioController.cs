/*
 * Plays shop interface sounds through MasterAudio: product selection picks the normal or forbidden
 * select sound from its flag, a purchase gets its own sound, and dialogs and tabs reuse the select
 * sound.
 */
using UnityEngine;

public class ShopAudioController : MonoBehaviour {


    public void PlaySelectProductItem(bool allowed) {
        if (allowed) {
            MasterAudio.PlaySound(Sounds.GUISounds.Select, 1f);
        } else {
            MasterAudio.PlaySound(Sounds.GUISounds.ForbiddenSelect, 1f);
        }
    }

    public void PlayPurchaseSuccesful() {
        MasterAudio.PlaySound(Sounds.ShopSounds.Purchase);
    }

    public void PlayOpenDialog() {
        MasterAudio.PlaySound(Sounds.GUISounds.Select);
    }

    public void PlaySelectTab() {
        MasterAudio.PlaySound(Sounds.GUISounds.Select);
    }

}
