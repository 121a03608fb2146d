/*
 * Runs a level's booster pickups. init stores the item list and subscribes to each item's
 * collision event, and each collision is dispatched by the item's string id. Nitro hits also feed
 * a streak tracker that adds a boost-meter bonus when every item sharing a sequence id is hit with
 * at most 0.5 s between hits. Magnet and speed boosts are timed coroutines with reference counts.
 * manualFixedUpdate is driven from outside; it animates coin sprites and pulls nearby items toward
 * the car, and needs init to have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelnoRo;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.Assertions;

public class BoosterController : MonoBehaviour
{
    public const string ANIM_BOOST_BOMB_BOOL = "Bomb";

    public const string BOOST_BOMB = "Bomb";
    public const string BOOST_MAGNET = "Magnet";
    public const string BOOST_SPEED = "Speed";
    public const string BOOST_RANDOM = "Random";
    public const string BOOST_NITRO = "Nitro";
    public const string BOOST_COIN = "Coin";

    public const float COIN_ANIM_TIME_SECS = 0.08f;
    public const float ITEM_HIT_SEQUENCE_INTERVAL_SECS = 0.5f;
    public const float SEQUENCE_BONUS_MODIFIER_PER_ITEM = 0.75f;

	public enum State {
		None,
		Active,
		Deactive
	};

	private List<BoosterItem> _BoosterItemList;
    
    /// <summary>
    /// Streak state; -1 in the id, total and time means no streak is running.
    /// </summary>
    private int _CurrentSequenceId;
    private int _CurrentSequenceHitCount;
    private int _CurrentSequenceNumItemsTotal;
    private float _LastSequenceItemHitTime;
    
    [Header("Coins")]
    public List<Sprite> _CoinSprites;

    /// <summary>
    /// Counts magnet coroutines still running; originals are captured only when it goes from 0 to 1
    /// and restored only when it returns to 0, and speed boosts count the same way.
    /// </summary>
    private int _MagnetBoostCount;
    private float _MagnetOrignalDistance;
    private float _MagnetOrignalSpeed;
    private int _SpeedBoostCount;

    /// <summary>
    /// The first pass, with restarting false, makes each item record its current position as its
    /// start; resetItems then moves it back there and activates it.
    /// </summary>
    public void init(List<BoosterItem> items) {
        _BoosterItemList = items;
        
        // subscribe to item events and init them
        foreach(BoosterItem item in _BoosterItemList) {
	        item._OnCarBoosterItemCollisionCallback += onCarBoosterItemCollision;
	        item.init(false, getInitSprite(item._Id));
        }
        
        resetItems();
    }

    /// <summary>
    /// Restarts the items: each returns to its start position, is shown and made collidable, and
    /// any half-finished streak is dropped.
    /// </summary>
    public void resetItems() {
		// re-init all booster items (since it may have got removed) and set the state to active
		foreach (BoosterItem item in _BoosterItemList) {
            item.init(true, getInitSprite(item._Id));
			item.setState (State.Active);
		}
		
		cancelSequence();
    }

    // currently hardcoded because coins is the only sprite we animate
	public Sprite getInitSprite(string itemId) {

	    if (itemId == BOOST_COIN) {
		    return _CoinSprites[0];
	    }

		return _CoinSprites[0];
	}

    /// <summary>
    /// BoosterItem calls this before deactivating itself, so the hit item is still Active while
    /// these handlers run.
    /// </summary>
    void onCarBoosterItemCollision(BoosterItem item, Transform car) {
        string itemId = item._Id;

        if (itemId == BOOST_NITRO) {
			onNitroCollected(item);
		}
        else if (itemId == BOOST_BOMB) {
			BombExplode(item);
	    }
        else if (itemId == BOOST_MAGNET) {
			StartCoroutine(MagnetBoost(car));
        }
        else if (itemId == BOOST_SPEED) {
	        StartCoroutine(SpeedBoost(car));
	    }
        else if (itemId == BOOST_COIN) {
			onCoinCollected(item);
        }
        else if (itemId == BOOST_RANDOM) {
	    }
    }

    void onNitroCollected(BoosterItem item) {
        CoreGameController cgc = CoreGameController.getInstance();
    
		cgc.incBoostMeter(1);
		
		onItemHitCheckSequence(item);
    }

    void onCoinCollected(BoosterItem item) {
        CoreGameController cgc = CoreGameController.getInstance();
		cgc.incCoinsCollected();
    }
    
    // increase the fireness of their magnet a little based on existing stats
    IEnumerator MagnetBoost(Transform car) {
		CarModel carModelScript = car.GetComponent<CarModel>();
		CarData carData = CarConfig.getInstance().getCarData(carModelScript._CarID);
        
        // Capturing base values only for the first active boost stops a second pickup from
        // compounding: with base distance 2, two overlapping magnets both set 6, not 18.
        if (_MagnetBoostCount == 0) {
            _MagnetOrignalDistance = carData._MagnetDistance;
            _MagnetOrignalSpeed = carData._MagnetSpeed;
        }
        _MagnetBoostCount++;

        carData._MagnetDistance = _MagnetOrignalDistance * 3.0f;
        carData._MagnetSpeed = _MagnetOrignalSpeed * 1.5f;

        yield return new WaitForSeconds(5f);

        _MagnetBoostCount--;
        if (_MagnetBoostCount == 0) {
            carData._MagnetDistance = _MagnetOrignalDistance;
            carData._MagnetSpeed = _MagnetOrignalSpeed;
        }
    }

    // increase their speed a little bit
    IEnumerator SpeedBoost(Transform car) {
		CoreGameController cgc = CoreGameController.getInstance();
		
        _SpeedBoostCount++;
        cgc.setCarSpeedBoost(true);
       
        yield return new WaitForSeconds(3f);
        
        _SpeedBoostCount--;
        if (_SpeedBoostCount == 0) {
            cgc.setCarSpeedBoost(false);
        }
    }

    /// <summary>
    /// BoosterItem does not deactivate a bomb on hit, so only this Animator flag reacts.
    /// </summary>
    void BombExplode(BoosterItem item) {
        Animator animator = item.GetComponent<Animator>();
        animator.SetBool(ANIM_BOOST_BOMB_BOOL, true);
    }
    
	// int because we return "-1" if the sequence is broken
	int getNumItemsInSequence(int id, bool checkAllActive) {
		int totalItemsInSequence = 0;
		foreach(BoosterItem item in _BoosterItemList) {
			if (item._SequenceId == id) {
				if (checkAllActive && !item.isState(State.Active)) {
					// sequence is broken because one of that id is inactive
					return -1;
				}
				totalItemsInSequence++;
			}
		}
		return totalItemsInSequence;
	}

	public int getCurrentSequenceId() {
		return _CurrentSequenceId;
	}
	
	// might not be needed since this is implied when the user hits a new item
	void updateSequenceTime() {
        if (_CurrentSequenceId != -1 && Time.time - _LastSequenceItemHitTime > ITEM_HIT_SEQUENCE_INTERVAL_SECS) {
		    cancelSequence();
	    }
	}

	void onItemHitCheckSequence(BoosterItem item) {
	
		int itemSequenceId = item.getSequenceId();
		// Testing for -1 first also keeps items outside any sequence from matching the -1 that
		// cancelSequence stores.
		bool sequenceValid = itemSequenceId != -1;
		
		if (sequenceValid) {
			
			if (itemSequenceId == _CurrentSequenceId) {
				// continuing current streak, make sure it is within time limits
				
				bool withinTime = Time.time - _LastSequenceItemHitTime <= ITEM_HIT_SEQUENCE_INTERVAL_SECS;
				
				// The gap is measured from the previous hit: hits at 1.0 s and 1.4 s continue; a
				// hit at 1.6 s after 1.0 s cancels.
				if (withinTime) {
					_CurrentSequenceHitCount++;
					
					// streak completed
					if (_CurrentSequenceHitCount == _CurrentSequenceNumItemsTotal) {
                        // For example, a 4-item sequence adds 4 * 0.75 = 3 on top of the 1 each
                        // nitro already gave.
                        CoreGameController.getInstance().incBoostMeter(_CurrentSequenceNumItemsTotal * SEQUENCE_BONUS_MODIFIER_PER_ITEM);
	
						// add pretty text
						EffectsManager.getInstance().createSpinningTextEffect(item.transform.position, string.Empty, new Color(0, 1, 0), false);
					}
					else {
						// we progressed in the sequence, which is still valid
						_LastSequenceItemHitTime = Time.time;
						_CurrentSequenceId = itemSequenceId;
					}
				}
				else {
				    cancelSequence();
				}
			}
			else {
				
				// check for new streak (this checks all)
				int sequenceTotal = getNumItemsInSequence(itemSequenceId, true);
				
				// If an item of the new sequence is no longer Active, the sequence can't be
				// completed, so streak state is cleared instead.
				bool foundNewStreak = sequenceTotal != -1;
				
				if (foundNewStreak) {
					startNewStreak(itemSequenceId, sequenceTotal);
				}
				else {
				    cancelSequence(); 
				}
				
			}
		}
		else {
		    cancelSequence(); 
		}
		
	}

	void cancelSequence() {
		_CurrentSequenceHitCount = 0;
		_CurrentSequenceNumItemsTotal = -1;
		_LastSequenceItemHitTime = -1;
		_CurrentSequenceId = -1;
	}

	void startNewStreak(int itemId, int numItemsInSequenceTotal) {
		_CurrentSequenceId = itemId;
		// Starts at 1 because the item that opened the streak counts toward the total.
		_CurrentSequenceHitCount = 1;
		_CurrentSequenceNumItemsTotal = numItemsInSequenceTotal;
		_LastSequenceItemHitTime = Time.time;
	}
	
	public void manualFixedUpdate(CarController carController) {
		
	    Vector3 carPosition = carController.getPosition();
		float carVelocity = carController.getVelocity().magnitude;
		float carMagnetDist = carController.getMagnetDistance();
		
        // Coin frame timing uses epoch seconds, while movement below uses Time.deltaTime.
        double timeSecs = SMUtils.getTimeSinceEpochSecs();

		// magnetically pull in coins
        bool doingMagnet = false;
        
		foreach (BoosterItem item in _BoosterItemList) {
			if (item.isState (State.Active) && item.isVisible ()) {

				// animate coins
			    if (timeSecs - item.getSpriteChangeTime() >= COIN_ANIM_TIME_SECS) {
			        // Frames wrap: with 3 sprites, index 2 becomes (2 + 1) % 3 = 0, and each item
			        // keeps its own index and timestamp.
			        int nextIndex = (item.getSpriteIndex() + 1) % _CoinSprites.Count;
			        item.setSprite(_CoinSprites[nextIndex], nextIndex, timeSecs);
			    }
			    
				Vector3 deltaPos = carPosition - item.transform.position;
				float dist = deltaPos.magnitude;

				if (dist <= carMagnetDist) {
					doingMagnet = true;
					
					deltaPos.Normalize ();
					// Moves the item 1.5 times the car's per-frame travel: at speed 10 and
					// deltaTime 0.02 that is 0.3 units.
					deltaPos *= carVelocity * Time.deltaTime * 1.5f;
					item.transform.position += deltaPos;
				}
			}
		}

		carController.setMagnetEnabled(doingMagnet);
	}
}
