/*
 * Fuel pickup that vanishes when FuelCanHit is called and, if _canRespawn is set, comes back
 * later. Update adds frame time to _countTimer until it exceeds _repsawnTime, and then Respawn
 * re-enables the renderer and collider and zeroes the timer.
 */
using UnityEngine;

//====================================================
public class FuelCanPickUp : MonoBehaviour
{
	public GameObject _gameManager;

	public int _fuelLoad;

	public bool _active = true;

	public bool _canRespawn;
	public float _repsawnTime;
	bool _count = false;
	public float _countTimer = 0f;

	//====================================================
	void Start()
	{
		_gameManager = GameObject.Find("__GameManager");
	}

	//====================================================
	void Update()
	{
		if(_count)
		{
			// The comparison is strict: with _repsawnTime at 5, the can returns on the first frame
			// after the timer passes 5 seconds.
			if(_countTimer >_repsawnTime)
			{
				_count = false;

				Respawn();
			}
			else
			{
				CountUp();
			}
		}
	}

	public void FuelCanHit()
	{
		// The _active guard makes repeat hits do nothing until Respawn runs.
		if(_active)
		{
			_active = false;
			gameObject.GetComponent<Renderer>().enabled = false;
			gameObject.GetComponent<Collider2D>().enabled = false;

			if (_canRespawn)
			{
				_count = true;
			}
		}
	}

	//====================================================
	public void Respawn()
	{
		_active =true;

		gameObject.GetComponent<Renderer>().enabled = true;
		gameObject.GetComponent<Collider2D>().enabled = true;

		_countTimer = 0f;
	}

	//====================================================
	void CountUp()
	{
		_countTimer += Time.deltaTime;
	}
}
