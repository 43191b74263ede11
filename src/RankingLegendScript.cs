/*
 * Shows and hides the ranking legend panel by fading its alpha. Open ignores repeated calls while
 * open, decides whether the close icon is visible, and fades in after a short delay. Close,
 * triggered by the close icon or a click on the background, plays a sound, fades out, and
 * deactivates the object only if it was not reopened during the fade. Handlers are attached in
 * Start and removed in OnDestroy.
 */
using UnityEngine;

public class RankingLegendScript : MonoBehaviour {

    private const float FADE_TIME = 0.3f;
    private UIPanel _panel;
    private UIButton _closeButton;
    /// <summary>
    /// This flag tracks the requested state rather than the visible alpha, so it flips at the start
    /// of each fade.
    /// </summary>
    private bool _isOpen = false;

	// Use this for initialization
	void Awake () {
        _panel = transform.GetComponent<UIPanel>();
        _closeButton = transform.Find("CloseIcon").GetComponent<UIButton>();
	}

    void Start() {
        EventDelegate.Add(_closeButton.onClick, Close);
        UIEventListener.Get(transform.Find("Background").gameObject).onClick += CloseFromFrame;
    }

    void OnDestroy() {
        EventDelegate.Remove(_closeButton.onClick, Close);
        UIEventListener.Get(transform.Find("Background").gameObject).onClick -= CloseFromFrame;
    }

    /// <summary>
    /// Reports whether the legend was opened in dialog mode, judged by whether the close icon is
    /// active.
    /// </summary>
    public bool IsDialog() {
        return _closeButton.gameObject.activeSelf;
    }

    /// <summary>
    /// This is true only once a fade-in has fully reached alpha 1. It is false during the fade and
    /// its 0.2s delay.
    /// </summary>
    public bool IsAlreadyOpen() {
        return _panel.alpha == 1.0f;
    }

    public void Open(bool aShowCloseButton = false) {
        if (_isOpen) {
            return;
        }

        _closeButton.gameObject.SetActive(aShowCloseButton);

        _isOpen = true;
        gameObject.SetActive(true);
        // Alpha is forced to 0 first, so the fade always starts from invisible, reaching 1 after a
        // 0.2s delay plus 0.3s.
        _panel.alpha = 0.0f;
        TweenAlpha tween = TweenAlpha.Begin(gameObject, FADE_TIME, 1);
        tween.delay = 0.2f;
    }

    /// <summary>
    /// Adapts the background's UIEventListener callback, which passes the clicked GameObject, to
    /// Close.
    /// </summary>
    private void CloseFromFrame(GameObject go) {
        Close();
    }

    /// <summary>
    /// Close has no guard for an already closed state, so each call plays the sound and starts a
    /// fade to 0.
    /// </summary>
    public void Close() {
        MasterAudio.PlaySound(Sounds.GUISounds.Select);
        _isOpen = false;
        TweenAlpha tween = TweenAlpha.Begin(gameObject, FADE_TIME, 0);
        // The callback is added as one-shot. When the fade ends it hides the object only if no
        // Open call came in meanwhile.
        EventDelegate.Add(tween.onFinished, delegate() {
            if (!_isOpen) {
                gameObject.SetActive(false);
            }
        }, true);
    }
}
