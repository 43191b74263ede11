using UnityEngine;
using System.Collections.Generic;

/*
 * This class is a combination of old UIForcedPositionButton and UITexture class.
 * 
 * Current usage is with Tiny Islander HD.
 * 
 * It renders two sprites depending on button state. 
 * 
 * One class controls both buttons and two sprites.
 * 
 * It also has MECHANISM TO CHANGE TEXTURE on booster condition.
 * 
 * Button can be disabled, for which system always uses the disabled state sprite with the given alpha.
 * 
 */
public class UIButtonTextureSwap : MonoBehaviour 
{
	/// <summary>
	/// Hidden states are moved to offPosition rather than deactivated. Only one of the three
	/// sprites sits at originalPosition.
	/// </summary>
	public UISprite upState;
	public UISprite downState;
	public UISprite disabledState;

	public Animation buttonHolderAnimation;
	public AnimationClip hideMovementButtonClip;
	public AnimationClip noticeMovementButtonClip;
	public AnimationClip continuousNoticeMovementButtonClip;

	public List<UIWidget> additionalSetAlphaWhenDisabledObjects;
	public List<UIWidget> additionalSetInvisibleWhenDisabledObjects;

	// keep the last state of booster so you don't have to change new sprites multiple times
	private bool boosterTexturesInUse = false;
	
	private bool isDown = false;
	private bool isDisabled = false;
	private float disabledAlpha;
	
	private bool permanentlyHidden = false;
	
	private Vector3 originalPosition;
	private Vector3 offPosition;
	private Vector2 buttonPixelSize;
	
	void Awake() 
	{
	}

	// Use this for initialization
	void Start () 
	{
		boosterTexturesInUse = false;
		
		isDown = false;
		isDisabled = false;
		// Starting at 1 means the first SetDisabledState call with the default 0.5 still refreshes
		// the sprites.
		disabledAlpha = 1f;
		
		originalPosition = upState.transform.localPosition;
		offPosition = new Vector3 (-60000,-60000,0);
		
		downState.transform.localPosition = offPosition;
		if(disabledState != null)
			disabledState.transform.localPosition = offPosition;
		
		// Gets the pixel size from sprite. The same one is used for both.
		UISprite uiSprite = upState.GetComponent<UISprite>();
		if (uiSprite != null)
		{
			this.buttonPixelSize = uiSprite.localSize;
		} 
		else 
		{
			LORNEREX.Debug.LogError("UIButtonTextureSwap: uiSprite is null");
			// Fallback size reported by getButtonPixelSize.
			this.buttonPixelSize = new Vector2(200, 200);
		}

		// Initialize the button state
		ShowCorrectSprite();
	}
	
	public void setBoosterTextures(bool boosterEnabled) 
	{
		// Returning on an unchanged state keeps the "_booster" suffix from being added or stripped
		// twice.
		if(boosterEnabled == boosterTexturesInUse)
			return;
		else
			boosterTexturesInUse = boosterEnabled;
		
		setBoosterTexture(upState);
		setBoosterTexture(downState);
		if(disabledState != null)
			setBoosterTexture(disabledState);
	}
	
	public void SetPressedState(bool isDown)
	{
		if (this.isDown == isDown)
			return;
		
		this.isDown = isDown;
		ShowCorrectSprite();
	}

	public void SetDisabledState(bool isDisabled, float disabledAlpha = 0.5f)
	{
		// Both values are compared, so a new alpha alone also refreshes.
		if (this.isDisabled == isDisabled && this.disabledAlpha == disabledAlpha)
			return;
		
		this.isDisabled = isDisabled;
		this.disabledAlpha = disabledAlpha;
		ShowCorrectSprite();
	}
	
	public void SetPermanentlyHidden(bool permHidden)
	{
		this.permanentlyHidden = permHidden;
		
		// Clearing the flag does not reactivate the object. ChangeVisibilityImmediately must be
		// called afterwards.
		if(permanentlyHidden)
			this.gameObject.SetActive(false);
	}
	
	public void ChangeVisibilityImmediately(bool visible)
	{
		gameObject.SetActive(visible && !permanentlyHidden);
	}


	/// <summary>
	/// NGUI calls this on press with true and on release with false.
	/// </summary>
	public void OnPress(bool isDown)
	{
		SetPressedState(isDown);
	}

	public void PlayFadeOutAnimation()
	{
		buttonHolderAnimation.Play(hideMovementButtonClip.name);
	}

	public void PlayNoticeAnimation()
	{
		buttonHolderAnimation.Play(noticeMovementButtonClip.name);
	}

	public void PlayContiniousNoticeAnimation()
	{
		buttonHolderAnimation.Play(continuousNoticeMovementButtonClip.name);
	}
	
	public void StopContiniousNoticeAnimation()
	{
		buttonHolderAnimation.Stop();
		// The clip may stop mid-scale, so the scale is eased back to one over 0.3 s.
		TweenScale.Begin(buttonHolderAnimation.gameObject, 0.3f, Vector3.one);
	}

	// Safety function if someone else needs button pixel size.
	public Vector2 getButtonPixelSize()
	{
		return buttonPixelSize;
	}

	private void setBoosterTexture(UISprite uiSprite)
	{
		string iconName = uiSprite.spriteName;
		// Sprite names need a '.'. With none, IndexOf gives -1 and Substring throws. For example,
		// "icon.a" becomes "icon_booster.a".
		int index = iconName.IndexOf('.');
		
		if(boosterTexturesInUse)
		{
			uiSprite.spriteName = iconName.Substring(0, index) + "_booster" + iconName.Substring(index);
		}
		else
		{
			// 8 is the length of "_booster", removed from just before the dot.
			uiSprite.spriteName = iconName.Substring(0, index-8) + iconName.Substring(index);
		}
	}
	
	private void ShowCorrectSprite()
	{
		if(isDisabled)
		{
			// Logs and leaves the sprites where they were.
			if(disabledState == null)
			{
				Debug.LogError("Disabled state is wanted, but there is no disabled sprite set", this);
				return;
			}
			
			disabledState.transform.localPosition = originalPosition;
            disabledState.GetComponent<UISprite>().alpha = disabledAlpha;

            downState.transform.localPosition = offPosition;
			upState.transform.localPosition = offPosition;


			SetAdditionalAlphas(disabledAlpha);
		}
		else
		{
            if (disabledState != null) 
                disabledState.transform.localPosition = offPosition;
			downState.transform.localPosition = (isDown)? originalPosition : offPosition;
			upState.transform.localPosition = (!isDown)? originalPosition : offPosition;

			// An alpha of 1 restores full visibility on both extra widget lists.
			SetAdditionalAlphas(1);
		}
	}

	private void SetAdditionalAlphas(float alpha)
	{
		if (additionalSetAlphaWhenDisabledObjects != null)
		{
			foreach (UIWidget widget in additionalSetAlphaWhenDisabledObjects)
			{
				widget.alpha = alpha;
			}
		}

		if (additionalSetInvisibleWhenDisabledObjects != null)
		{
			foreach (UIWidget widget in additionalSetInvisibleWhenDisabledObjects)
			{
				// Any alpha below 1 hides these widgets completely.
				widget.alpha = (alpha < 1f) ? 0f : 1f;
			}
		}
	}
}
