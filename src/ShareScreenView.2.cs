/*
 * Shows the current screenshot sprite in the image when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class ShareScreenView : MonoBehaviour {
	public Image _ScreenshotImage;
	
	// Use this for initialization
	void Start () {
		_ScreenshotImage.sprite = ScreenshotSingleton.GetInstance().GetScreenShotSprite();
	}
}
