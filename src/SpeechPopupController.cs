using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Singleton controller for the one speech bubble. Only one popup shows at a time; a new one either
/// replaces the current one (forceOverride) or is dropped.
/// </summary>
public class SpeechPopupController : MonoBehaviour {

    // Speech popup

    public enum PopupState { Hidden, Appearing, Visible, Disappearing }
    /// <summary>
    /// Hidden -&gt; Appearing -&gt; Visible -&gt; Disappearing -&gt; Hidden. Appearing becomes
    /// Visible only when the text animation finishes or is fast-forwarded.
    /// </summary>
    public PopupState popupState;

    public UILabel bubbleLabel;

    public UILabel continueLabel;
	public GameObject continueLabelHolder;
    public GameObject yesNoHolder;
    public GameObject yesButton;
    public GameObject noButton;

    public UISprite bubbleSprite;
    public UISprite sideSprite;
    public GameObject headHolder;
    public GameObject sideSpriteHolder;

    public GameObject bubbleMirrorable;

    public GameObject visibilityToggleGO;
    public GameObject speechPopup;

    // Heads

    public GameObject professorHeadRoot;
    public GameObject generalHeadRoot;
    public GameObject boboHeadRoot;
    public GameObject maxineHeadRoot;

    public EQEQAnimationManager animationManager;
    public Animation[] prewarmAnimations;

    public AnimationClip appearAnimation;
    public AnimationClip disappearAnimation;

    // Position

    public Vector3 positionTop;
    public Vector3 positionMiddle;
    public Vector3 positionBottom;

    // Animate

    public float charactersPerSecond;

    // Padding

    public float xOuterPadding;
    public float xInnerPadding;
    public float yInnerPadding;
    public float yesNoExtraPadding;

    // Popup parameters

    public SpeechPopupParameters parameters;
    private float popupTextAnimationStartTime;

    // Singleton

    private static SpeechPopupController _instance;
    
    // Misc
    
    private bool queuedDisappear;
    private Action onCompletedAction;

    private GameObject pauseGO; 

    // Setup

    private void Awake() {
        // The last controller to wake wins; OnDestroy clears it, so Instance is null between
        // scenes.
        _instance = this;

        // Scale zero hides the popup without deactivating it, so Update and coroutines keep
        // running.
        speechPopup.transform.localScale = Vector3.zero;
        popupState = PopupState.Hidden;

        // We use this magic to prewarm all animations
        foreach (Animation a in prewarmAnimations) {
            a.Sample();
        }

        UIEventListener.Get(yesButton).onClick += this.OnYesButtonClicked;
        UIEventListener.Get(noButton).onClick += this.OnNoButtonClicked;

        visibilityToggleGO.SetActive (false);

        // Registers with CameraQueue as inactive; PlayerAppearSequence and ForceClosePopUps toggle
        // it.
        CameraQueue.Instance.AddQueueObject (gameObject,delegate(bool obj) {
        });
    }

    private void OnDestroy() {
        _instance = null;
    }

    private void Update() {
        if (parameters != null) {
            // A tap closes a continue-style bubble only once fully Visible; during Appearing it
            // skips the typing instead.
            if (Input.GetMouseButtonDown(0) || Input.anyKeyDown) { // Second condition is for iOS controller support
                if (parameters.hasContinue && popupState == SpeechPopupController.PopupState.Visible) {
                    PlayerDisappearSequence();
                }
                else if (popupState == PopupState.Appearing) {
                    LORNEREX.Debug.LogDebug("Fast forwaring the appear animation to end", LORNEREX.Debug.cat.Popup, gameObject);
                    FastForwardPopupTextAnimationToFinished();
                }
            }
        }
    }

    private void OnYesButtonClicked(GameObject go) {
        LORNEREX.Debug.LogDebug ("OnYesButtonClicked", LORNEREX.Debug.cat.Popup, gameObject);
        if (parameters.onYesButtonClicked != null && parameters.onYesButtonClicked.Count > 0) {
            EventDelegate.Execute(parameters.onYesButtonClicked);
        }
        else {
        	LORNEREX.Debug.LogError ("Nobody is listening to yes button clicked events", LORNEREX.Debug.cat.Popup, gameObject);
        }
    }

