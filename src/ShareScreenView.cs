/*
 * A plain MonoBehaviour, not an SMScreenView, that shows the screenshot sprite from
 * ScreenshotSingleton when it starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareScreenView : MonoBehaviour
{
    public Image _ScreenshotImage;

    private void Start()
    {
        _ScreenshotImage.sprite = ScreenshotSingleton.GetInstance().GetScreenShotSprite();
    }
}
