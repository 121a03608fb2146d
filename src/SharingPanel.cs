/*
 * On start, draws the level-end overlay when a game controller exists, then shows the shared
 * render texture as a screenshot sprite.
 */
using UnityEngine;
using UnityEngine.UI;
public class SharingPanel : MonoBehaviour
{
	public Image _ScreenshotImage;
	
	// Use this for initialization
	void Start ()
	{
		CoreGameController controller = CoreGameController.getInstance();
		if(controller != null)
		{
			controller._ScreenshotController.DrawOverlay(controller.getLevelEndData());
		}

		_ScreenshotImage.sprite = ScreenshotSingleton.GetInstance().GetScreenShotSprite();
	}
}