    private void OnNoButtonClicked(GameObject go) {
        LORNEREX.Debug.LogDebug ("OnNoButtonClicked", LORNEREX.Debug.cat.Popup, gameObject);
        PlayerDisappearSequence ();
    }

    // Singleton
    
    public static SpeechPopupController Instance { get { return _instance; } }


    // Public interface
    
    public void ShowPopup(SpeechPopupParameters spp, Action onCompletedAction = null) {
        LORNEREX.Debug.LogDebug(string.Format("Showing popup {0}", spp), LORNEREX.Debug.cat.Popup, null);

        // Showing the same parameters again while they are current is ignored, which also stops a
        // trigger re-entry from restarting the bubble.
        if (parameters == spp) {
            LORNEREX.Debug.LogWarning("You are trying to show the same popup twice in a row when the first one hasn't played yet", LORNEREX.Debug.cat.Popup, spp.gameObject);
            return;
        }

        if (popupState != PopupState.Hidden && spp.forceOverride) {
            LORNEREX.Debug.LogWarning("Current popup isn't hidden, but you are trying to show a new one. Force closing the current one and displaying the new one", LORNEREX.Debug.cat.Popup, null);
            // Force closing runs the previous popup's completion callback before the new one takes
            // over.
            ForceClosePopUps(true);
        }
        else if (popupState != PopupState.Hidden && !spp.forceOverride) {
            LORNEREX.Debug.LogWarning("Current popup isn't hidden, and the new one doesn't force override on old one. Not displaying the new one.", LORNEREX.Debug.cat.Popup, null);
            return;
        }

        // Stored before PlayerAppearSequence so ForceClosePopUps from this popup's close calls the
        // new callback, not an older one.
        this.onCompletedAction = onCompletedAction;

        this.parameters = spp;

        MasterAudio.PlaySound(Sounds.GUISounds.GenericPopUp);
        PlayerAppearSequence();
    }

    public void HidePopup(SpeechPopupParameters spp) {
        // Only the parameters currently shown can hide the popup; any other caller is ignored.
        if (this.parameters != spp) {
            LORNEREX.Debug.LogWarning("Warning you tried to hide popup, but it's not active", LORNEREX.Debug.cat.Popup, spp.gameObject);
            return;
        }

        PlayerDisappearSequence();
    }

    // Mirroring

    private void MirrorIfNeeded(Transform t) {
        Vector3 s = t.localScale;
        // Sets x scale to exactly -1 or 1 rather than negating it, so calling it repeatedly never
        // flips twice.
        s.x = parameters.isMirrored ? -1f : 1f;
        t.localScale = s;
    }

    // Animation

