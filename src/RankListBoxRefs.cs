/*
 * Holds references, assigned in the inspector, to the widgets of one leaderboard box prefab.
 * RankListBoxBaseScript reads them after instantiating the prefab to fill in its content.
 */
using UnityEngine;

public class RankListBoxRefs : MonoBehaviour {
    /// <summary>
    /// This texture shows either the user's real photo or a rendered bird portrait.
    /// </summary>
    public UITexture picture;
    /// <summary>
    /// The depth of this widget is set to 36 or 34, depending on which kind of picture is
    /// displayed.
    /// </summary>
    public UIWidget rankWidget;
    public UILabel rankLabel;
    public UILabel nameLabel;
    public UILabel scoreLabel;
    public UILabel levelLabel;
    public UILabel medalGoldLabel;
    public UILabel medalSilverLabel;
    public UILabel medalBronzeLabel;
    /// <summary>
    /// At most one of the two platform icons is active at a time.
    /// </summary>
    public GameObject fbIcon;
    public GameObject gcIcon;
}
