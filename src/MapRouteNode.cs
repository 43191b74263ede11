/*
 * Drives a blinking route marker: SetEnabled shows or hides the "On" child found in Awake, and
 * when enabled starts a self-restarting coroutine that flips the child every 0.2 seconds until the
 * `_blink` flag is cleared.
 */
using UnityEngine;
using System.Collections;

public class MapRouteNode : MonoBehaviour {

    //Child
    private GameObject _on;

    private bool _blink;

	// Use this for initialization
	void Awake(){
	    _on = transform.Find("On").gameObject;
	}

    /// <summary>
    /// With true, the child is shown at once and the chain starts: at 0.2s it is set shown again,
    /// hidden at 0.4s, shown at 0.6s, and so on. With false, the child is hidden and the flag ends
    /// the chain at its next tick.
    /// </summary>
    public void SetEnabled(bool aValue) {
        _on.SetActive(aValue);
        _blink = aValue;

        if (_blink) {
            StartCoroutine(Blink(aValue));
        }
    }

    private IEnumerator Blink(bool aValue) {
        yield return new WaitForSeconds(0.2f);
        // The flag is checked after the wait, so a disable within the 0.2s window stops the chain
        // before it touches `_on` again.
        if (!_blink) yield break;
        _on.SetActive(aValue);

        StartCoroutine(Blink(!aValue));
    }

}
