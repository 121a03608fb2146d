/*
 * Scene object that a car can run over once. A trigger hit from an object tagged Car raises the
 * collision event, plays a sound and switches the item to Dead, which turns its collider off so it
 * cannot be hit again. The hit then swaps in a run-over sprite, or hides the sprite when there is
 * none. init caches the components and the alive sprite and sets the state, and calling it again
 * on a Dead item restores the alive look and re-enables the collider. playCollisionParticles is
 * left for the event's listener to call.
 */
using UnityEngine;

public class DestructibleLevelItem : MonoBehaviour
{
	//========================================
	public enum State
	{
		None = 0,
		Alive,
		Dead,
	}
	/// <summary>
	/// Starts at None so that the first setState from init always takes effect, since setState
	/// ignores a repeat of the current state.
	/// </summary>
	private State _State = State.None;

	private SpriteRenderer _SpriteRenderer = null;
	private Collider2D _Collider = null;
	private ParticleSystem[] _Particles = null;
	private float _hitImpact = 0.0f;
	private bool _setHitImpact = false;
	public Sprite[] _runOverSprite = null;
	private Sprite _AliveSprite = null;
	private AudioHolder _AudioHolder = null;
	private AudioSource _AudioHitSound = null;
	public float _SlowdownFactor = 0.0f;
	//========================================
	#region CALLBACKS
	//========================================
	public delegate void onCarDestructibleItemCollisionDelegate ( DestructibleLevelItem item );
	public event onCarDestructibleItemCollisionDelegate _OnCarDestructibleItemCollisionCallback = null;
	//========================================
	#endregion //CALLBACKS
	//========================================
	#region PUBLIC_INTERFACE
	//========================================
	public void init ( )
	{
		_SpriteRenderer = GetComponent< SpriteRenderer >( );
		_SpriteRenderer.enabled = true;

		_Collider = GetComponent< Collider2D >( );

		// only happens when resetting
		if ( isState( State.Dead ) )
		{
			_SpriteRenderer.sprite = _AliveSprite;
		}
		else
		{
			// The sprite present at the first init is taken as the alive sprite, so init must run
			// before any run-over sprite is shown.
			_AliveSprite = _SpriteRenderer.sprite;
		}

		_Particles = GetComponentsInChildren< ParticleSystem >( );

		if ( gameObject.activeSelf )
		{
			setState( State.Alive );
		}
		else
		{
			setState( State.Dead );
		}
	}

	//========================================
	#endregion //PUBLIC_INTERFACE
	//========================================
	#region NETHODS
	//========================================
	private void OnTriggerEnter2D ( Collider2D collider )
	{
		if ( collider.gameObject.tag == "Car" )
		{
			_OnCarDestructibleItemCollisionCallback( this );

			AudioManager.getInstance( ).PlaySfx ( "ID_DESTRUCTIBLE" );

			setState ( State.Dead );

			RotateOnImpactDirection ( collider.gameObject.transform.position );

			// Impact is a quarter of the car's speed: a velocity magnitude of 8 stores 2.
			_hitImpact = collider.gameObject.GetComponent< Rigidbody2D >( ).velocity.magnitude / 4;
			_setHitImpact = true;
		}
	}

	private void RotateOnImpactDirection ( Vector2 poc )
	{
		if ( _runOverSprite.Length > 0 )
		{
			// The int overload excludes the upper bound, so the index is always valid; with no
			// run-over sprites the item disappears instead.
			int itemIndex = Random.Range( 0, _runOverSprite.Length );
			_SpriteRenderer.sprite = _runOverSprite[itemIndex];
		}
		else
		{
			_SpriteRenderer.enabled = false;
		}
	}

	private void setState ( State state )
	{
		if ( _State == state ) return;

		if ( state == State.Alive )
		{
			_Collider.enabled = true;
		}
		else if ( state == State.Dead )
		{
			_Collider.enabled = false;
		}

		_State = state;
	}

	public bool isState ( State state )
	{
		return ( _State == state );
	}

	public void ResetSprite ()
	{
		_SpriteRenderer.sprite = _AliveSprite;
	}

	public void playCollisionParticles ( )
	{
		if ( _Particles != null )
		{
			for ( int n = 0; n < _Particles.Length; n++ )
			{
				_Particles[ n ].Play( );
			}
		}
	}
	//========================================
	#endregion //NETHODS

}