    [ContextMenu("RefitBubble")]
    private void RefitBubble() {
        // First we need to calculate the bubble text's printed size, we get that by settings the label's text to the label text, and reading the 
        // printedSize after re forcing the label to update the geometry
        string convertedText = ConvertTextToNGUIFormat(parameters.popupText);
        // The full converted text is written first only so printedSize can be measured;
        // PlayerAppearSequence clears it afterwards.
        bubbleLabel.text = convertedText;
        Vector2 bubbleLabelSize = bubbleLabel.printedSize;

        // We read the continue label's printed size too
        Vector2 continueLabelSize = continueLabel.printedSize;

        // We turn off everything and re enable based on paramters
        professorHeadRoot.SetActive(false);
        generalHeadRoot.SetActive(false);
        boboHeadRoot.SetActive(false);
        maxineHeadRoot.SetActive(false);
        GameObject headRoot = null;

        switch (parameters.portrait) {
                case SpeechPopupParameters.Portrait.portrait_professor:
                    headRoot = professorHeadRoot;
                    break;

                case SpeechPopupParameters.Portrait.portrait_general:
                    headRoot = generalHeadRoot;
                    break;

                case SpeechPopupParameters.Portrait.portrait_bobo:
                    headRoot = boboHeadRoot;
                    break;

                case SpeechPopupParameters.Portrait.portrait_maxine:
                    headRoot = maxineHeadRoot;
                    break;

                default:
                    // An unhandled portrait throws before any sizing, leaving headRoot null
                    // otherwise.
                    throw new Exception("No sprite found for " + parameters.portrait.ToString());
            }

        headRoot.SetActive(true);
        SpeechPopupNameChanger nameChanger = headRoot.GetComponent<SpeechPopupNameChanger>();

        // Now we have the bubble text size, calculate the bubble size
        Vector2 bubbleSize;
        bubbleSize = new Vector2();

        // Example: label 200x40 with xInnerPadding 20 and yInnerPadding 10 gives a 240x60 bubble
        // before extras.
        bubbleSize.x = xInnerPadding * 2f + bubbleLabelSize.x;
        bubbleSize.y = yInnerPadding * 2f + bubbleLabelSize.y;

        if (parameters.hasContinue) {
            bubbleSize.x = Mathf.Max(bubbleSize.x, continueLabelSize.x + xInnerPadding * 2);
        }

        if (parameters.hasYesNo) {
            UIWidget yesNoHolderWidget = yesNoHolder.GetComponent<UIWidget>();
            
            bubbleSize.x = Mathf.Max(bubbleSize.x, (yesNoHolderWidget.width));
        }

        if (parameters.hasSideSprite) {
            // The sprite name is the enum name plus ".psd", so enum members must match atlas
            // sprite names exactly.
            sideSprite.spriteName = parameters.sideSprite.ToString() + ".psd";
            
            UISpriteData sd = sideSprite.GetAtlasSprite();
            sideSprite.width = sd.width;
            sideSprite.height = sd.height;
            
            sideSpriteHolder.gameObject.SetActive(true);

            // The side sprite widens the bubble by its own width; height is not adjusted for it.
            bubbleSize.x += sideSprite.localSize.x;
        }

        if (parameters.hasContinue) {
            bubbleSize.y += yInnerPadding + continueLabel.printedSize.y;
        }

        if (parameters.hasYesNo) {
            bubbleSize.y += yesNoExtraPadding;
        }
        
        // Now we have the bubble size, we can do stuff
        bubbleSprite.width = (int)(bubbleSize.x + xOuterPadding);
        bubbleSprite.height = (int)bubbleSize.y;

        // Pretty dirty, set the background position depending on how wide it is now. Also dirtily adjust the xOutterPadding a little. Will break if head and side overlaps for example
        Vector3 vbubbleMirrorable;
        vbubbleMirrorable = new Vector3();
        vbubbleMirrorable.x = bubbleSize.x / 2f + xOuterPadding;
        vbubbleMirrorable.y = 0;
        bubbleMirrorable.transform.localPosition = vbubbleMirrorable;

        Vector3 vbubbleSpriteAndLabelPosition;
        vbubbleSpriteAndLabelPosition = new Vector3();
        vbubbleSpriteAndLabelPosition.x = xInnerPadding - bubbleSize.x / 2;
        vbubbleSpriteAndLabelPosition.y = -yInnerPadding;
        if (parameters.hasSideSprite && parameters.isMirrored) {
            // When mirrored, the label is pushed right past the side sprite plus a 10% gap.
            vbubbleSpriteAndLabelPosition.x += sideSprite.localSize.x * 1.1f;
        }

        bubbleLabel.transform.localPosition = vbubbleSpriteAndLabelPosition;

        // And yes set the bubble sprite and label positions depending on the side sprite

        if (parameters.hasSideSprite) {
            Vector3 sss;
            sss = new Vector3();
            // Side sprite sits at the bubble's far edge, inset by half its width plus 30, on the
            // side chosen by mirroring.
            sss.x = (bubbleSize.x / 2f - (sideSprite.localSize.x / 2f + 30)) * (parameters.isMirrored ? -1 : 1);

            sss.y = -bubbleSize.y / 2;
            sideSpriteHolder.transform.localPosition = sss;
        }
        else {
            sideSpriteHolder.gameObject.SetActive(false);
        }

        if (parameters.hasContinue) {
            continueLabelHolder.gameObject.SetActive(true);

            // Calculate the position of the continue label based on the parameters
            Vector3 continueLabelHolderPosition;
            continueLabelHolderPosition = new Vector3();
            continueLabelHolderPosition.x = -(parameters.hasSideSprite ? sideSprite.localSize.x / 2f : 0); 
            if (parameters.isMirrored) {
                continueLabelHolderPosition.x = -continueLabelHolderPosition.x;
            }
            continueLabelHolderPosition.y = -(bubbleLabelSize.y + yInnerPadding * 2);
            
            continueLabelHolder.transform.localPosition = continueLabelHolderPosition;
        }
        else {
            continueLabelHolder.gameObject.SetActive(false);
        }

        if (parameters.hasYesNo) {
            yesNoHolder.gameObject.SetActive(true);

            Vector3 yesNoHolderPosition;
            yesNoHolderPosition = new Vector3();
            yesNoHolderPosition.x = 0;
            // Yes/no buttons hang directly below the bubble sprite's final height.
            yesNoHolderPosition.y = -bubbleSprite.height;

            yesNoHolder.transform.localPosition = yesNoHolderPosition;
        }
        else {
            yesNoHolder.gameObject.SetActive(false);
        }

        // Set the speechpopup's position

        switch (parameters.verticalPosition) {
            case SpeechPopupParameters.VerticalPosition.Top:
                speechPopup.transform.localPosition = positionTop;
                break;

            case SpeechPopupParameters.VerticalPosition.Middle:
                speechPopup.transform.localPosition = positionMiddle;
                break;

            case SpeechPopupParameters.VerticalPosition.Bottom:
                speechPopup.transform.localPosition = positionBottom;
                break;

            // Any other value keeps the previous position.
            default:
                break;
        }

        // Flip everything
        MirrorIfNeeded(speechPopup.transform);
        MirrorIfNeeded(bubbleMirrorable.transform);
        
        if (nameChanger != null && nameChanger.headLabel != null) {
            MirrorIfNeeded(nameChanger.headLabel.transform);
        }
    }

