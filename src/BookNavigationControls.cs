/*
 * Shows and hides a book view's page navigation buttons. Awake finds three child objects by name,
 * and SetButtons must run after it to store the flags and switch the objects.
 */
using UnityEngine;

public class BookNavigationControls : MonoBehaviour
{

    UnityEngine.GameObject _prevEnabledGO;
    UnityEngine.GameObject _nextEnabledGO;
	UnityEngine.GameObject _nextDisabledGO;

    bool _prevEnabled;
	bool _nextEnabled;
    bool _nextLocked;

    void Awake()
    {
        _prevEnabledGO = transform.Find("Prev").gameObject;
		_nextEnabledGO = transform.Find("Next").gameObject;
		_nextDisabledGO = transform.Find("NextDisabled").gameObject;
    }

    public void SetButtons(bool aPrevEnabled, bool aNextEnabled, bool aNextLocked, int aCurrentStars, int aStarsToUnlock)
    {
        this._prevEnabled = aPrevEnabled;
        this._nextEnabled = aNextEnabled;
        this._nextLocked = aNextLocked;

        _prevEnabledGO.SetActive(aPrevEnabled);
		// Next and NextDisabled are complements, so exactly one of them is active. A locked next
		// page shows the disabled button even when aNextEnabled is true.
		_nextEnabledGO.SetActive(aNextEnabled && !aNextLocked);
        _nextDisabledGO.SetActive(!aNextEnabled || aNextLocked);

    }


    public void PrevClicked()
    {
        if(!_prevEnabled)
            return;
    }

    public void NextClicked()
    {
        if(!_nextEnabled)
            return;
    }

}
