using UnityEngine;

/// <summary>
/// The tutorial's overlay in the HUD: the cinematic bars, the fly and jump buttons shown in the
/// animated parts, and the fast-forward button.
/// </summary>
public class TutorialDisplayController : MonoBehaviour
{
	public static TutorialDisplayController Instance { get; private set; }

	public GameObject tutorialDisplayHolder;
	public GameObject tutorialFlyButton;
	public GameObject tutorialJumpButton;
	public GameObject fastForwardButton;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void MakeBarsAppear()
	{
		tutorialDisplayHolder.SetActive(true);
	}

	public void EnableFastForwardTutorial()
	{
		if (fastForwardButton != null)
		{
			fastForwardButton.SetActive(true);
		}
	}

	public void DisableFastForwardTutorial()
	{
		if (fastForwardButton != null)
		{
			fastForwardButton.SetActive(false);
		}
	}
}
