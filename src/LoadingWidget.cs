/*
 * Loading overlay whose position, size and background transparency callers can set.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingWidget : MonoBehaviour
{
    public Image _BgAlphaImg;

    /// <summary>
    /// Sets the anchored position and sizeDelta, so the size is relative to the anchors.
    /// </summary>
    public void setPosition(float posX, float posY, float width, float height)
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(posX, posY);
        rectTransform.sizeDelta = new Vector2(width, height);
    }

    /// <summary>
    /// Keeps the background's colour and replaces only its alpha.
    /// </summary>
    public void setAlpha(float alpha)
    {
        _BgAlphaImg.color = new Color(_BgAlphaImg.color.r, _BgAlphaImg.color.g, _BgAlphaImg.color.b, alpha);
    }
}
