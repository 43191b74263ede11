/*
 * Accepts one continue-button click, then ignores further clicks until SetButtonEnabled(true) is
 * called.
 */
using UnityEngine;

public class ContinueButtonScript : MonoBehaviour
{
	private bool _buttonEnabled = true;
	
	public void SetButtonEnabled( bool aValue )
	{
		_buttonEnabled = aValue;
	}
	
	public void OnClickCallback()
	{
		if ( !_buttonEnabled )
		{
			return;
		}
		SetButtonEnabled( false );
		
	}
	
	//	NGUI trigger
	private void OnClick()
	{
		// With a UIWobbleButton attached, the NGUI click never reaches OnClickCallback here.
		if ( GetComponent<UIWobbleButton>() != null )
		{
			//	wait for tween
			return;
		}
		OnClickCallback();
	}	
}
