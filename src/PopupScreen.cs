/*
 * Builds a generic popup whose whole content comes from the screen's _Data table under the key
 * constants. When a key is absent the getters fall back to defaults: OneButton type, no sprite, no
 * back button, empty header and body, and null button texts. The press and back methods run the
 * stored Action only when one is present. A value of the wrong type throws on its cast.
 */
using System;
using UnityEngine;
using TMPro;

public class PopupScreen : SMScreen
{
    public const string POPUP_LEFT_ACTION_KEY = "leftAction";
    public const string POPUP_LEFT_TEXT_KEY = "leftText";

    public const string POPUP_RIGHT_ACTION_KEY = "rightAction";
    public const string POPUP_RIGHT_TEXT_KEY = "rightText";

    public const string POPUP_MIDDLE_ACTION_KEY = "middleAction";
    public const string POPUP_MIDDLE_TEXT_KEY = "middleText";

    public const string POPUP_BACK_ACTION_KEY = "backAction";

    public const string POPUP_HEADER_TEXT_KEY = "headerText";

    public const string POPUP_BODY_TEXT_KEY = "bodyText";

    public const string POPUP_TYPE_KEY = "popupType";

    public const string POPUP_BACK_BUTTON_ENABLED_KEY = "backButtonEnabled";

    public const string POPUP_SPRITE = "popupImg";

    private PopupScreenView _PopupScreenView;

	public PopupScreen() : base()
    {

    }

    public override void Awake()
    {
        base.Awake();
        _PopupScreenView = _View as PopupScreenView;
    }

    //---------------------------------------------------
    // Public Methods
    //---------------------------------------------------

    public PopupType getPopupType()
    {
        if (_Data.ContainsKey(POPUP_TYPE_KEY))
        {
            // The type may be stored as a boxed int or as a boxed PopupType, since both unbox to
            // int.
            return (PopupType)((int)_Data[POPUP_TYPE_KEY]);
        }

        return PopupType.OneButton;
    }

    public Sprite getPopupSprite()
    {
        if (_Data.ContainsKey(POPUP_SPRITE))
        {
            return (Sprite) _Data[POPUP_SPRITE];
        }
        
        return null;
    }

    public bool hasBackButton()
    {
        if (_Data.ContainsKey(POPUP_BACK_BUTTON_ENABLED_KEY))
        {
            return (bool)_Data[POPUP_BACK_BUTTON_ENABLED_KEY];
        }

        return false;
    }

    public string getHeaderText()
    {
        if (_Data.ContainsKey(POPUP_HEADER_TEXT_KEY))
        {
            return (string)_Data[POPUP_HEADER_TEXT_KEY];
        }

        return string.Empty;
    }

    public string getBodyText()
    {
        if (_Data.ContainsKey(POPUP_BODY_TEXT_KEY))
        {
            return (string)_Data[POPUP_BODY_TEXT_KEY];
        }

        return string.Empty;
    }

	public string getLeftText()
    {
		if (_Data.ContainsKey(POPUP_LEFT_TEXT_KEY))
		{
			return (string)_Data[POPUP_LEFT_TEXT_KEY];
		}
        
        // A null here, unlike an empty string, tells the view to keep the label's existing text.
        return null;
	}

	public string getRightText()
	{
        if (_Data.ContainsKey(POPUP_RIGHT_TEXT_KEY))
        {
            return (string)_Data[POPUP_RIGHT_TEXT_KEY];
        }

        return null;
	}

    public string getMiddleText()
    {
        if (_Data.ContainsKey(POPUP_MIDDLE_TEXT_KEY))
        {
            return (string)_Data[POPUP_MIDDLE_TEXT_KEY];
        }

        return null;
    }

    public void onLeftButtonPress()
    {
        if (_Data.ContainsKey(POPUP_LEFT_ACTION_KEY))
        {
            Action leftAction = (Action)_Data[POPUP_LEFT_ACTION_KEY];
            leftAction();
        }
    }

    public void onRightButtonPress()
    {
        if (_Data.ContainsKey(POPUP_RIGHT_ACTION_KEY))
        {
            Action rightAction = (Action)_Data[POPUP_RIGHT_ACTION_KEY];
            rightAction();
        }
    }

    public void onMiddleButtonPress()
    {
        if (_Data.ContainsKey(POPUP_MIDDLE_ACTION_KEY))
        {
            Action middleAction = (Action)_Data[POPUP_MIDDLE_ACTION_KEY];
            middleAction();
        }
    }

    public override void onBackPressed()
    {
        // Without a back action the back press does nothing and the popup stays open.
        if (_Data.ContainsKey(POPUP_BACK_ACTION_KEY))
        {
            Action backAction = (Action)_Data[POPUP_BACK_ACTION_KEY];
            backAction();
        }
    }

    /// <summary>
    /// OneButton shows only the middle button; TwoButtons shows the left and right buttons.
    /// </summary>
    public enum PopupType
    {
        OneButton,
        TwoButtons
    }
}
