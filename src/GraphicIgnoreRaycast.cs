/*
 * Makes the UI graphic on this object reject every raycast, so pointer events pass through it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicIgnoreRaycast : MonoBehaviour, ICanvasRaycastFilter
{
	public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
	{
        return false;
	}
}
