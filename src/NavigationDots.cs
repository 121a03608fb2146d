/*
 * Builds one indicator dot per LayoutElement found under the assigned layout group by cloning a
 * template dot. It then highlights one dot by making it fully opaque and dims the rest to half
 * alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class NavigationDots : MonoBehaviour
{
	public GameObject _NavigationDot;
	
	public HorizontalOrVerticalLayoutGroup _LayoutGroup;
	
	List<GameObject> _NavigationDots;
	
	static public Color COLOR_ON = new Color(1f, 1f, 1f, 1f);
	static public Color COLOR_OFF = new Color(1f, 1f, 1f, 0.5f);
	
	// Use this for initialization
	void Start ()
	{
		_NavigationDots = new List<GameObject>();
		
		var layoutGroups = _LayoutGroup.GetComponentsInChildren<LayoutElement>();
		
		if(layoutGroups.Length != 0)
		{
			for(int i=0; i < layoutGroups.Length; i++)
			{
				InstantiateDot();
			}
		}
		
		// The template is hidden only after cloning, so the clones keep its active state while the
		// template itself stays out of view.
		_NavigationDot.SetActive(false);
		SetCurrentDot(0);
	}
	
	void InstantiateDot()
	{		
		var newNavigationDot = (GameObject)Instantiate(_NavigationDot, Vector3.zero, Quaternion.identity);
		newNavigationDot.transform.SetParent(transform);
		newNavigationDot.transform.localScale = Vector3.one;
		_NavigationDots.Add(newNavigationDot);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// The index must be a valid position in the created dot list, which is empty when the layout
	/// group has no LayoutElement children.
	/// </summary>
	public void SetCurrentDot(int index)
	{
		foreach(var navigationDot in _NavigationDots)
		{
			var image = navigationDot.GetComponent<Image>();
			image.color = COLOR_OFF;
		}
		
		var currentDot = _NavigationDots[index].GetComponent<Image>();
		currentDot.color = COLOR_ON;
	}	
}
