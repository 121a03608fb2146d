using UnityEngine;

/// <summary>
/// Takes automatic gameplay screenshots on named events (FreeRacingScreenshotController).
/// </summary>
public abstract class ScreenshotController : MonoBehaviour
{
    public abstract void ScreenshotEvent(string screenshotEvent, GameObject obj1, GameObject obj2);
}
