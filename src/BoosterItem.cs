/*
 * Scene pickup that reports car contact to BoosterController and keeps its own state, sprite frame
 * and start position. init records or restores the start position and sets the first sprite, and a
 * car trigger fires the collision event and then deactivates the item, except bombs.
 */
using UnityEngine;

public class BoosterItem : MonoBehaviour
{
    public string _Id; //pickup or nitro or coin or whatever
    public int _PathID; //path id.
    [Tooltip("-1 by default means its not in a sequence")]
    public int _SequenceId = -1;

    public delegate void onCarBoosterItemCollisionDelegate(BoosterItem item, Transform car);
    public event onCarBoosterItemCollisionDelegate _OnCarBoosterItemCollisionCallback;

    private Vector3 _StartPos;
    private SpriteRenderer _SpriteRenderer;
    private Collider2D _Collider2D;
    private int _SpriteIndex;
    private double _SpriteChangeTimeSecs;
	private BoosterController.State _State;
	

	/// <summary>
	/// With restarting false the current position is saved as the start; with true the item moves
	/// back to it. The sprite time is set to 0, so the controller's first animation check advances
	/// the frame at once.
	/// </summary>
	public void init(bool restarting, Sprite initSprite)
	{
        if (restarting)
        {
            transform.position = _StartPos;
        }
        else
        {
            _StartPos = transform.position;
        }

        _SpriteRenderer = GetComponent<SpriteRenderer>();
        setSprite(initSprite, 0, 0);
        _Collider2D = GetComponent<Collider2D>();

        if (gameObject.activeSelf)
        {
            setState(BoosterController.State.Active);
        }
        else 
        {
            setState(BoosterController.State.Deactive);
        }
	}


    /// <summary>
    /// Only colliders tagged "Car" count. The event runs before deactivation, so handlers still see
    /// the item Active.
    /// </summary>
    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag == "Car")
        {
            _OnCarBoosterItemCollisionCallback(this, coll.gameObject.transform);
			if(_Id!= "Bomb")
			{
                setState(BoosterController.State.Deactive);
			}
        }
    }

    /// <summary>
    /// Active and Deactive switch renderer and collider together; repeating the current state does
    /// nothing, and None changes only the stored value.
    /// </summary>
    public void setState(BoosterController.State state) 
    {
        if (_State == state)
        {
            return;
        }
        if (state == BoosterController.State.Active)
        {
            if (_SpriteRenderer != null)
            {
                _SpriteRenderer.enabled = true;
            }
            if (_Collider2D != null)
            {
                _Collider2D.enabled = true;
            }
        }
        else if (state == BoosterController.State.Deactive)
        {
            if (_SpriteRenderer != null)
            {
                _SpriteRenderer.enabled = false;
            }
            if (_Collider2D != null)
            {
                _Collider2D.enabled = false;
            }
        }

        _State = state;
    }

    public bool isState(BoosterController.State state)
    {
        return _State == state;
    }

    public int getSequenceId()
    {
        return _SequenceId;
    }

    public bool isVisible()
    {
        return _SpriteRenderer.isVisible;
    }

    public void setSprite(Sprite sprite, int spriteIndex, double timeSecs)
    {
        _SpriteRenderer.sprite = sprite;
        _SpriteIndex = spriteIndex;
        _SpriteChangeTimeSecs = timeSecs;
    }

    public double getSpriteChangeTime()
    {
        return _SpriteChangeTimeSecs;
    }

    public int getSpriteIndex()
    {
        return _SpriteIndex;
    }

}
