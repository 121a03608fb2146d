/*
 * Crowd member animation. Awake picks a random clap duration, pause duration and animator speed
 * once, and a coroutine then toggles the Animator's isClapping flag between them for as long as
 * the object runs, since _loop is never cleared here.
 */
using UnityEngine;
using System.Collections;

public class SpectatorController : MonoBehaviour
{
	private float _clapMax = 1.5f;
	private float _clapMin = 0.7f;

	private float _stopMax = 1f;
	private float _stopMin = 0.2f;

	private Animator _Animator;

	private float _clapTime;
	private float _stopTime;

	private float _clapSpeed;

	private bool _clapping;

	private bool _loop;

	private SpriteRenderer _SpriteHead;

	void Awake()
	{
		_Animator = this.gameObject.GetComponent< Animator >();

		SpriteRenderer[] _SpriteArray = this.gameObject.GetComponentsInChildren< SpriteRenderer >();

		_SpriteHead = _SpriteArray[ 0 ];

		_loop = true;

		_clapping = false;

		// The values fall between 0.7 and 1.5 seconds for clapping and between 0.2 and 1 second
		// for pauses.
		_clapTime = Random.Range( _clapMax, _clapMin );
		_stopTime = Random.Range( _stopMax, _stopMin );

		_clapSpeed = Random.Range( 1.5f, 1.0f );

		_Animator.speed = _clapSpeed;

		// The coroutine is started by name, so renaming CycleAnims breaks it without a compile
		// error.
		StartCoroutine( "CycleAnims" );
	}

	IEnumerator CycleAnims()
	{
		while ( _loop )
		{
			if ( _clapping == false )
			{
				_clapping = true;
				
				_Animator.SetBool( "isClapping", _clapping );
				
				yield return new WaitForSeconds( _clapTime );
			}
			else
			{
				_clapping = false;
				
				_Animator.SetBool( "isClapping", _clapping );
				
				yield return new WaitForSeconds( _stopTime );
			}
		}
	}
}
