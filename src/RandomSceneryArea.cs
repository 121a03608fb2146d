/*
 * Data-only component holding scenery count, seed, rotation, spacing and source object settings;
 * it has no code.
 */
using UnityEngine;

public class RandomSceneryArea : MonoBehaviour
{
	public int _SceneryAmount = 50;

	public bool _ShareObjects;

	public int _RandScenerySeed;

	public bool _RandomRotate;

	public GameObject _SceneryList;

	public float _MinDistance;
	public bool _StrictMinDist;
}
