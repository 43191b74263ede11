using UnityEngine;

/// <summary>
/// Header of the level map that names the world in view and the stars gained in it.
/// </summary>
public class LevelMapProgressIndicator : MonoBehaviour {

	public UILabel worldTitle;
	public UILabel starsLabel;

	/// <summary>
	/// Index of the world shown; 0 until the first Init (world indexes start at 1).
	/// </summary>
	public int CurrentWorldIndex { get; private set; }

	public void Init(World world) {
		CurrentWorldIndex = world.Index;
		worldTitle.text = world.Title;
		if (starsLabel != null) {
			// Three stars a level.
			int maxStars = (world.LastLevelIndex - world.FirstLevelIndex + 1) * 3;
			starsLabel.text = world.StarsGained + "/" + maxStars;
		}
	}
}