    [ContextMenu("PlayerAppearSequence")]
    private void PlayerAppearSequence() {
        queuedDisappear = false;

		visibilityToggleGO.SetActive (true);
        ChangeState(PopupState.Appearing);

		CameraQueue.Instance.SetShouldBeActive(gameObject,true);

        // Clears timers left by a previous popup so an old delayed close or text start cannot fire
        // on this one.
        TimerClass.Instance.DeleteEventsByName("popupevents");

        if (parameters.pauseGame) {
            // pauseGO is the pause request's key; it is destroyed in OnPopupDisappearFinished,
            // which lifts the pause, or here when a pausing popup takes over. ForceClosePopUps
            // alone does not destroy it.
            if (pauseGO != null) {
                pauseGO.SetActive (false);
                GameObject.Destroy(pauseGO);
            }
            pauseGO = new GameObject("PauseGO");
            pauseGO.transform.parent = speechPopup.transform;
            MasterGUIController.Instance.RequestPause(false, pauseGO);
        }

        // Make the GO visible
        speechPopup.transform.localScale = Vector3.one;

        // Set up the text etc so we can play the appear animation
        RefitBubble();

        // Stay empty until we want text to appear
        bubbleLabel.text = String.Empty;

        // Play appear animation, after that set the label animation to start
        animationManager.PlayAnimation(appearAnimation.name);

        // Text typing starts 0.3 s after the appear animation begins, under the "popupevents" name
        // so it can be cancelled.
        TimerClass.Instance.AddEvent(0.3f, "popupevents", 
            delegate(object obj) {
                PlayPopupTextAnimation();
            });
    }
    

