using UnityEngine;

/// <summary>
/// RectTransform size helpers. Sizes are set through sizeDelta, so they are the rect's size when
/// its anchors sit together.
/// </summary>
public static class SMREctTransformHelper
{
    public static float GetWidth(RectTransform rt)
    {
        return rt.rect.width;
    }

    public static float GetHeight(this RectTransform rt)
    {
        return rt.rect.height;
    }

    public static void SetWidth(RectTransform rt, float width)
    {
        rt.sizeDelta = new Vector2(width, rt.sizeDelta.y);
    }

    public static void SetSize(RectTransform rt, Vector2 size)
    {
        rt.sizeDelta = size;
    }
}
