/*
 * Twinkle animation that runs only while the object is visible. After a random pause of 1 to 5
 * seconds, the scale grows at _ScaleFactor per second up to _MaxScale and then shrinks. Once it
 * falls below _MinScale, the scale snaps to zero and a new pause begins.
 */
using UnityEngine;

public class LightTwinkle : MonoBehaviour
{
	public float _MaxScale = 5.0f;
	public float _MinScale;
	public float _ScaleFactor = 2.0f;
	public float _DeadTime = 2.0f;
	private float _ScaleDir = 1.0f;
	private float _CurrentScale = 1.0f;
	public bool _IsVisible;

	private Transform _CachedTransform;

	/// <summary>
	/// Static, so the first instance to start seeds Unity's random generator for every instance.
	/// </summary>
	private static bool _RandSeedSet = false;

	// Use this for initialization
	void Start ()
	{
		if(!_RandSeedSet)
		{
			_RandSeedSet = true;
			Random.seed = System.DateTime.Now.Millisecond;
		}

		_DeadTime = Random.Range( 1.0f, 5.0f );
	}

	public void OnBecameVisible()
	{
		_IsVisible = true;
	}

	public void OnBecameInvisible()
	{
		_IsVisible = false;
	}

	// Update is called once per frame
	void Update ()
	{
		if (_IsVisible)
		{
			if (_DeadTime > 0.0f)
			{
				_DeadTime -= Time.deltaTime;
				return;
			}
			else
			{
				if (_CurrentScale < _MinScale)
				{
					_ScaleDir = 1.0f;
					_DeadTime = Random.Range(1.0f, 5.0f);
					
					transform.localScale = Vector3.zero;

					_CurrentScale = 0 ;
					return;
				}
				
				if (_CurrentScale >= _MaxScale)
				{
					_ScaleDir = -1.0f;
				}
				
				// With _ScaleFactor at 2 and _MaxScale at 5, growing from 0 takes 2.5 seconds.
				_CurrentScale += (Time.deltaTime * _ScaleFactor * _ScaleDir);
				
				// This keeps a negative value off the transform; with _MinScale at 0 or above, the
				// next frame's check then resets the scale.
				if (_CurrentScale >= 0.0f)
				{
					transform.localScale = Vector3.one * _CurrentScale;
				}
			}
		}
	}
}