    [ContextMenu("PlayerDisappearSequence")]
    private void PlayerDisappearSequence() {
        // A hide during Appearing is deferred; FastForwardPopupTextAnimationToFinished replays it
        // once Visible.
        if (popupState == PopupState.Appearing) {
            LORNEREX.Debug.LogWarning("We can't hide popup when it's disappearing, queueing the hide until it's appeared", LORNEREX.Debug.cat.Popup, this.parameters.gameObject);
            queuedDisappear = true;
            return;
        }

        if (popupState == PopupState.Disappearing) {
            LORNEREX.Debug.LogWarning("You are trying to hide popup, when it's already disappearing", LORNEREX.Debug.cat.Popup, this.parameters.gameObject);
            return;
        }

        if (popupState != PopupState.Visible) {
            // Reaching here means Hidden, which throws, so callers must not hide an already closed
            // popup.
            throw new Exception("We can't play popup disappear, until it's fully visible, the state is now " + popupState);
        }

        ChangeState(PopupState.Disappearing);

        animationManager.PlayAnimation(disappearAnimation.name,
            delegate() {
                OnPopupDisappearFinished();
            }
        );
    }

    public void ForceClosePopUps(bool callCallacks) {
        // Cancels pending typing starts and auto-close timers before resetting.
        TimerClass.Instance.DeleteEventsByName("popupevents");

        animationManager.StopAnimation(false);

        StopCoroutine("PlayPopupTextAnimationCoroutine");

        // Clearing parameters stops Update from reacting to input and lets the same parameters be
        // shown again.
        parameters = null;

        speechPopup.transform.localScale = Vector3.zero;

        ChangeState(PopupState.Hidden);

        CameraQueue.Instance.SetShouldBeActive(gameObject,false);

        // The callback runs at most once; it is cleared after use.
        if (onCompletedAction != null && callCallacks) {
            onCompletedAction();
            onCompletedAction = null;
        }

		visibilityToggleGO.SetActive (false);
    }

    private void OnPopupDisappearFinished() {
        // The completion callback may show a pausing popup with a new key; this popup's key is
        // the one to destroy.
        GameObject closedPauseGO = pauseGO;
        ForceClosePopUps(true);
        
        if (closedPauseGO != null) {
            closedPauseGO.SetActive (false);
            GameObject.Destroy(closedPauseGO);
        }
    }

    // Animate popup text

    [ContextMenu("PlayPopupTextAnimation")]
    private void PlayPopupTextAnimation() {
        // Real time is used so typing still runs while the game is paused.
        popupTextAnimationStartTime = Time.realtimeSinceStartup;
        StartCoroutine("PlayPopupTextAnimationCoroutine");
    }

    private void FastForwardPopupTextAnimationToFinished() {
        TimerClass.Instance.DeleteEventsByName("popupevents");
        StopCoroutine("PlayPopupTextAnimationCoroutine");

        char[] popupText = ConvertTextToNGUIFormat(parameters.popupText).ToCharArray();

        // 1000000 acts as unlimited length, returning the whole converted text including markup.
        string textToShow = GetTextUntil(popupText, 1000000);
								
        bubbleLabel.text = textToShow;

        // Visible is set before onPopupAppear and the queued hide, since PlayerDisappearSequence
        // requires Visible.
        ChangeState(SpeechPopupController.PopupState.Visible);

        EventDelegate.Execute(parameters.onPopupAppear);
        
        if (queuedDisappear) {
            LORNEREX.Debug.LogDebug("Queued disappear is true, trying to hide popup immediatly now that it's appeared", LORNEREX.Debug.cat.Popup, null);
            PlayerDisappearSequence();
        }
        else if (parameters.disappearStyle == SpeechPopupParameters.DisappearStyle.AfterDelay) {
            // The delay is counted from when the text finishes, not from when the popup started
            // appearing.
            TimerClass.Instance.AddEvent(parameters.disappearDelay, "popupevents",
                delegate(object obj) {
                    PlayerDisappearSequence();
                }
            );
        }
    }
    
