/*
 * Builds the popup. The order is header, then image, then body, then buttons. The image and body
 * steps each add height to the background, so its final height is the starting height plus the
 * image height plus the change in body height.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PopupScreenView : SMScreenView {
	PopupScreen _PopupScreen;

	public RectTransform _BackgroundRectTrans;
	public TextMeshProUGUI _HeaderText;
	public TextMeshProUGUI _BodyText;
	public Image _Img;
	public Button _LeftButton;
	public TextMeshProUGUI _LeftText;
	public Button _RightButton;
	public TextMeshProUGUI _RightText;
	public Button _MiddleButton;
	public TextMeshProUGUI _MiddleText;
	public Button _BackButton;

	public override void init(SMScreen screen) {
		base.init(screen);
		_PopupScreen = screen as PopupScreen;

		setupHeaderText();
		setupImg();
		setupBodyText();
		setupButtons();
	}

	void setupHeaderText() {
		_HeaderText.text = _PopupScreen.getHeaderText();
	}

	void setupImg() {
		// Layouts without an image skip this step.
		if(_Img != null){
			Sprite sprite = _PopupScreen.getPopupSprite();
			if(sprite != null){
				_Img.sprite = sprite;
				_Img.SetNativeSize();

				// The canvas update makes the image rect reflect SetNativeSize before it is read.
				// A 400 high background with a 120 high image becomes 520.
				Canvas.ForceUpdateCanvases();
				_BackgroundRectTrans.sizeDelta = new Vector2(_BackgroundRectTrans.sizeDelta.x, _BackgroundRectTrans.sizeDelta.y + _Img.GetComponent<RectTransform>().rect.height);
			}else{
				_Img.gameObject.SetActive(false);
			}
		}
	}

	void setupBodyText() {

		Canvas.ForceUpdateCanvases();
		RectTransform bodyTextRectTrans = _BodyText.GetComponent<RectTransform>();
		// The height is read before and after the text change, and only the difference is added.
		// For example, 100 to 160 adds 60, and shorter text can shrink the background.
		float prevHeight = bodyTextRectTrans.rect.height;
		_BodyText.text = _PopupScreen.getBodyText();
		// Both forced updates make the later height read reflect the new text within this call.
		_BodyText.ForceMeshUpdate();
		Canvas.ForceUpdateCanvases();
		float delta = bodyTextRectTrans.rect.height - prevHeight;

		_BackgroundRectTrans.sizeDelta = new Vector2(_BackgroundRectTrans.sizeDelta.x, _BackgroundRectTrans.sizeDelta.y + delta);
	}

	void setupButtons() {
		PopupScreen.PopupType popupType = _PopupScreen.getPopupType();

		string leftText = _PopupScreen.getLeftText();
		if(leftText != null){
			_LeftText.text= leftText;
		}
		if(_LeftButton != null){
			// Two buttons show left and right. One button shows only the middle. Labels are set
			// even for hidden buttons.
			_LeftButton.gameObject.SetActive(popupType == PopupScreen.PopupType.TwoButtons);
		}

		string rightText = _PopupScreen.getRightText();
		if(rightText != null){
			_RightText.text = rightText;
		}
		if(_RightButton != null){
			_RightButton.gameObject.SetActive(popupType == PopupScreen.PopupType.TwoButtons);
		}

		string middleText = _PopupScreen.getMiddleText();
		if(middleText != null){
			_MiddleText.text = middleText;
		}
		if(_MiddleButton != null){
			_MiddleButton.gameObject.SetActive(popupType == PopupScreen.PopupType.OneButton);
		}

		// Buttons may be missing from a layout and are null-checked, but label fields are not.
		if(_BackButton != null){
			_BackButton.gameObject.SetActive(_PopupScreen.hasBackButton());
		}
	}
}
