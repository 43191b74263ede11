/*
 * Switches a magnifier between its small form and a grow animation: TransformToBig resets the
 * small part to its cached scale and tweens it up to the large part's scale over aDuration, while
 * SetToSmall shows it small again and hides the large part.
 */
using UnityEngine;

public class LookingGlassScript : MonoBehaviour {
	
	private GameObject _small;
	private GameObject _large;
	private Vector3 _smallScale;
	
	private void Awake() {
		_small = transform.Find("Small").gameObject;
		_large = transform.Find("Large").gameObject;
		
		_smallScale = _small.transform.localScale;
		
		NGUITools.SetActive(_large, false);
	}
	
	public void SetToSmall() {
		NGUITools.SetActive(_small, true);
		NGUITools.SetActive(_large, false);
		_small.transform.localScale = _smallScale;
	}
	
	public void TransformToBig(float aDuration) {
		_small.transform.localScale = _smallScale;
		TweenScale.Begin(_small, aDuration, _large.transform.localScale);
	}
}
