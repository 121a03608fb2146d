/*
 * Scrolls a UI image by one image length plus padding, then replaces it with a copy placed at
 * _BasePosition, which keeps the scrolling going. Start drives the anchored position through an
 * iTween value tween. Its per-update and completion callbacks are the two methods below, looked up
 * by name, so renaming either one breaks the cycle without a compile error.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageScroller : MonoBehaviour 
{
    public Vector2 _BasePosition;
    public float _ScrollTime = 3.0f;
    public float _ScrollDir = 1.0f;
    public float _Padding = 24.0f;

    private Image _ActiveImage;

	// Use this for initialization
	void Start () 
    {
        _ActiveImage = gameObject.GetComponent<Image>();

        Vector3 beginValues = new Vector3(_ActiveImage.rectTransform.anchoredPosition.x, _ActiveImage.rectTransform.anchoredPosition.y, 0.0f);
        Vector3 scrollVector = _ActiveImage.rectTransform.TransformDirection(Vector3.up) * _ScrollDir;
        // The distance is the height from GetHeight times the vertical local scale, plus padding;
        // a height of 100, scale of 1.5 and padding of 24 give 174 along scrollVector. _ScrollDir
        // flips or scales the direction.
        float moveDist = _ActiveImage.rectTransform.GetHeight() * _ActiveImage.rectTransform.localScale.y + _Padding;
        Vector3 endValues = beginValues + (scrollVector * moveDist);

        Hashtable iTweenArgs = iTween.Hash("time", _ScrollTime, 
                                           "oncomplete", "OnComplete",
                                           "onupdate", "updateAnchoredPosition",
                                           "from", beginValues,
                                           "to", endValues);
        iTween.ValueTo(gameObject, iTweenArgs);
    }

    void updateAnchoredPosition(Vector3 vec)
    {
        _ActiveImage.rectTransform.anchoredPosition = new Vector2(vec.x, vec.y);
    }

    void OnComplete()
    {
        // The tween component is removed before cloning so the copy does not carry this finished
        // tween. The copy's own Start then begins a fresh scroll from the base position set below.
        DestroyImmediate(gameObject.GetComponent<iTween>());

        GameObject newImage = (GameObject)Instantiate(gameObject);
        // Stripping the suffix keeps the name from growing by "(Clone)" on every cycle.
        newImage.name = newImage.name.Replace("(Clone)", string.Empty);
        newImage.transform.SetParent(transform.parent);

        newImage.GetComponent<Image>().rectTransform.localRotation = _ActiveImage.rectTransform.localRotation;
        newImage.GetComponent<Image>().rectTransform.localScale = _ActiveImage.rectTransform.localScale;
        newImage.GetComponent<Image>().rectTransform.localPosition = _BasePosition;

        DestroyImmediate(gameObject);
    }
}
