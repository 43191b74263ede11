using UnityEngine;

/// <summary>
/// A number drawn with one sprite a digit. Each digit's sprite is named as the zero sprite with its
/// last '0' swapped for the digit ("score_0" gives "score_7"), so setZeroSpriteName changes the
/// whole font. digits run left to right and the number is right-aligned in them: unused leading
/// sprites are hidden, and a number longer than the sprites keeps its last digits. Without wired
/// digits it uses the sprites among its children.
/// </summary>
public class BitmapNumberDisplay : MonoBehaviour {

	public UISprite[] digits;
	public string zeroSpriteName = "0";

	public int value { get; private set; }

	public void setValueOnScreen(int aValue) {
		value = aValue;
		Refresh();
	}

	public void setZeroSpriteName(string aZeroSpriteName) {
		zeroSpriteName = aZeroSpriteName;
		Refresh();
	}

	private void Refresh() {
		if (digits == null || digits.Length == 0) {
			digits = GetComponentsInChildren<UISprite>();
		}
		string text = Mathf.Abs(value).ToString();
		for (int i = 0; i < digits.Length; i++) {
			int charIndex = text.Length - digits.Length + i;
			digits[i].gameObject.SetActive(charIndex >= 0);
			if (charIndex >= 0) {
				digits[i].spriteName = DigitSpriteName(text[charIndex]);
			}
		}
	}

	private string DigitSpriteName(char digit) {
		int at = zeroSpriteName.LastIndexOf('0');
		if (at < 0) {
			return zeroSpriteName + digit;
		}
		return zeroSpriteName.Substring(0, at) + digit + zeroSpriteName.Substring(at + 1);
	}
}