    private IEnumerator PlayPopupTextAnimationCoroutine() {
        char[] popupText = ConvertTextToNGUIFormat(parameters.popupText).ToCharArray();

        for(;;) {
            float secondsElapsed = Time.realtimeSinceStartup - popupTextAnimationStartTime;

            // Ceil shows the first character as soon as any time has passed; e.g. 0.25 s at 20
            // chars/s shows 5.
            int charactersToShow = (int)Mathf.Ceil(secondsElapsed * charactersPerSecond);

            string textToShow = GetTextUntil(popupText, charactersToShow);
            
            bubbleLabel.text = textToShow;

            // Comparing with the full char array length only matches once every char, markup
            // included, is emitted.
            if (textToShow.Length >= popupText.Length) {
                FastForwardPopupTextAnimationToFinished();
                yield break; // End coroutine
            }

            yield return new WaitForEndOfFrame();
        }
    }

    // Animation status

    private void ChangeState(PopupState newPopupState) {
        popupState = newPopupState;
    }

    // Util

    private string GetTextUntil(char[] charar, int maxLength) {
        // Counts only visible characters toward maxLength; bracketed markup is copied whole and
        // costs nothing. Example: "[641E00]Oh" with maxLength 1 returns "[641E00]O".
        string newText = string.Empty;

        bool inNgui = false;
        int realCharCount = 0;

        foreach (Char c in charar) {
            // The check runs before appending, so markup right after the last visible character is
            // not included.
            if (realCharCount >= maxLength) {
                break;
            }

            newText += c;

            // NGUI format
            if (c == '[' && !inNgui) {
                inNgui = true;
            }
            else if (c == ']' && inNgui) {
                inNgui = false;
            }
            // Not NGUI format and increase count
            else {
                if (inNgui) continue;

                realCharCount++;
            }
        }

        return newText;
    }

    private int GetRealCharCount(char[] charar) {
        bool inNgui = false;
        int realCharCount = 0;
        
        foreach (Char c in charar) {
            // NGUI format
            if (c == '[' && !inNgui) {
                inNgui = true;
            }
            else if (c == ']' && inNgui) {
                inNgui = false;
            }
            // Not NGUI format and increase count
            else {
                if (inNgui) continue;
                
                realCharCount++;
            }
        }
        
        return realCharCount;
    }

    private string ConvertTextToNGUIFormat(string text) {
        // Turns the two-character sequence backslash-n from authored text into a real newline.
        text = text.Replace("\\n", "\n");

        // Every text opens with a base colour tag; it is never closed.
        string newText = "[641E00]";

        bool bold = false;
        bool italic = false;

        char[] textChar = text.ToCharArray();
        foreach(char c in textChar) {
            // '*' and '_' toggle colour tags; each closing "[-]" pops back to the previous colour.
            // A stray marker leaves a tag open.
            if (c == '*') {
                bold = !bold;
                newText += bold ? "[0064AA]" : "[-]";
            }
            else if (c == '_') {
                italic = !italic;
                newText += italic ? "[006400]" : "[-]";
            }
            else {
                newText += c;
            }
        }

        return newText;
    }
    
    [ContextMenu("RunTests")]
    private void RunTests() {
        string testString = "Oh *no*, there is something _weird_ going on!";

        char[] convertedText = ConvertTextToNGUIFormat(testString).ToCharArray();

        Debug.LogError(new string(convertedText));
        Debug.LogError("0: " + GetTextUntil(convertedText, 0));
        Debug.LogError("1: " + GetTextUntil(convertedText, 1));
        Debug.LogError("3: " + GetTextUntil(convertedText, 3));
        Debug.LogError("5: " + GetTextUntil(convertedText, 5));
        Debug.LogError("2000: " + GetTextUntil(convertedText, 2000));
    }
}
