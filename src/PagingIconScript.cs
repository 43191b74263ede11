/*
 * Animates one page indicator between its active and inactive look. Awake records the natural
 * sizes of two sprites: the "Active" child and this object's own sprite. Init stores the page
 * index and arms a first-call flag. MakeActive then grows whichever sprite is being shown from the
 * other sprite's size to its own size using width and height tweens.
 */
using UnityEngine;

public class PagingIconScript : MonoBehaviour {

    /// <summary>
    /// These sizes are captured once in Awake, before any tween alters the sprites, and serve as
    /// the tween targets from then on.
    /// </summary>
    private int _activeHeight;
    private int _activeWidth;
    private int _inactiveHeigh;
    private int _inactiveWidth;

    private UISprite _activeIcon;
    private UISprite _inactiveIcon;

    private bool _active;

    /// <summary>
    /// Set by Init so that the next MakeActive runs even if the state is unchanged, and snaps
    /// almost instantly.
    /// </summary>
    private bool _firstTime;

    private int _index;
    public int Index { get { return _index; } }

    void Awake() {
        _activeIcon = transform.Find("Active").GetComponent<UISprite>();
        _activeHeight = _activeIcon.height;
        _activeWidth = _activeIcon.width;

        _inactiveIcon = transform.GetComponent<UISprite>();
        _inactiveHeigh = _inactiveIcon.height;
        _inactiveWidth = _inactiveIcon.width;
    }

    /// <summary>
    /// Call this before the first MakeActive. Otherwise `_firstTime` stays false, and a first
    /// MakeActive(false) returns early because `_active` starts false.
    /// </summary>
    public void Init(int aIndex) {
        _firstTime = true;
        _index = aIndex;
    }

    /// <summary>
    /// For example, with an active size of 20x20 and an inactive size of 12x12, MakeActive(true)
    /// resets the active child to 12x12 and tweens it to 20x20 over 0.3s. After Init, the same
    /// change takes 0.01s instead.
    /// </summary>
    public void MakeActive(bool aActive) {
        const float kAnimationTime = 0.3f;
        var animationTime = kAnimationTime;
        if (_firstTime) {
            animationTime = 0.01f;
        }

        if (aActive) {
            // Repeating the current state is ignored, except on the first call after Init, so
            // tweens are not restarted needlessly.
            if (_active && !_firstTime) {
                return;
            }

            _active = true;
            _activeIcon.gameObject.SetActive(true);
            _activeIcon.height = _inactiveHeigh;
            _activeIcon.width = _inactiveWidth;
            TweenWidth.Begin(_activeIcon, animationTime, _activeWidth);
            TweenHeight.Begin(_activeIcon, animationTime, _activeHeight);

        } else {
            if (!_active && !_firstTime) {
                return;
            }

            _active = false;
            // Only the child is hidden. The inactive sprite sits on this object and stays visible
            // beneath it in both states.
            _activeIcon.gameObject.SetActive(false);
            _inactiveIcon.height = _activeHeight;
            _inactiveIcon.width = _activeWidth;
            TweenWidth.Begin(_inactiveIcon, animationTime, _inactiveWidth);
            TweenHeight.Begin(_inactiveIcon, animationTime, _inactiveHeigh);
        }

        if (_firstTime) {
            _firstTime = false;
        }
    }
}
