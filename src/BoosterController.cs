/*
 * Dispatches car collisions with booster pickups to their effects, and runs each physics step's
 * coin animation and magnet pull. init wires every BoosterItem's collision event to
 * onCarBoosterItemCollision, which branches on the item's string id: nitro fills the boost meter
 * and feeds the sequence tracker, magnet and speed start timed coroutines, bombs trigger an
 * animation and coins add to a counter. The sequence fields track one streak at a time, and pay a
 * bonus when every item sharing a sequence id is hit in turn. The owner must call
 * manualFixedUpdate each step after init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoosterController : MonoBehaviour 
{
	public const string BOOST_BOMB = "Bomb";
	public const string BOOST_MAGNET = "Magnet";
	public const string BOOST_SPEED = "Speed";
	public const string BOOST_RANDOM= "Random";
    public const string BOOST_NITRO = "Nitro";
    public const string BOOST_COIN="Coin";

	public const string ANIM_BOOST_BOMB_BOOL="Bomb";

    [Header("Coins")]
    public List<Sprite> _CoinSprites;
    public const float COIN_ANIM_TIME_SECS = 0.08f;
    
    /// <summary>
    /// Largest allowed gap in seconds between two nitro hits of one sequence; a later hit cancels
    /// the streak instead of extending it.
    /// </summary>
    public const float ITEM_HIT_SEQUENCE_INTERVAL_SECS = 0.5f; //nitro stuff
    /// <summary>
    /// Completing a sequence of N items adds N times this to the boost meter, e.g. 4 items give 3.
    /// </summary>
    public const float SEQUENCE_BONUS_MODIFIER_PER_ITEM = 0.75f;

	private List<BoosterItem> _BoosterItemList;

    private int _CurrentSequenceId;
    private int _CurrentSequenceHitCount;
    private int _CurrentSequenceNumItemsTotal;
    private float _LastSequenceItemHitTime;

    /// <summary>
    /// Each magnet or speed pickup bumps its token, so only the coroutine started last undoes the
    /// boost.
    /// </summary>
    private int _MagnetBoostToken;
    private bool _MagnetBoostActive;
    /// <summary>
    /// Captured only when no magnet boost is running, so overlapping pickups scale from the
    /// original values and not from already boosted ones.
    /// </summary>
    private float _MagnetOrignalDistance;
    private float _MagnetOrignalSpeed;
    private int _SpeedBoostToken;

	/// <summary>
	/// Must run before resetItems or manualFixedUpdate, which iterate the stored list. The first
	/// item.init records each start position; resetItems then re-inits with restarting true and
	/// forces every item Active, even one whose GameObject is inactive.
	/// </summary>
	public void init(List<BoosterItem> items)
	{
		_BoosterItemList = items;
		foreach (BoosterItem item in _BoosterItemList)
		{
            item._OnCarBoosterItemCollisionCallback += onCarBoosterItemCollision;
            item.init(false, getInitSprite(item._Id));
		}
		resetItems();
	}

    public void resetItems()
    {
        foreach (BoosterItem item in _BoosterItemList)
        {
            item.init(true, getInitSprite(item._Id));
            item.setState(BoosterController.State.Active);
        }
        cancelSequence();
    }

    /// <summary>
    /// Returns the first coin sprite for every id, so _CoinSprites needs at least one entry.
    /// </summary>
    public Sprite getInitSprite(string itemId)
    {
        if (itemId == BOOST_COIN)
        {
            return _CoinSprites[0];
        }
        return _CoinSprites[0];
    }

    /// <summary>
    /// Called from the item's trigger before the item deactivates itself, so a nitro item still
    /// counts as Active in the sequence check. Random and unknown ids have no effect.
    /// </summary>
    private void onCarBoosterItemCollision(BoosterItem item, Transform car)
    {
        string itemId = item._Id;
        if (itemId == BOOST_NITRO)
        {
            onNitroCollected(item);
        }
        else if (itemId == BOOST_BOMB)
        {
            BombExplode(item);
        }
        else if (itemId == BOOST_MAGNET)
        {
            StartCoroutine(MagnetBoost(car));
        }
        else if (itemId == BOOST_SPEED)
        {
            StartCoroutine(SpeedBoost(car));
        }
        else if (itemId == BOOST_COIN)
        {
            onCoinCollected(item);
        }
        else if (itemId == BOOST_RANDOM)
        {
            return;
        }
    }

    private void onNitroCollected(BoosterItem item)
    {
        CoreGameController.getInstance().incBoostMeter(1f);
        onItemHitCheckSequence(item);
    }

    private void onCoinCollected(BoosterItem item)
    {
        CoreGameController.getInstance().incCoinsCollected();
    }

	/// <summary>
	/// Example: distance 2 becomes 6 for 5 seconds. A second pickup 3 seconds in keeps 6, and the
	/// first coroutine's restore is skipped by the token check, so 2 returns 5 seconds after the
	/// later pickup.
	/// </summary>
	private IEnumerator MagnetBoost(Transform car)
	{
        CarModel carModelScript = car.GetComponent<CarModel>();
        CarData carData = CarConfig.getInstance().getCarData(carModelScript._CarID);
		if (!_MagnetBoostActive)
		{
			_MagnetOrignalDistance = carData._MagnetDistance;
			_MagnetOrignalSpeed = carData._MagnetSpeed;
			_MagnetBoostActive = true;
		}
		int token = ++_MagnetBoostToken;
		carData._MagnetDistance = _MagnetOrignalDistance * 3.0f;
		carData._MagnetSpeed = _MagnetOrignalSpeed * 1.5f;
		yield return new WaitForSeconds(5.0f);
		if (token != _MagnetBoostToken)
		{
			yield break;
		}
		_MagnetBoostActive = false;
		carData._MagnetDistance = _MagnetOrignalDistance;
		carData._MagnetSpeed = _MagnetOrignalSpeed;
	}

    /// <summary>
    /// An overlapping pickup takes the token, so the boost stays on until 3 seconds after the last
    /// pickup.
    /// </summary>
    private IEnumerator SpeedBoost(Transform car)
    {
        int token = ++_SpeedBoostToken;
        CoreGameController.getInstance().setCarSpeedBoost(true);
        yield return new WaitForSeconds(3.0f);
        if (token == _SpeedBoostToken)
        {
            CoreGameController.getInstance().setCarSpeedBoost(false);
        }
	}

    private void BombExplode(BoosterItem item)
    {
        // BoosterItem does not deactivate bombs, so this item stays collidable while the animation
        // plays.
        item.GetComponent<Animator>().SetBool(ANIM_BOOST_BOMB_BOOL, true);
    }

    /// <summary>
    /// With checkAllActive, any item of the sequence that is no longer Active gives -1, so a partly
    /// collected sequence cannot start a streak.
    /// </summary>
    private int getNumItemsInSequence(int id, bool checkAllActive)
    {
        int count = 0;
        foreach(BoosterItem item in _BoosterItemList) {
            if(item._SequenceId == id) {
                if (checkAllActive)
                {
                    if (!item.isState(BoosterController.State.Active))
                    {
                        return -1;
                    }
                }
                count++;
            }
        }
        return count;
    }

    public int getCurrentSequenceId()
    {
        return _CurrentSequenceId;
    }

	private void updateSequenceTime()
	{
        if (_CurrentSequenceId != -1 &&
	        Time.time - _LastSequenceItemHitTime > ITEM_HIT_SEQUENCE_INTERVAL_SECS)
	    {
		    cancelSequence();
	    }
	}

    /// <summary>
    /// Example with three Active items in sequence 5: the first hit starts a streak of total 3 at
    /// count 1, a hit within 0.5 s makes it 2, and a third makes it 3 and adds 2.25 to the meter. A
    /// later gap, an item outside any sequence, or starting a sequence that has a collected item
    /// cancels the streak.
    /// </summary>
    private void onItemHitCheckSequence(BoosterItem item)
    {
        int itemId = item.getSequenceId();
        if(itemId != -1)
        {
            if(itemId == _CurrentSequenceId) //continuing same sequence
            {
                if((Time.time - _LastSequenceItemHitTime <= ITEM_HIT_SEQUENCE_INTERVAL_SECS))
                {
                    _CurrentSequenceHitCount++;
                    if(_CurrentSequenceHitCount == _CurrentSequenceNumItemsTotal)
                    {
                        //bonus!
                        CoreGameController.getInstance().incBoostMeter(_CurrentSequenceNumItemsTotal * SEQUENCE_BONUS_MODIFIER_PER_ITEM);
                        EffectsManager.getInstance().createSpinningTextEffect(item.transform.position,
                            string.Empty, new Color(0,1,0), false, null);
                    }
                    else 
                    {
                        _LastSequenceItemHitTime = Time.time;
                        _CurrentSequenceId = itemId;
                        return;
                    }
                }
                else  //take too long. didnt finish sequence
                {
                    // A late hit only cancels; it does not start a new streak from this item.
                    cancelSequence();
                    return;
                }
            }
            else //new id started or restarted the current one.
            {
                int count = getNumItemsInSequence(itemId, true);
                if(count != -1)
                {
                    startNewStreak(itemId, count);
                }
                else
                {
                    cancelSequence();
                }
            }
        }
        else
        {
            cancelSequence();
        }
    }

    private void cancelSequence()
    {
        _CurrentSequenceHitCount = 0;
        _CurrentSequenceNumItemsTotal = -1;
        _LastSequenceItemHitTime = -1;
        _CurrentSequenceId = -1;
    }

    private void startNewStreak(int itemId, int numItemsInSequenceTotal)
    {
        _CurrentSequenceId = itemId;
        _CurrentSequenceHitCount = 1;
        _CurrentSequenceNumItemsTotal = numItemsInSequenceTotal;
        _LastSequenceItemHitTime = Time.time;


    }

    /// <summary>
    /// For each Active item a camera can see, advances its sprite one frame once
    /// COIN_ANIM_TIME_SECS of epoch time has passed, wrapping by modulo, e.g. index 3 of 4 sprites
    /// goes to 0.
    /// </summary>
    public void manualFixedUpdate(CarController carController)
    {
        Vector3 carPos = carController.getPosition();
        float carVelocity = carController.getVelocity().magnitude;
        float magnetDistance = carController.getMagnetDistance();
        double timeSecsNow = SMUtils.getTimeSinceEpochSecs();
        int coinSpriteIndex;
        bool moveCoins = false;
        foreach (BoosterItem item in _BoosterItemList)
        {
            if (item.isState(BoosterController.State.Active) && item.isVisible())
            {
                if (timeSecsNow - item.getSpriteChangeTime() >= COIN_ANIM_TIME_SECS)
                {
                    coinSpriteIndex = (item.getSpriteIndex() + 1) % _CoinSprites.Count;
                    item.setSprite(_CoinSprites[coinSpriteIndex], coinSpriteIndex, timeSecsNow);
                }

                // Items of any id inside the magnet distance move toward the car by carVelocity ×
                // deltaTime × 1.5, e.g. 10 × 0.02 × 1.5 = 0.3 units this call.
                Vector3 distanceFromCar = carPos - item.transform.position;
                if (distanceFromCar.magnitude <= magnetDistance)
                {
                    moveCoins = true;
                    distanceFromCar.Normalize();
                    distanceFromCar *= carVelocity * Time.deltaTime * 1.5f;
                    item.transform.position += distanceFromCar;
                }
            }
        }

        // The car's magnet flag is on only while this call pulled at least one item.
        carController.setMagnetEnabled(moveCoins);
    }

    /// <summary>
    /// None is an item's value before its first setState, so that first call always takes effect.
    /// </summary>
    public enum State
    {
        None,
        Active,
        Deactive
    }
}
