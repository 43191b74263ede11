using UnityEngine;

/// <summary>
/// Apply to a widget that you want to animate using animation tool.
/// Recorded animation will override the widget color so this script will reassert the values
/// </summary>
[ExecuteInEditMode]
public class ChangeNGUIWidgetColorFromAnimation : MonoBehaviour
{
    /// <summary>
    /// Needs a UIWidget on the same object; Update dereferences it without a check.
    /// </summary>
    private UIWidget _widget;

    [SerializeField]
    public Color mColor = Color.white;

    void Start()
    {
        _widget = GetComponent<UIWidget>();
    }

    void Update()
    {
        // We want to change the colors to a current value
        if (_widget.color != mColor)
        {
            _widget.color = mColor;
        }
    }
}
