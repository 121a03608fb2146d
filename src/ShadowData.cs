/*
 * Data-only component: a shadow flag that defaults to on and a height factor that defaults to 1.
 */
using UnityEngine;

public class ShadowData : MonoBehaviour
{
	public bool _ShadowEnabled = true;
	public float _HeightFactor = 1f;
}
