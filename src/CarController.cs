/*
 * Controls a top-down 2D car through its Rigidbody2D, with an outside controller calling
 * manualUpdate once per frame and manualFixedUpdate once per physics step. manualUpdate applies
 * the drift skew to the sprite, turns touch or arrow-key input into a direction and periodically
 * saves an on-road pose for respawning. manualFixedUpdate then applies destructible slowdown,
 * steering torque, the drift impulse and forward propulsion in that order, using flags such as
 * _WasDrifting that one step leaves for the next. Trigger callbacks switch the car between road,
 * off-road and special ground surfaces, each changing drag, drift handling and sounds. A crash
 * hides and freezes the car, and a coroutine puts it back at a spawn point or saved pose, while
 * setState freezes the body in pause-like states and restores its motion afterwards.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
/*
**  class CarController
*/
public class CarController : MonoBehaviour
{
    //-------------------------------------------------------------------------
    // CONSTANTS
    //
    public static float BUG_TRAIL_SKID_DURATION = 0.5f;			// time skidmarks take to fade in seconds
    public static float BUG_TRAIL_SKID_ALPHA_THRESHOLD = 0.5f;	// placing an alpha threshold on the bug trail effect to display skidmarks after

    /// <summary>
    /// getSpeedMPH and getMaxSpeedMPH multiply by this and truncate to int, so a speed of 10.5
    /// units reads as (int)94.5 = 94.
    /// </summary>
    public static float MPH_MOD = 9;		// convert internal speed to a 'mph' value to assure fun scores for players :)

    /// <summary>
    /// Values held in _Direction and _LastDirection; DIR_NONE means no steering input, in which
    /// case updateTurning applies no torque and updateVelocity only accelerates.
    /// </summary>
    public const int DIR_NONE = 0;
    public const int DIR_LEFT = 1;
    public const int DIR_RIGHT = 2;

    /// <summary>
    /// ActivateGroundType reports TRIGGER_ENTER when a ground type takes effect and TRIGGER_EXIT
    /// when it is removed, passing the ground type id to the comic text controller.
    /// </summary>
    public enum TriggerStatus
    {
        TRIGGER_ENTER,
        TRIGGER_STAY,
        TRIGGER_EXIT
    }

    /// <summary>
    /// Any value other than None makes setDirectionTouched return before reading input, so
    /// _Direction keeps whatever it last held; Awake starts tutorial levels in Straight.
    /// </summary>
    public enum AutoDriveState
    {
        None = 0,
        Straight,
        LeftRoute,
        RightRoute
    }

    /// <summary>
    /// Seconds delayDisableMagnet waits before destroying the magnet effect; re-enabling the magnet
    /// within this window stops that coroutine and keeps the existing effect.
    /// </summary>
    public const float MAGNET_DISABLE_DELAY = 0.4f;
    
    /// <summary>
    /// levelCompleteSlowdownCar adds the current speed divided by this to the body's drag, so a car
    /// moving at 8 units gets 0.8 extra drag.
    /// </summary>
    public const float LEVEL_COMPLETE_DRAG_MOD = 10;
    public const string ANIM_CAR_TURNING_BOOL = "turning";
    /// <summary>
    /// Animator trigger fired on _CarParentAnimator when ComboSpeedBoost starts.
    /// </summary>
    public const string ANIM_CAR_SPEED_UP_TRIGGER = "CarSpeedUpTrigger";
    /// <summary>
    /// World-space drop that updateCarShadow applies to the shadow's y position relative to the car
    /// sprite.
    /// </summary>
    public const float SHADOW_OFFSET_Y = 0.08f;

    /// <summary>
    /// Angular velocity, in degrees per second, at which updateTurnSprite swaps to the left-turn
    /// sprite (at or above +19) or the right-turn sprite (at or below -19); between those the
    /// straight sprite is shown.
    /// </summary>
    public const float CAR_TURN_IMG_THRESHOLD = 19.0f;

    public const int OBSTCALE_HIT_BOUNCE_FORCE = 700;

    /// <summary>
    /// applyRubberBanding compares the ghost's maximum position difference against this with &lt;=,
    /// so at 0 the speed bonus applies only when that difference is zero or negative.
    /// </summary>
    public const float RUBBER_BANDING_THRESHOLD_DISTANCE = 0.0f;
    /// <summary>
    /// Added to the top speed while rubber banding applies; a top speed of 10 becomes 10.5.
    /// </summary>
    public const float RUBBER_BANDING_TOP_SPEED_MAX_INC = 0.5f;

    /// <summary>
    /// While boosting, getCurrentAcceleration and getCurrentMaxSpeed take the larger of these boost
    /// values and the car's own, so a boost never lowers either.
    /// </summary>
    public const float BOOST_ACCELERATION = 70;
    public const float BOOST_MAX_SPEED = 16;
    /// <summary>
    /// ComboSpeedBoost waits this long before clearing _Boosting.
    /// </summary>
    public const float BOOST_SPEED_TIME = 2;		// boost lasts 2 second

    public const float OUT_OF_FUEL_VELOCITY_THRESHOLD = 0.3f;
    public const float OUT_OF_FUEL_DRAG_INC = 0.01f;

    /// <summary>
    /// replaceCarPostCrash waits this minus _RecoveryTimeDec, floored at 0; a recovery upgrade
    /// total of 0.3 leaves a 0.7 second wait, and 1.2 leaves no wait at all.
    /// </summary>
    public const float REPLACE_CAR_TIME = 1.0f;		// time it takes in seconds once the car is caught in vacuum to place car back in world
    /// <summary>
    /// manualUpdate adds frame time to _ReplaceSaveTimeElapsed and calls saveCarReplacementValues
    /// once it reaches this value; the timer resets only when a save is accepted.
    /// </summary>
    public const float REPLACE_SAVE_TIME_SECS = 1.5f; // save every x seconds
    /// <summary>
    /// If a crash comes less than this long after the latest save, replaceCarPostCrash falls back
    /// to the save before it; levelCompleteSlowdownCar also uses this value as its delay.
    /// </summary>
    public const float REPLACE_SAVE_TIME_DELAY_SECS = 0.75f; // restore car from the last save delay seconds before the car was destroyed

    public const string Y_BRANCH_STRAIGHT_TWEEN_NAME = "YBranchStraightTween";
    public const string Y_BRANCH_STRAIGHT_PATH_NAME = "YBranchStraightPath";
    public const float Y_BRANCH_STRAIGHT_TWEEN_TIME = 2.5f;

    public const string Y_BRANCH_LEFT_TWEEN_NAME = "YBranchLeftTween";
    public const string Y_BRANCH_LEFT_PATH_NAME = "YBranchLeftPath";
    public const float Y_BRANCH_LEFT_TWEEN_TIME = 3f;

    public const string Y_BRANCH_RIGHT_TWEEN_NAME = "YBranchRightTween";
    public const string Y_BRANCH_RIGHT_PATH_NAME = "YBranchRightPath";
    public const float Y_BRANCH_RIGHT_TWEEN_TIME = 3f;

    /// <summary>
    /// Named so ActivateRoad and ActivateGroundType can stop the drag ramps started by
    /// ActivateOffroad with iTween.StopByName; a running ramp's onupdate would otherwise keep
    /// overwriting the drag they set.
    /// </summary>
    public const string OFFROAD_LINEAR_DRAG_TWEEN = "OffRoadLinearDragTween";
    public const string OFFROAD_ANGULAR_DRAG_TWEEN = "OffRoadAngularDragTween";

    /// <summary>
    /// A second press in the same direction within this many seconds of the previous press counts
    /// as a double tap; getDirection also uses it as a ±0.25 dead zone on the slider value.
    /// </summary>
    private const float DOUBLE_TAP_TIME_INTERVAL_SECS = 0.25f;

    // It is recommeneded that public members are declared here.
    // In addition the ideal is to not reference public/global data outside of this class
    // If a class needs to know something about this state key's behaviour 
    // consider singleton functions rather than a public member within this class.
    private Vector2 _StartPos;
    /// <summary>
    /// _StartPos and this rotation are captured in Awake and written back by resetCar, which also
    /// zeroes linear velocity.
    /// </summary>
    private Quaternion _StartRot;

    private Vector2 _StartTurnPos;

    /// <summary>
    /// Visual child of the car; updateView rotates it locally by _DriftSpriteAngle so the drift
    /// skew is shown without turning the physics body.
    /// </summary>
    public Transform _CarSprite;
    private SpriteRenderer _CarSpriteRenderer; // might need to rename this as the default for the car

    /// <summary>
    /// Shadow child whose sprite, scale and rotation updateCarShadow copies from _CarSprite every
    /// frame, offset down by SHADOW_OFFSET_Y.
    /// </summary>
    public Transform _CarShadowTrans;
    private SpriteRenderer _CarShadowRenderer; // might need to rename this as the default for the car

    /// <summary>
    /// Every force, torque and impulse in this class goes through this body; it is made kinematic
    /// while the car is crashed or in a pause-like state.
    /// </summary>
    private Rigidbody2D _CarBody;
    private Transform _CarTransform;

    public Animator _CarParentAnimator;

    public GameObject _LeftWheelObject;
    public GameObject _RightWheelObject;
    public ParticleController _ParticleController;

    /// <summary>
    /// Cleared by startDriftMode and set once the skid comic text has fired, limiting that text to
    /// one showing per drift.
    /// </summary>
    private bool _SkidTextTriggered;

    /// <summary>
    /// Sideways speed the car must reach during drift mode before updateDrift shows the skid text
    /// and plays the skid sound.
    /// </summary>
    public float _SkidTextTurnThereshold = 1.1f;

    //-----------------Pitch Shift---------------------------
    public bool _PitchShiftsOn = true;
    /// <summary>
    /// When true, updateAudio plays only the high rev loop with pitch scaled by speed and uses
    /// _GearShiftsUpActive and _GearShiftsDownActive for gear clicks; when false it switches
    /// between idle, low and high loops.
    /// </summary>
    public bool _OnlyPitchShift;

    /// <summary>
    /// Enables gear clicks in the three-loop mode: on moving between the low and high loops and on
    /// crossing any proportion listed in _LowThresholds or _HighThresholds.
    /// </summary>
    public bool _GearShiftsOn;
    public bool _GearShiftsUpActive;
    public bool _GearShiftsDownActive = true;

    /// <summary>
    /// Upper end of the pitch range: a band proportion of 0 gives pitch 1 and 1 gives this value,
    /// so 0.5 gives 1.25 with the default.
    /// </summary>
    public float _MaxPitchShift = 1.5f;
    /// <summary>
    /// Speed fractions (speed divided by current top speed) that split the idle, low and high rev
    /// bands; the defaults put 0.1 to 0.6 in the low band.
    /// </summary>
    public float _LowRevSpeedThreshold = 0.1f;
    public float _HighRevSpeedThreshold = 0.6f;

    /// <summary>
    /// Previous speed fraction in single-loop mode; a gear click plays when the fraction crosses a
    /// rev threshold between two calls of updateAudio.
    /// </summary>
    public float _OldScaledVelocityMag;

    /// <summary>
    /// Proportions within the low band (0 to 1) whose crossing in either direction plays a gear
    /// click; _HighThresholds does the same for the high band.
    /// </summary>
    public List<float> _LowThresholds;
    public List<float> _HighThresholds;
    /// <summary>
    /// Last band proportions seen by updateAudio, compared against the threshold lists on the next
    /// call; explodeCar zeroes both.
    /// </summary>
    private float _OldProportionOfLowThreshold;
    private float _OldProportionOfHighThreshold;

    private bool _DoubleTap;
    private float _DoubleTapTime;
    /// <summary>
    /// Previous press time and direction; the next press in the same direction within
    /// DOUBLE_TAP_TIME_INTERVAL_SECS is a double tap, which starts drift mode when
    /// _DoubleTapDriftEnabled is set.
    /// </summary>
    private float _LastTapTime;
    private int _LastTapDirection;

    //---------- CAR VALUES----------
    //------------------------------
    private CarData _CarData;
	/// <summary>
	/// _CarData holds the tuning values loaded from CarConfig with the owned upgrades added by
	/// SetUpgrades; _CarModel supplies the car id and the straight, left and right sprites.
	/// </summary>
	private CarModel _CarModel;

    /// <summary>
    /// Extra torque that builds by _TorqueInc per physics step while one direction is held, capped
    /// so base plus extra stays at or under _TorqueMax; cleared on release, on a direction change,
    /// at a new drift and on a snap ground-type restore.
    /// </summary>
    private float _TorqueIncCurrent;

    private float _OutOfFuelDragTotal;

    /// <summary>
    /// Set from input by setDirectionTouched each frame.
    /// </summary>
    private int _Direction;
    /// <summary>
    /// Direction at the end of the previous updateTurning; comparing it with _Direction decides
    /// whether the torque ramp continues and whether spin is zeroed on a reversal.
    /// </summary>
    private int _LastDirection;

    /// <summary>
    /// Latched true once the car drops below _TurnSlowdownThreshold and cleared when forward speed
    /// reaches that threshold again; starts true in Awake.
    /// </summary>
    private bool _WasDrivingSlowly;

    /// <summary>
    /// Turns on the wrong-way and off-road countdown in checkIsDrivingBadly; set from outside
    /// through setWarningCheck.
    /// </summary>
    private bool _WarningCheck;

    /// <summary>
    /// True while the warning check is on and the car is off-road or facing the wrong way.
    /// </summary>
    private bool _IsDrivingBadly;
	/// <summary>
	/// Seconds left on the countdown for display, or -1 when none has run since the last reset.
	/// </summary>
	private float _SecondsTillBadDrivingReset;
    /// <summary>
    /// Wall-clock deadline five seconds after bad driving begins; reaching it while still driving
    /// badly explodes the car. Null when no countdown runs.
    /// </summary>
    private DateTime? _TimeForReset;
    /// <summary>
    /// Remaining countdown held by setState while paused, since the DateTime deadline would
    /// otherwise keep running through the pause.
    /// </summary>
    private TimeSpan? _TSUntilReset;

    /// <summary>
    /// Drift started by a double tap or by sliding past the lateral threshold; updateDrift cancels
    /// it once _DriftResetTimeSecs pass after _DriftStartTime, which steering input keeps
    /// refreshing.
    /// </summary>
    private bool _DriftMode;
    private int _DriftDirection;
    /// <summary>
    /// True when the last updateDrift ran its drift branch; updateTurning, updateVelocity and
    /// showSkidmarks read it during the following step.
    /// </summary>
    private bool _WasDrifting;
    /// <summary>
    /// Game time from getTime when drift mode started or when steering was last held during it.
    /// </summary>
    private float _DriftStartTime;
    /// <summary>
    /// Share of the lateral cancel given back while drifting, recomputed each step from
    /// _DriftEaseOutFactor divided by the slide size.
    /// </summary>
    private float _DriftEaseOutIncCurrent;
    private float _DriftLateralPercentCurrent;
    /// <summary>
    /// Local z rotation in degrees applied to the car sprite; moves toward a target while drifting
    /// and eases back to 0 afterwards.
    /// </summary>
    private float _DriftSpriteAngle;
    private float _LastDriftSpriteAngle;

    //Drift upgrades
    private float _DriftThresholdLateralCurrent;
    private float _DriftThresholdLateralCurrentInc;
    /// <summary>
    /// Fraction of the lateral impulse size returned as a forward impulse while steering during a
    /// drift.
    /// </summary>
    private float _DriftPercentForwardCurrent;
    private float _DriftPercentForwardCurrentDec;
    /// <summary>
    /// Fraction of sideways velocity removed per step while drifting, before the ease-out share is
    /// given back.
    /// </summary>
    private float _DriftPercentLateralCurrent;
    private float _DriftPercentLateralCurrentDec;
	/// <summary>
	/// Base steering torque; ground types raise it by their slide percentage, and it returns to
	/// _TorqueStart on leaving them.
	/// </summary>
	private float _TorqueStartCurrent;

    /// <summary>
    /// Top speed and acceleration before boost and rubber banding, copied from the upgraded
    /// _CarData in Awake.
    /// </summary>
    private float _SpeedMaxCurrent;
    private float _AccelerationMaxCurrent;
    //------------ END-----------

    //----------------------

    public AudioHolder _Audioholder; 

    //The car will play his own noise for the moment
    private AudioSource _CrashSFX;
    private AudioSource _SkidSFX;

    /// <summary>
    /// Last state passed to setState, used to spot transitions into and out of the paused,
    /// level-complete-menu and view-area states.
    /// </summary>
    private CoreGameController.State _State;

    /// <summary>
    /// Body velocity and angular velocity saved on entering a pause-like state and written back
    /// when leaving it.
    /// </summary>
    private Vector2 _PausedVelocity;
    private float _PausedAngualrVelocity;
    //------------------------------

    //boosting so we can't drift flag
    private bool _Boosting;

    /// <summary>
    /// The _On flags record which trigger volumes the car is inside; the matching _Active flags
    /// record whose effects are applied, with a ground type overriding off-road and off-road
    /// overriding road. TrackEdge volumes mark off-road.
    /// </summary>
    private bool _OnRoad;
    public bool _RoadActive;    // If we're on the road and no other state is active
    private bool _OnOffroad;
    private bool _OffroadActive;
    private bool _OnGroundType;
    private bool _GroundTypeActive;
    /// <summary>
    /// Component of the ground volume last entered, or null; read by isActiveGroundType,
    /// GetGroundType and explodeCar.
    /// </summary>
    private GroundTypeItemComponent _ActiveGroundType;
    /// <summary>
    /// True from leaving a ramp until CarLand runs; blocks respawn saves while the car is airborne.
    /// </summary>
    private bool _Jumping;

    /// <summary>
    /// Body drag values at Awake; each surface sets drag relative to these rather than to the
    /// current drag.
    /// </summary>
    private float _LinearDragNormal;
    private float _AngularDragNormal;

    //respawning car stuff
    private Vector3 _PrevReplaceCarPosition;
    private Quaternion _PrevReplaceCarRotation;
    /// <summary>
    /// _ReplaceCarPosition and _ReplaceCarRotation hold the latest accepted pose and the _Prev pair
    /// the one before; they are used when no spawn vertex exists.
    /// </summary>
    private Vector3 _ReplaceCarPosition;
    private Quaternion _ReplaceCarRotation;
    /// <summary>
    /// Point and facing chosen from the spawn vertex at crash time, or IGNORE_VERTEX when there is
    /// no vertex.
    /// </summary>
    private Vector2 _SpawnPosition;
    private Vector2 _SpawnTransformUp;
    /// <summary>
    /// Where the car last entered a TrackEdge volume; off-road and out-of-bounds crashes search for
    /// a spawn point from here.
    /// </summary>
    private Vector2 _SpawnOffroadPosition;
    /// <summary>
    /// True from explodeCar until the car is put back; while set, trigger entries, bounds checks,
    /// bad-driving checks and pose saves are skipped.
    /// </summary>
    private bool _ReplacingCarPostCrash;
    private float _ReplaceSaveTimeElapsed;

    private GameObject _MagnetEffect;
    /// <summary>
    /// Non-null while a delayed disable is pending, which both blocks duplicate scheduling and lets
    /// setMagnetEnabled(true) cancel it.
    /// </summary>
    private IEnumerator _DelayDisableMagnetEnumerator;

    // For controlling the rotation of the car as it moves during a tween
    private Vector3 _CarTweenPrevPosition;

    /// <summary>
    /// Filled by onCarDestructibleItemCollision and drained by updateCarDestructibleItemsHit in the
    /// next physics step.
    /// </summary>
    private List<DestructibleLevelItem> _DestructiblesHitLastTimestep;

    private CarController.AutoDriveState _AutoDriveState;
    /// <summary>
    /// Rev loop id last chosen in three-loop mode; pitch is set on it, and moving from high to low
    /// or into high from another band plays a gear click.
    /// </summary>
    public string _ActiveRevSFX = "ID_ACCEL_IDLE";

    // Use this for initialization
    void Awake()
    {
        // Caches components and tuning, resets the surface and drift flags, then copies the
        // upgraded _CarData values into the *Current fields; SetUpgrades runs before those copies
        // so upgrades reach speed, acceleration and steering torque.
        _CarTransform = transform;
        _CarBody  = _CarTransform.GetComponent<Rigidbody2D>();

        _CarModel = GetComponent<CarModel>();
		// The CarModel on this same object picks which car's data CarConfig returns.
		_CarData = SMUtils.Clone( CarConfig.getInstance().getCarData( _CarModel._CarID ));

        // 10/03/14 Added in since all child gameobjects are inactive on awake
        AudioManager.getInstance().registerAudioHolder(_Audioholder);

        // Begins true so the turn-slowdown latch in manualFixedUpdate starts set.
        _WasDrivingSlowly = true;
        _Direction = DIR_NONE;

        _DriftMode = false;
        _DriftDirection = DIR_NONE;
        _WasDrifting = false;

        _Boosting = false;

        _OnRoad = true;
        _RoadActive = true;
        _OnOffroad = false;
        _OffroadActive = false;
        _OnGroundType = false;
        _GroundTypeActive = false;

        // Puts the countdown fields at their idle values.
        resetDrivingBadly();

        _CarSpriteRenderer = _CarSprite.GetComponent<SpriteRenderer>();
        _CarSpriteRenderer.sprite = _CarModel.getSelectedStraightSprite();

        _CarShadowRenderer = _CarShadowTrans.GetComponent<SpriteRenderer>();
        // The sprite is assigned first because updateCarShadow copies it to the shadow.
        updateCarShadow();

        _StartPos = (Vector2) transform.position;
        _StartRot = transform.rotation;
        // Off-road respawns search from the start point until the car first enters a TrackEdge
        // volume.
        _SpawnOffroadPosition = _StartPos;

        SetUpgrades();

		_TorqueStartCurrent = _CarData._TorqueStart;

        _SpeedMaxCurrent = _CarData._SpeedStart;
        _AccelerationMaxCurrent = _CarData._AccelerationStart;

        _DriftThresholdLateralCurrent  = _CarData._DriftThresholdLateralStart;
        _DriftPercentLateralCurrent    = _CarData._DriftPercentLateralStart;
        _DriftPercentForwardCurrent    = _CarData._DriftPercentForwardStart;

        _DriftSpriteAngle = 0;

        _OutOfFuelDragTotal = 0;

        // Baselines for every later surface change to drag.
        _LinearDragNormal = _CarBody.drag;
        _AngularDragNormal = _CarBody.angularDrag;

        // Tutorial levels start auto-driving straight, which makes setDirectionTouched ignore
        // input; the null check covers a missing game controller.
        if( CoreGameController.getInstance() != null && CoreGameController.getInstance().isTutorialLevel() )
        {
            _AutoDriveState = AutoDriveState.Straight;
        }
        else
        {
            _AutoDriveState = AutoDriveState.None;
        }
        
        _DestructiblesHitLastTimestep = new List<DestructibleLevelItem>();
    }

    void Start()
    {
        // With initialising true both saved slots get the current pose, so a crash before the
        // first periodic save can still fall back to it.
        saveCarReplacementValues(true);
    }

    /// <summary>
    /// For each upgrade on this car, profile level n (0 when not owned) adds _Values[n-1] to the
    /// matching stat; engine level 2 with values {0.5, 1.0} adds 1.0 to _SpeedStart. The off-road
    /// upgrade instead replaces _OffRoadDragDelayTime, setting the length of the drag ramp.
    /// </summary>
    private void SetUpgrades()
    {
        foreach( Upgrade upgrade in _CarData._CarUpgrades )
        {
            // Shifts the 1-based level into an index for _Values; a level of 0 gives -1 and is
            // skipped.
            int upgradeIndex = OnlineProfile.getInstance().getUpgradeIndex(upgrade._Id) - 1;

            // Don't set upgrades the player hasn't even got yet...
            if (upgradeIndex >= 0)
            {
                if( upgrade._Type == CarData.UPGRADE_TYPE_ENGINE )
                {
                    _CarData._SpeedStart += upgrade._Values[upgradeIndex];
                }
                else if( upgrade._Type ==  CarData.UPGRADE_TYPE_ACCELERATION )
                {
                    _CarData._AccelerationStart += upgrade._Values[upgradeIndex];
                }
                else if( upgrade._Type == CarData.UPGRADE_TYPE_BRAKE )
                {
                    _CarData._TurnSlowdown += upgrade._Values[upgradeIndex]; 
                }
                else if( upgrade._Type == CarData.UPGRADE_TYPE_MAGNET )
                {
                    _CarData._MagnetDistance += upgrade._Values[upgradeIndex];
                }
                else if( upgrade._Type == CarData.UPGRADE_TYPE_STEERING )
                {
                    _CarData._TorqueStart += upgrade._Values[upgradeIndex];
                }
                else if( upgrade._Type == CarData.UPGRADE_TYPE_OFFROAD )
                {
                    _CarData._OffRoadDragDelayTime = upgrade._Values[upgradeIndex];
                }
                else if( upgrade._Type == CarData.UPGRADE_TYPE_RECOVERY )
                {
                    _CarData._RecoveryTimeDec += upgrade._Values[upgradeIndex];
                }
            }
        }
    }

    /*
     * Only update things that don't require physics calculations here
     */
    public void manualUpdate()
    {
        // Applies the drift angle worked out in the last physics step before new input is read.
        updateView();

        // Don't set direction or save car position when auto-driving to
        // prevent overriding values through gameplay state: Tutorials are
        // when autodriving is used and cars don't drive the same line each
        // time so respawning just looks odd.
        if( !isAutoDriving() )
        {
            setDirectionTouched();

            if( !_ReplacingCarPostCrash )
            {
                // The timer runs only while the car is in play, and since a rejected save leaves
                // it untouched, saves are retried every frame after 1.5 seconds until the car is
                // back on plain ground.
                _ReplaceSaveTimeElapsed += Time.deltaTime;

                if( _ReplaceSaveTimeElapsed >= REPLACE_SAVE_TIME_SECS )
                {
                    saveCarReplacementValues();
                }
            }
        }
    }

    /*
     * Any of the things that rely on physics should go in here
     */
    public void manualFixedUpdate()
    {
        // Latches _WasDrivingSlowly once total speed falls below _TurnSlowdownThreshold; it is
        // cleared further down only when forward speed climbs back to that threshold.
        if( _WasDrivingSlowly == false )
        {
            _WasDrivingSlowly = _CarBody.velocity.magnitude < _CarData._TurnSlowdownThreshold;
        }

        checkIsDrivingBadly();
        updateCarDestructibleItemsHit();

        // Runs before updateDrift, so the drift torque factor uses _WasDrifting from the previous
        // physics step.
        updateTurning();    // This includes drifting

        updateDrift();

        // While the level-complete sequence plays, the car gets no propulsion, speed cap or bounds
        // check and coasts under the drag added by levelCompleteSlowdownCar.
        if( isState( CoreGameController.State.LevelCompletePlaying ) == false )
        {
            updateVelocity();

            if( _WasDrivingSlowly == true )
            {
                // If the velocity magnitude is greater than we need, reset the cars awesome 'speed after turn' mechanic
                if( getForwardVelocity().magnitude >= _CarData._TurnSlowdownThreshold )
                {
                    _WasDrivingSlowly = false;
                }
            }

            checkLevelBounds();
        }
        
        checkAudio();
    }

    /// <summary>
    /// Clears bad-driving state; called from Awake, explodeCar and checkIsDrivingBadly on level
    /// completion, with -1 marking that no countdown is shown.
    /// </summary>
    public void resetDrivingBadly()
    {
        _IsDrivingBadly = false;
        _TimeForReset = null;
        _TSUntilReset = null;
        _SecondsTillBadDrivingReset = -1f;
    }

    /// <summary>
    /// Two z-rotation windows give hysteresis: bad driving starts when the car faces between 120
    /// and 240 degrees and ends only once it leaves 75 to 285. A car at 200 degrees that turns to
    /// 100 stays flagged; at 60 it clears. Being off-road counts as bad at any angle.
    /// </summary>
    private void checkIsDrivingBadly()
    {
        if( isLevelComplete( _State ) )
        {
            resetDrivingBadly();
            return;
        }

        bool isDrivingBadly = false;
        
        if( _WarningCheck && !_ReplacingCarPostCrash )
        {
            if( _OnOffroad )
            {
                isDrivingBadly = true;
            }
            else
            {
                // eulerAngles.z runs from 0 to 360, with 180 meaning the car's up axis points
                // along world down.
                float zRotation = gameObject.transform.eulerAngles.z;

                if( _IsDrivingBadly )
                {
                    isDrivingBadly = zRotation >= 75 && zRotation <= 285;
                }
                else
                {
                    isDrivingBadly = zRotation >= 120 && zRotation <= 240;
                }
            }
        }
        
        if( isDrivingBadly != _IsDrivingBadly )
        {
            _IsDrivingBadly = isDrivingBadly;
        }
        
        // Parsed as (_TimeForReset != null) != _IsDrivingBadly: true when a countdown must start
        // because bad driving just began, or stop because it just ended.
        if( _TimeForReset != null != _IsDrivingBadly )
        {
            if( _IsDrivingBadly )
            {
                // Wall-clock deadline, which is why setState converts it to a remaining TimeSpan
                // during pauses.
                _TimeForReset = DateTime.Now + TimeSpan.FromSeconds( 5 );
            }
            else
            {
                _TimeForReset = null;
            }
        }
        else if( _TimeForReset != null && DateTime.Now >= _TimeForReset )
        {
        	// Reaching the deadline still flagged crashes the car as a non-boundary crash;
        	// explodeCar then clears the bad-driving state.
        	if( _IsDrivingBadly == true )
			{
				explodeCar( false );
            }
           
            _TimeForReset = null;
        }
        
        if( _IsDrivingBadly == true )
        {
            // Remaining seconds for display; 2300 ms left reads as 2.3.
            _SecondsTillBadDrivingReset = (float) ( _TimeForReset - DateTime.Now ).Value.TotalMilliseconds / 1000.0f;
        }
    }

    /// <summary>
    /// Compares world position with the level rectangle; leaving it crashes the car with
    /// hitBoundary true, so the respawn search starts from the last off-road entry point.
    /// </summary>
    void checkLevelBounds()
    {
        // if car is outside the levelRect then explode it
        if( _ReplacingCarPostCrash == false  )
        {
            SMRect rect = CoreGameController.getInstance().getLevelMetadata().getLevelRect();

            if( _CarTransform.position.x < rect.minX || 
                _CarTransform.position.y < rect.minY ||
                _CarTransform.position.x > rect.maxX ||
                _CarTransform.position.y > rect.maxY )
            {
                explodeCar( true );
            }
        }     
    }

    /// <summary>
    /// Hides and freezes the car, clears drift, bad-driving and surface state, marks
    /// _ReplacingCarPostCrash and, unless the level-complete sequence is playing, starts the
    /// respawn coroutine.
    /// </summary>
    void explodeCar( bool hitBoundary = false )
    {
        _CarBody.isKinematic = true;
        _CarSpriteRenderer.enabled = false;
        _CarBody.Sleep();

        _CarShadowRenderer.enabled = false;

        _WasDrifting = false;
        _DriftMode = false;

        resetDrivingBadly();

        CoreGameController.getInstance().onCrash( false , transform.position );

        AudioManager.getInstance().FadeAudio("ID_OFFROAD", true, 0f, 0.5f);
        AudioManager.getInstance().PlaySfx("ID_CRASH", false, false);
        AudioManager.getInstance().StopAudio("ID_ACCEL_IDLE");
        AudioManager.getInstance().StopAudio("ID_ACCEL_LOW");
        AudioManager.getInstance().StopAudio("ID_ACCEL_HIGH");

        // Captured before _OnOffroad is cleared on the next line; a boundary hit is treated like
        // an off-road crash.
        bool wasOffroadDuringCrash = _OnOffroad || hitBoundary;

        _OnOffroad = false;

        // Switches off road and off-road particles and sound; ActivateGroundType with false also
        // starts restoring the drift threshold and torque.
        ActivateRoad( false );
        ActivateOffroad( false );
        if( _ActiveGroundType != null )
        {            
            ActivateGroundType( _ActiveGroundType, false );
            _ActiveGroundType = null;
        }

        _ReplacingCarPostCrash = true;

        // Zeroed so gear-click crossing tests start fresh after the respawn.
        _OldProportionOfLowThreshold = 0;
        _OldProportionOfHighThreshold = 0;

        CoreGameController.getInstance().recordCarVisibilityChangeForGhost();

        // During the level-complete sequence no respawn runs, so the car stays hidden.
        if( !isState( CoreGameController.State.LevelCompletePlaying ) )
        {
            StartCoroutine( replaceCarPostCrash( wasOffroadDuringCrash ) );
        }

        CoreGameController.getInstance().ResetTutorialBoxColliders();
    }

    /// <summary>
    /// Chooses where to put the car back, waits the recovery time, then, if still driving, restores
    /// position, rotation, physics and visibility. A spawn vertex takes priority; without one the
    /// saved pose is used.
    /// </summary>
    IEnumerator replaceCarPostCrash( bool wasOffroadDuringCrash )
    {
        SpawnVertex spawnVertex = CoreGameController.getInstance().getSpawnVertexRoot();

        if( spawnVertex != null )
        {
            Vector2 pos;

            // Off-road and boundary crashes search from the last TrackEdge entry point instead of
            // the crash site.
            if( wasOffroadDuringCrash )
            {
                pos = _SpawnOffroadPosition;
            }
            else
            {
                pos = _CarTransform.position;
            }

            _SpawnPosition = spawnVertex.findClosestSpawnPoint( pos );
            _SpawnTransformUp = spawnVertex.getSpawnTransformUp();
        }
        else
        {
            _SpawnPosition = SpawnVertex.IGNORE_VERTEX;
            _SpawnTransformUp = SpawnVertex.IGNORE_VERTEX;
        }

        // Restore position from before the crash
        if( _ReplaceSaveTimeElapsed < REPLACE_SAVE_TIME_DELAY_SECS )
        {
            // The latest save may come from just before the crash, so a save under 0.75 seconds
            // old is swapped for the previous one, which is at least 1.5 seconds older; a crash
            // 0.4 seconds after a save uses a pose at least 1.9 seconds old.
            _ReplaceCarPosition = _PrevReplaceCarPosition;
            _ReplaceCarRotation = _PrevReplaceCarRotation;
            _ReplaceSaveTimeElapsed = 0;
        }

        // Recovery upgrades shorten the wait; the floor at 0 stops a large upgrade producing a
        // negative time.
        float time = Mathf.Max( 0, REPLACE_CAR_TIME - _CarData._RecoveryTimeDec );

        yield return new WaitForSeconds( time );

        // If the game left the driving state during the wait, the car is not restored and
        // _ReplacingCarPostCrash stays set.
        if( isDriving() )
        {
            if( _SpawnPosition != SpawnVertex.IGNORE_VERTEX )
            {
                _CarTransform.position = _SpawnPosition;
                // Setting up turns the car to face the spawn direction.
                _CarTransform.up = _SpawnTransformUp;
            }
            else
            {
                _CarTransform.position = _ReplaceCarPosition;
                _CarTransform.rotation = _ReplaceCarRotation;
            }

            // Physics resumes from rest, so no motion from before the crash carries over.
            GetComponent<Rigidbody2D>().isKinematic = false;
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;

            _CarSprite.GetComponent<Renderer>().enabled = true;
            _CarShadowRenderer.enabled = true;

            // Recorded a second time so the ghost also shows the car reappearing.
            CoreGameController.getInstance().recordCarVisibilityChangeForGhost();

            _ReplacingCarPostCrash = false;
        }
    }

    /// <summary>
    /// Activation stops the off-road drag ramps, sets drag to the normal values plus the ground's
    /// modifiers, lowers the drift threshold by _DriftThresholdLateralStart times the slide
    /// percentage and raises steering torque by _TorqueStart times the same. Any other call takes
    /// the restore branch.
    /// </summary>
    private void ActivateGroundType( GroundTypeItemComponent gtic, bool activate )
    {
        if( activate && !_ReplacingCarPostCrash )
        {
            iTween.StopByName( gameObject, OFFROAD_LINEAR_DRAG_TWEEN );
            iTween.StopByName( gameObject, OFFROAD_ANGULAR_DRAG_TWEEN );
            _CarBody.drag = _LinearDragNormal + gtic._LinearDragMod;
            _CarBody.angularDrag = _AngularDragNormal + gtic._AngularDragMod;

            // Subtracts from the current value, so entering again before recovery ends compounds;
            // threshold start 2 and slide 0.25 drop it by 0.5 per entry, floored at 0.0001 to keep
            // it positive.
            _DriftThresholdLateralCurrent = Mathf.Max( 0.0001f, _DriftThresholdLateralCurrent - ( _CarData._DriftThresholdLateralStart * gtic._SlideIncreasePercentage ) );
            _TorqueStartCurrent = _TorqueStartCurrent + ( _CarData._TorqueStart * gtic._SlideIncreasePercentage );

            // Comic text and particles appear only while driving.
            if( isDriving() && !_ReplacingCarPostCrash )
            {
                CoreGameController.getInstance().getComicTextController().OnGroundTypeTriggered( TriggerStatus.TRIGGER_ENTER, gtic._GroundTypeID , transform.position, _CarSprite.gameObject );
                _ParticleController.OnGroundTypeTriggered( true , gtic._GroundTypeID );
            }
        }
        else
        {
            // A positive slide percentage is undone gradually over _SlideRecoverTime through
            // SMUtils.IncrementOverTime with setter delegates, or at once when that time is 0 or
            // less. Drag is not reset here; OnTriggerExit2D next activates road or off-road, which
            // sets it.
            if( gtic._SlideIncreasePercentage > 0 )
            {
                if( gtic._SlideRecoverTime > 0 )
                {
                    Action<float> DriftCurrenSetter = delegate( float driftCurrent )
                    {
                        _DriftThresholdLateralCurrent = driftCurrent;
                    };

                    StartCoroutine( SMUtils.IncrementOverTime( DriftCurrenSetter, _DriftThresholdLateralCurrent, _CarData._DriftThresholdLateralStart, gtic._SlideRecoverTime ) );

                    Action<float> TorqueSetter = delegate( float torqueCurrent )
                    {
                        _TorqueStartCurrent = torqueCurrent;
                    };

                    StartCoroutine( SMUtils.IncrementOverTime( TorqueSetter, _TorqueStartCurrent, _CarData._TorqueStart, gtic._SlideRecoverTime ) );
                }
                else
                {
                    // The snap restore also drops any built-up steering torque.
                    _DriftThresholdLateralCurrent = _CarData._DriftThresholdLateralStart;
                    _TorqueStartCurrent = _CarData._TorqueStart;
                    _TorqueIncCurrent  = 0.0f;
                }
            }

            // Exit events go out whether or not the car is driving.
            CoreGameController.getInstance().getComicTextController().OnGroundTypeTriggered( TriggerStatus.TRIGGER_EXIT, gtic._GroundTypeID , transform.position, _CarSprite.gameObject );
            _ParticleController.OnGroundTypeTriggered( false , gtic._GroundTypeID );
        }
    }

    /// <summary>
    /// Activation snaps drag back to normal after stopping the off-road ramps, which would
    /// otherwise keep writing higher drag.
    /// </summary>
    private void ActivateRoad( bool activate )
    {
        if( activate )
        {
            iTween.StopByName( gameObject, OFFROAD_LINEAR_DRAG_TWEEN );
            iTween.StopByName( gameObject, OFFROAD_ANGULAR_DRAG_TWEEN );
            _CarBody.drag = _LinearDragNormal;
            _CarBody.angularDrag = _AngularDragNormal;

            if( isDriving() && !_ReplacingCarPostCrash )
            {
                _ParticleController.OnRoadTriggered( true );
            }
        }
        else
        {
            // Deactivation only stops road particles; drag is left for the next surface to set.
            _ParticleController.OnRoadTriggered( false );
        }
    }

    /// <summary>
    /// Activation ramps linear and angular drag from normal to normal plus the off-road extra over
    /// _OffRoadDragDelayTime; with normal 1, extra 3 and time 0.5, drag reads 2.5 a quarter second
    /// in. Deactivation fades the off-road sound and stops particles but leaves drag alone.
    /// </summary>
    private void ActivateOffroad( bool activate )
    {
        if( activate )
        {
            iTween.ValueTo( gameObject, iTween.Hash(
                "name", OFFROAD_LINEAR_DRAG_TWEEN,
                "from", _LinearDragNormal,
                "to", _LinearDragNormal + _CarData._OffRoadLinearDrag,
                "time", _CarData._OffRoadDragDelayTime,
                "easetype", iTween.EaseType.linear,
                "onupdate", (Action<System.Object>)( ( newDrag ) => {
                        _CarBody.drag = (float)newDrag;
                    })
                ) );

            iTween.ValueTo( gameObject, iTween.Hash(
                "name", OFFROAD_ANGULAR_DRAG_TWEEN,
                "from", _AngularDragNormal,
                "to", _AngularDragNormal + _CarData._OffRoadAngularDrag,
                "time", _CarData._OffRoadDragDelayTime,
                "easetype", iTween.EaseType.linear,
                "onupdate", (Action<System.Object>)( ( newDrag ) => {
                        _CarBody.angularDrag = (float)newDrag;
                    })
                ) );

            // The looping off-road sound plays only in the Playing state; otherwise it is faded
            // out.
            if(CoreGameController.getInstance().isState(CoreGameController.State.Playing)) 
            {            
                AudioManager.getInstance().PlaySfx("ID_OFFROAD", true, true);
            }
            else {
                AudioManager.getInstance().FadeAudio("ID_OFFROAD", true, 0f, 0.5f);
            }
            
            if( isDriving() && !_ReplacingCarPostCrash )
            {
                _ParticleController.OnOffroadTriggered( true );
            }
        }
        else
        {
            AudioManager.getInstance().FadeAudio("ID_OFFROAD", true, 0f, 0.5f);
            _ParticleController.OnOffroadTriggered( false );
        }
    }

    /// <summary>
    /// Dispatches on the entered volume's tag, ignoring everything while the car is being
    /// respawned.
    /// </summary>
    void OnTriggerEnter2D( Collider2D collider)
    {
         // Don't check collisions if being replaced
        if( _ReplacingCarPostCrash == true )
        {
            return;
        }

        // A ground type overrides both other surfaces, so their effects are switched off after its
        // own are applied.
        if( collider.tag == "GroundType" )
        {
            _OnGroundType = true;
            _GroundTypeActive = true;

            GroundTypeItemComponent gtic = collider.gameObject.GetComponent<GroundTypeItemComponent>();
            _ActiveGroundType = gtic;
            ActivateGroundType( gtic, true );

            _OffroadActive = false;
            ActivateOffroad( false );
            _RoadActive = false;
            ActivateRoad( false );
        }
        else if( collider.tag == "Leaf" )
        {
            _ParticleController.leafPileKickUp( true );
        }
        else if( collider.tag == "TrackEdge" )
        {
            // Remembered as the off-road respawn search point.
            _SpawnOffroadPosition = _CarTransform.position;
            _OnOffroad = true;
            _RoadActive = false;

            // Off-road effects wait while a ground type is active; OnTriggerExit2D applies them
            // when that ground is left.
            if( !_GroundTypeActive )
            {
                _OffroadActive = true;
                ActivateOffroad( true );
            }
        }
        else if( collider.tag == "Road" )
        {
            _OnRoad = true;

            // Road effects apply only when no higher-priority surface is active.
            if( !_GroundTypeActive && !_OffroadActive )
            {
                _RoadActive = true;
                ActivateRoad( true );
            }
        }
        else if( collider.tag == "Ramp" )
        {
            // Ignores collisions between the car and each of the ramp's child colliders so it can
            // drive onto the ramp; every child needs a Collider2D.
            foreach( Transform col in collider.transform )
            {
                Physics2D.IgnoreCollision( col.GetComponent<Collider2D>(), gameObject.transform.GetComponent<Collider2D>(), true );
            }
        }
    }

    // Since coins can be the child of a coin group container the parent does not need to be dissapeared.
    public bool coinsRemainingInCoinGroup( Transform coinGroupTrans )
    {
        // Returns true as soon as one direct child still has its SpriteRenderer enabled; a group
        // with no children returns false. Every child needs a SpriteRenderer.
        for( int childIndex = 0; childIndex < coinGroupTrans.childCount; childIndex++ )
        {
            if( coinGroupTrans.GetChild(childIndex).GetComponent<SpriteRenderer>().enabled == true )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Exits are handled even while respawning. Leaving a ground type restores it and falls back to
    /// off-road if the car is still inside a TrackEdge volume, otherwise to road.
    /// </summary>
    void OnTriggerExit2D( Collider2D collider )
    {
        if( collider.gameObject.tag == "GroundType" )
        {
            _OnGroundType = false;
            _GroundTypeActive = false;

            GroundTypeItemComponent gtic = collider.gameObject.GetComponent<GroundTypeItemComponent>();
            ActivateGroundType( gtic, false );
            _ActiveGroundType = null;

            if( _OnOffroad )
            {   
                _OffroadActive = true;
                ActivateOffroad( true );
            }
            else
            {
                _RoadActive = true;
                ActivateRoad( true );
            }
        }
        else if( collider.tag == "TrackEdge" )
        {
            // Leaving off-road hands back to road unless a ground type is active.
            _OnOffroad = false;
            _OffroadActive = false;
            ActivateOffroad( false );

            if( !_GroundTypeActive )
            {
                _RoadActive = true;
                ActivateRoad( true );
            }
        }
        else if( collider.tag == "Leaf" )
        {
            _ParticleController.leafPileKickUp( false );
        }
        else if( collider.tag == "Road" )
        {
            // Leaving a road volume turns road effects off without switching another surface on.
            _OnRoad = false;
            _RoadActive = false;
            ActivateRoad( false );
        }
        else if( collider.tag == "Ramp" )
        {
       		// The jump starts when the car leaves the ramp's trigger.
       		CarJump( collider.transform );
        }
        else if( collider.tag == "TutorialTrigger" )
        {
            // Only needs to be exit
            CoreGameController.getInstance().TutorialBoxHit( collider.GetComponent<TutorialBox>().getBoxStage(), collider );
        }
        else if( collider.tag == "Ghost" )
        {
            CoreGameController.getInstance().onGhostCollision();
        }
    }

    /// <summary>
    /// Queues the hit; the slowdown is applied in the next manualFixedUpdate.
    /// </summary>
    public void onCarDestructibleItemCollision( DestructibleLevelItem item )
    {
       _DestructiblesHitLastTimestep.Add( item );
    }

    /// <summary>
    /// For each queued item with a positive slowdown factor, applies a backward impulse of mass
    /// times min(factor, forward speed), a velocity change of that size; factor 3 at forward speed
    /// 2 gives a change of 2. The queue is then cleared so each hit counts once.
    /// </summary>
    public void updateCarDestructibleItemsHit()
    {
        // Slow the car down as a result of hit destructible items.
        if( _DestructiblesHitLastTimestep.Count > 0 )
        {
            //get the max slowdown from collided destructible items.
            for( int i = 0; i < _DestructiblesHitLastTimestep.Count; i++ )
            {
                DestructibleLevelItem item = _DestructiblesHitLastTimestep[i];

                if( item._SlowdownFactor > 0 )
                {
                    float slowdownAmount = Mathf.Min( item._SlowdownFactor, getForwardVelocity().magnitude );
                    _CarBody.AddRelativeForce( new Vector2( 0, -slowdownAmount ) * _CarBody.mass , ForceMode2D.Impulse );
                }
            }

            _DestructiblesHitLastTimestep.Clear();
        }
    }

    void OnCollisionEnter2D( Collision2D coll )
    {
        //lose a level
        if(coll.gameObject.tag == "NonDestructible" && !Defines.getInstance()._InvincibleMode)
        {
            // Hitting a NonDestructible collider crashes the car unless invincible mode is on.
            explodeCar();
        }
    }

    /// <summary>
    /// Disables car-to-default layer collisions for the flight, then scales the car by speed/4 over
    /// speed/15 seconds and calls CarLand with the ramp when the tween ends. At speed 8 the car
    /// doubles in size over about 0.53 seconds; below speed 4 the factor is under 1.
    /// </summary>
    void CarJump(Transform ramp)
    {
    	_Jumping = true;
		//make the car fly over things in a "real" way
		Physics2D.IgnoreLayerCollision( PhysicsLayers.CAR, PhysicsLayers.DEFAULT, true );

		//scale car up to fake perspective
		float mag = CoreGameController.getInstance().getCarVelocity().magnitude;
		Vector3 newScale = gameObject.transform.localScale * mag/4.0f;
		float newTimeModifier = mag/15.0f;
		iTween.ScaleTo( gameObject, iTween.Hash( "scale", newScale, "time", newTimeModifier, "oncomplete", "CarLand" ,"oncompleteparams", ramp, "easetype", iTween.EaseType.easeOutQuart ) );
	}

    /// <summary>
    /// Tweens scale back to exactly 1 with a bounce, and turns car-to-default collisions back on at
    /// once while the bounce plays.
    /// </summary>
    void CarLand( Transform ramp )
    {
    	_Jumping = false;
    	Vector3 newScale = new Vector3 ( 1F, 1F, 1F );
		iTween.ScaleTo( gameObject, iTween.Hash( "scale", newScale, "time", 0.6f, "easetype", iTween.EaseType.easeOutBounce ) );
		Physics2D.IgnoreLayerCollision( PhysicsLayers.CAR, PhysicsLayers.DEFAULT, false );
    }

    public bool isCarJumping()
    {
    	return _Jumping;
    }
    
    /// <summary>
    /// Restores the Awake pose and zeroes linear velocity; angular velocity and drift, surface and
    /// respawn state are left as they are.
    /// </summary>
    public void resetCar()
    {
       transform.position = _StartPos;
       transform.rotation = _StartRot;
       GetComponent<Rigidbody2D>().velocity = Vector2.zero; 
    }

    bool isDirection( int dir )
    {
        return _Direction == dir;
    }

    /// <summary>
    /// Gets the import direction from touches/keyboard input and stores it in the member variable _Direction.
    /// 
    /// It's unfortunate that this stuff is intertwined with the touch calls but it makes the code not block like
    /// resetting the time on double tap mean we shouldn't separate. That said. The code could be restructured better
    /// with some refactoring.
    /// </summary>
    void setDirectionTouched()
    {
        // Captured first so both input paths measure presses against the same clock value.
        float time = getTime();

        // While auto-driving, input is ignored and _Direction keeps its last value.
        if( _AutoDriveState != AutoDriveState.None )
        {
            return;
        }

        if( Input.touchCount > 0)
        {
             // Only the first touch steers; its screen half picks the direction.
             Touch touch = Input.touches[0];

            // Touches over UI return before _Direction changes, so pressing buttons does not
            // steer.
            if( EventSystem.current.IsPointerOverGameObject( touch.fingerId ) ) 
            {
                return;
            }

            if( touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary )
            {
                if( touch.position.x < Screen.width/2 )
                {
                    _Direction = CarController.DIR_LEFT;
                }
                else
                {
                    _Direction = CarController.DIR_RIGHT;
                }
            }
            else
            {
                // Ended and Canceled touches stop steering.
                _Direction = CarController.DIR_NONE;
            }

            // Only a new touch can count as a tap; held touches just steer.
            if( touch.phase == TouchPhase.Began )
            {
                if( isDirection( CarController.DIR_LEFT ) || isDirection( CarController.DIR_RIGHT ) )
                {
                    // A left tap at 10.00 s followed by another at 10.20 s (gap 0.20 ≤ 0.25) is a
                    // double tap; a second tap at 10.30 s is not.
                    if( _Direction == _LastTapDirection && ( time - _LastTapTime ) <= DOUBLE_TAP_TIME_INTERVAL_SECS )
                    {
                        _DoubleTap = true;      
                        _DoubleTapTime = time;  

                        if( _CarData._DoubleTapDriftEnabled )
                        {
                            startDriftMode();
                        }
                    } 
                    else
                    {
                        _DoubleTap = false;
                        _DoubleTapTime = 0;
                    }

                    _LastTapTime = time;
                    _LastTapDirection = _Direction;
                }

            }
        }
        else
        {
            // Escape opens pause through the HUD unless a PauseScreen already exists; a HUDScreen
            // must be present.
            if( Input.GetKeyDown( KeyCode.Escape ) && ( null == FindObjectOfType<PauseScreen>() ) )
            {
                var script = FindObjectOfType< HUDScreen >();
                script.HandlePause();
            }

            // Left wins when both arrows are held.
            if( Input.GetKey( KeyCode.LeftArrow ) )
            {
                _Direction = CarController.DIR_LEFT;
            }
            else if( Input.GetKey( KeyCode.RightArrow ) )
            {
                _Direction = CarController.DIR_RIGHT;
            }
            else
            {
                _Direction = CarController.DIR_NONE;
            }

            if( Input.GetKeyDown( KeyCode.LeftArrow ) || Input.GetKeyDown( KeyCode.RightArrow ) )
            {
                // With both arrows held no double tap counts, since the held opposite key sets
                // otherDirectionDown.
                bool otherDirectionDown = false;

                if( isDirection( CarController.DIR_LEFT ) )
                {
                    otherDirectionDown = Input.GetKey( KeyCode.RightArrow );
                }
                else if( isDirection( CarController.DIR_RIGHT ) )
                {
                    otherDirectionDown = Input.GetKey( KeyCode.LeftArrow );
                }

                if( otherDirectionDown == false && _Direction == _LastTapDirection && ( time - _LastTapTime ) <= DOUBLE_TAP_TIME_INTERVAL_SECS )
                {
                    _DoubleTap = true;      
                    _DoubleTapTime = time;

                    if( _CarData._DoubleTapDriftEnabled )
                    {
                        startDriftMode();
                    }
                }
                else
                {
                    _DoubleTap = false;
                    _DoubleTapTime = 0;
                }

                // Recorded on every key press, double tap or not, so the next press is measured
                // from this one.
                _LastTapTime = time;
                _LastTapDirection = _Direction;
            }
        }

        //check for direction increaments, but don't stop drifting
        if( _DriftMode )
        {
            // While drift mode runs, holding a direction keeps pushing _DriftStartTime forward, so
            // the drift lasts until _DriftResetTimeSecs pass without steering.
            if( !isDirection( CarController.DIR_NONE ) )
            {
                _DriftStartTime = getTime();
            }
        }
    }

    /// <summary>
    /// Applies the drift skew and refreshes the shadow; called first in manualUpdate.
    /// </summary>
    void updateView()
    {
        _CarSprite.localEulerAngles = new Vector3(0,0,_DriftSpriteAngle);
        updateCarShadow();
    }

    void updateCarShadow()
    {
        // Copied only on change, so turning sprite swaps show in the shadow too.
        if( _CarShadowRenderer.sprite != _CarSpriteRenderer.sprite )
        {
            _CarShadowRenderer.sprite = _CarSpriteRenderer.sprite;
        }

        // Position the shadow so it has the appearance of being 'on top' of the car
        _CarShadowTrans.position = new Vector3( _CarSprite.position.x, _CarSprite.position.y - SHADOW_OFFSET_Y, _CarSprite.position.z );
        _CarShadowTrans.localScale = _CarSprite.localScale;
        _CarShadowTrans.rotation = _CarSprite.rotation;
    }

    /// Checks current car state to see if the skid audio needs to be played or faded out.
    void checkAudio()
    {
        // Works only in the Playing state. While skid marks show on oil or ice the regular skid
        // fades out, and oil also loops its own skid sound; off those grounds, or when not
        // skidding, the oil loop is stopped.
        if( CoreGameController.getInstance().isState( CoreGameController.State.Playing ) )
        {
            if( showSkidmarks() )
            {
                if( isActiveGroundType( GroundNames.GROUND_OIL ) || isActiveGroundType( GroundNames.GROUND_ICE ) )
                {
                    AudioManager.getInstance().FadeAudio( "ID_SKID", true, 0f, 0.5f );

                    if( isActiveGroundType( GroundNames.GROUND_OIL ) )
                    {
                        AudioManager.getInstance().PlaySfx( "ID_OIL_SKID", true, true, 0.0f, true );
                    }
                }
                else
                {
                    AudioManager.getInstance().StopAudio("ID_OIL_SKID");
                }
            }
            else
            {
                AudioManager.getInstance().FadeAudio( "ID_SKID", true, 0f, 0.5f );
                AudioManager.getInstance().StopAudio("ID_OIL_SKID");
            }
        }
    }

    /// <summary>
    /// Records the steering direction and start time, resets the ease-out and skid-text flag, and
    /// plays the soft skid sound; called by double taps and by updateDrift when a slide passes the
    /// threshold.
    /// </summary>
    void startDriftMode()
    {
        _DriftMode = true;
        _DriftDirection = _Direction;
        _DriftStartTime = getTime();

        _DriftEaseOutIncCurrent = 0.0f;
        _DriftLateralPercentCurrent = 0.0f;

        _SkidTextTriggered = false;
     
        AudioManager.getInstance().PlaySfx( "ID_SKID_SOFT", true, false, 0.0f, true );
    }

    /// <summary>
    /// Clears drift mode; _WasDrifting is left for updateDrift to set.
    /// </summary>
    void cancelDriftMode()
    {
        _DriftMode = false;
        _DriftDirection = CarController.DIR_NONE;
        _DriftStartTime = 0;
    }

    void updateDrift()
    {
        //check time
        if( getTime() - _DriftStartTime >= _CarData._DriftResetTimeSecs )
        {
            // Drift mode ends once _DriftResetTimeSecs of game time pass since _DriftStartTime.
            cancelDriftMode();
        }

        if( _DriftMode == true && _SkidTextTriggered == false )
        {
            // The skid text and regular skid sound fire once per drift when sideways speed reaches
            // _SkidTextTurnThereshold; the sound is skipped on oil and ice, which have their own
            // handling in checkAudio.
            if( getLateralVelocity().magnitude >= _SkidTextTurnThereshold )
            {
                Vector2 skidDirection = getLateralVelocity().normalized;
                CoreGameController.getInstance().getComicTextController().OnSkidTriggered( transform , skidDirection, 4f , _CarSprite.gameObject );
                _SkidTextTriggered = true;

                if( CoreGameController.getInstance().isState(CoreGameController.State.Playing) && showSkidmarks() && !isActiveGroundType( GroundNames.GROUND_OIL ) && !isActiveGroundType( GroundNames.GROUND_ICE ) )
                {
                    AudioManager.getInstance().PlaySfx( "ID_SKID", true, false, 0.0f, true );
                }
            }
        }
        
        // Set when the drift branch runs and copied to _WasDrifting at the end.
        bool correctSpriteAngle = false;

        //get the percent of speed the car is moving sideways
        Vector2 driftVectorLateral = ( getLateralVelocity() * -_CarBody.mass );
        // driftVectorLateral starts as the impulse that would cancel all sideways velocity, mass
        // times minus lateral velocity; its size is the slide measure used below.
        float driftMagnitudeLateral = driftVectorLateral.magnitude;

        //The current lateral is threshold. This value becomes bigger when we drift through a tire slide

        float driftThresholdLateral = getCurrentDriftThresholdLateral();

        //if we're drifting, or have drifted and are not grounded
        if( _DriftMode || 
            ( driftThresholdLateral >= 0 && 
              driftMagnitudeLateral > driftThresholdLateral && 
              ( _WasDrifting || _CarData._NormalDriftEnabled ) && ( _CarData._DriftThresholdSpeed < 0 || ( _CarBody.velocity.magnitude > _CarData._DriftThresholdSpeed || _WasDrifting == true ) ) ) )
        {
            // The branch runs in drift mode, or when the slide exceeds a non-negative threshold,
            // drifting is allowed (already drifting or _NormalDriftEnabled) and the speed rule
            // passes (_DriftThresholdSpeed below 0, speed above it, or already drifting). A newly
            // entered drift drops built-up steering torque.
            if( _WasDrifting == false )
            {
               _TorqueIncCurrent = 0.0f;
            }

            // A slide that crosses the threshold without a double tap starts drift mode itself.
            // The lateral impulse is then scaled by 1 - (lateral percent - ease-out), where
            // ease-out is factor/slide capped at _DriftEaseOutDecMax; lateral percent 0.6 and
            // ease-out 0.1 keep half the cancel, so half the slide remains.
            if( !_DriftMode && !_WasDrifting )
            {
                startDriftMode();
            }

            //as we continue drifting, ease out using the config values
            _DriftEaseOutIncCurrent = Mathf.Min( _CarData._DriftEaseOutFactor / driftMagnitudeLateral, _CarData._DriftEaseOutDecMax );
            
            //reduce the force - by a percentage
            driftVectorLateral *= ( 1.0f - ( getCurrentDriftLateralPercent() - _DriftEaseOutIncCurrent ) );

            //Start some forward velocity back up
            if( !isDirection( CarController.DIR_NONE ) )
            {
                // While steering, adds a forward impulse of _DriftPercentForward times the slide
                // size along the car's up, turning part of the slide into forward speed.
                Vector2 driftVectorForward = _CarTransform.up;
                driftVectorForward *= getCurrentDriftForwardPercent() * driftMagnitudeLateral;
                driftVectorLateral += driftVectorForward;
            }

            //MODS FOR CAR ROTATION WHILE DRIFTING -----------------------------------------------------------------
            //Make the car rotate towards the direction it's going while drifting
            float theta = Mathf.Min( driftMagnitudeLateral/_CarData._DriftSpriteRotateMod, _CarData._DriftSpriteRotateMaxDeg );
            // Target sprite angle is slide/_DriftSpriteRotateMod capped at
            // _DriftSpriteRotateMaxDeg, negated when the remaining impulse points to the car's
            // local right; slide 12, mod 4 and cap 20 give 3 degrees.
            if( _CarTransform.InverseTransformDirection( driftVectorLateral ).x > 0.0f ) //car now stops when when we reach the forward direction.
            {
                theta = -theta;
            }

            //Always ease out to get to the perfect drift
            if( theta > _DriftSpriteAngle )
            {
                // The angle moves toward the target by at most _DriftSpriteAngleInc per step in
                // either direction, so it does not jump within the drift branch.
                _DriftSpriteAngle = Mathf.Min( _DriftSpriteAngle + _CarData._DriftSpriteAngleInc, theta );
            }
            else if( theta < _DriftSpriteAngle )
            {
                _DriftSpriteAngle = Mathf.Max( _DriftSpriteAngle - _CarData._DriftSpriteAngleInc, theta );
            }
            //---------------------------------------------------------------------------------------
            
            correctSpriteAngle = true;
        }
        else if( _DriftSpriteAngle != 0.0f )
        {
            // Outside a drift the skew eases back to 0 by _DriftSpriteRotateEase per step without
            // overshooting, and the unscaled impulse below removes all sideways velocity, giving
            // full grip.
            if( _DriftSpriteAngle < 0.0f )
            {
                _DriftSpriteAngle = Mathf.Min( _DriftSpriteAngle + _CarData._DriftSpriteRotateEase, 0 );
            }
            else
            {
                _DriftSpriteAngle = Mathf.Max( _DriftSpriteAngle - _CarData._DriftSpriteRotateEase, 0 );
            }
        }

        //drift
        _CarBody.AddForce( driftVectorLateral, ForceMode2D.Impulse );

        // _WasDrifting is true only for steps that ran the drift branch.
        _WasDrifting = correctSpriteAngle;
    }

    /// <summary>
    /// With no input the car accelerates up to top speed. While steering it accelerates below top
    /// speed and below a positive _TurnSlowdownThreshold, or when off-road outside a ground type or
    /// boosting; otherwise, unless drifting, it brakes. Any speed above top speed at the start of
    /// the step is pulled back.
    /// </summary>
    void updateVelocity()
    {
        //get the max speed
        float maxSpeed = getCurrentMaxSpeed();

        float velocityMagnitude = _CarBody.velocity.magnitude;

        //check for no key/touch presses.
        if( _Direction == CarController.DIR_NONE )
        {
            // Forces here use the default force mode scaled by mass, so the acceleration value is
            // the speed change per second.
            if( haveFuel() && velocityMagnitude < maxSpeed )
            {
                _CarBody.AddRelativeForce( new Vector2( 0, getCurrentAcceleration() ) * _CarBody.mass );
            }
        }
        else
        {
            // Precedence groups this as (fuel, below top speed and under the turn threshold) or
            // off-road without a ground type or boosting; the last two accelerate even past top
            // speed, and the cap at the end pulls that back.
            if( haveFuel() && velocityMagnitude < maxSpeed && ( _CarData._TurnSlowdownThreshold <= 0 || _CarBody.velocity.magnitude < _CarData._TurnSlowdownThreshold  ) || ( ( _OnOffroad && !_OnGroundType ) || _Boosting == true ) )
            {
                _CarBody.AddRelativeForce( new Vector2( 0, getCurrentAcceleration() ) * _CarBody.mass );
            }
            else if( !_WasDrifting )
            {
                //slow down from the initial turning
                float reverseVelocity = Mathf.Min( _CarData._TurnSlowdown, getForwardVelocity().magnitude );
                // Brake strength is min(_TurnSlowdown, forward speed), applied toward the car's
                // back; slowdown 6 at forward speed 4 uses 4.
                _CarBody.AddRelativeForce( new Vector2( 0, -reverseVelocity ) * _CarBody.mass );
            }   
        }

        //slow down at percentage of current velocity if isDrifting
        if( _WasDrifting )
        {
            // Velocity in the car's local frame; a negative y means the car is sliding backwards.
            Vector2 currentVelocity = _CarTransform.InverseTransformDirection( _CarBody.velocity );
            if( currentVelocity.y < 0 )	// Backwards...
            {
                // Removes _DriftBackwardsCancelPercent of the backward speed with an impulse; 0.5
                // at -4 leaves -2.
                Vector2 slowDown = new Vector2( 0, -currentVelocity.y ) * _CarBody.mass;
                slowDown *= _CarData._DriftBackwardsCancelPercent;
                _CarBody.AddRelativeForce( slowDown , ForceMode2D.Impulse );
            }
        }
        
        //hard reset of over the max drift speed
        if( velocityMagnitude > maxSpeed )
        {
            // Removes the excess with an impulse of that size, not multiplied by mass; with mass
            // 1, speed 12 and top speed 10 it returns to 10.
            float velMag = velocityMagnitude - maxSpeed;
            Vector2 antiForce = _CarBody.velocity.normalized;
            antiForce *= velMag;
            _CarBody.AddForce( -antiForce, ForceMode2D.Impulse );
        }
    }

    /// <summary>
    /// Picks the engine sound and pitch from the speed fraction, speed over current top speed
    /// including boost and rubber banding. In paused and level-complete-menu states it stops the
    /// high loop and returns.
    /// </summary>
    public void updateAudio() 
    {
        if ( !CoreGameController.getInstance().isDriving() ) 
        {
            if (CoreGameController.getInstance().isState( CoreGameController.State.Paused ) ||
                CoreGameController.getInstance().isState( CoreGameController.State.LevelCompleteMenu ) )
            {
                AudioManager.getInstance().StopAudio("ID_ACCEL_HIGH");
                return;
            }
        }

        // Speed 7 with top speed 10 gives 0.7, in the high band with the default thresholds.
        float scaledVelocityMagnitude = getVelocity().magnitude/ getCurrentMaxSpeed();
        float pitchVal = 0f;

        if (_OnlyPitchShift)
        {
            AudioManager.getInstance().PlaySfx("ID_ACCEL_HIGH", true, true);

            // Pitch runs linearly from 1 at rest to _MaxPitchShift at top speed; a fraction of 0.5
            // gives 1.25 with the default 1.5.
            pitchVal = scaledVelocityMagnitude * (_MaxPitchShift - 1) + 1.0f;
            AudioManager.getInstance().SetPitch("ID_ACCEL_HIGH", pitchVal);

            // Up clicks fire when the fraction rises across either rev threshold between two
            // calls; the block below fires down clicks when it falls across one.
            if (_GearShiftsUpActive == true)
            {
                if (_OldScaledVelocityMag < _LowRevSpeedThreshold && scaledVelocityMagnitude > _LowRevSpeedThreshold ||
                    _OldScaledVelocityMag < _HighRevSpeedThreshold && scaledVelocityMagnitude > _HighRevSpeedThreshold)
                {
                    AudioManager.getInstance().PlaySfx("ID_GEAR_SWITCH", true);
                }
            }
            if (_GearShiftsDownActive == true)
            {
                if (_OldScaledVelocityMag > _LowRevSpeedThreshold && scaledVelocityMagnitude < _LowRevSpeedThreshold ||
                    _OldScaledVelocityMag > _HighRevSpeedThreshold && scaledVelocityMagnitude < _HighRevSpeedThreshold)
                {
                    AudioManager.getInstance().PlaySfx("ID_GEAR_SWITCH", true);
                }
            }
            _OldScaledVelocityMag = scaledVelocityMagnitude;
        }
        else
        {
            float proportion = 0f;

            // Idle band: the proportion runs from 0 at rest to 1 at the low threshold, so fraction
            // 0.05 gives 0.5.
            if (scaledVelocityMagnitude <= _LowRevSpeedThreshold)
            {
                AudioManager.getInstance().StopAudio("ID_ACCEL_HIGH");
                AudioManager.getInstance().StopAudio("ID_ACCEL_LOW");
                AudioManager.getInstance().PlaySfx("ID_ACCEL_IDLE", true, true);
                _ActiveRevSFX = "ID_ACCEL_IDLE";

                proportion = scaledVelocityMagnitude / _LowRevSpeedThreshold;
                pitchVal += proportion;
            }
            else if (scaledVelocityMagnitude > _LowRevSpeedThreshold && scaledVelocityMagnitude < _HighRevSpeedThreshold)
            {
                AudioManager.getInstance().StopAudio("ID_ACCEL_IDLE");
                AudioManager.getInstance().StopAudio("ID_ACCEL_HIGH");
                AudioManager.getInstance().PlaySfx("ID_ACCEL_LOW", true, true);

                // With thresholds 0.1 and 0.6, fraction 0.35 gives proportion 0.5 and, after
                // scaling, pitch 1.25.
                proportion = ( scaledVelocityMagnitude - _LowRevSpeedThreshold ) / ( _HighRevSpeedThreshold - _LowRevSpeedThreshold );

                // Dropping from the high loop plays a gear click; otherwise clicks come from
                // crossing entries in _LowThresholds.
                if (_ActiveRevSFX == "ID_ACCEL_HIGH")
                {
                    if (_GearShiftsOn == true)
                    {
                        AudioManager.getInstance().PlaySfx("ID_GEAR_SWITCH", true);
                    }
                }
                else
                {
                    if (_GearShiftsOn == true)
                    {
                        foreach (var threshold in _LowThresholds)
                        {
                            if ((_OldProportionOfLowThreshold < threshold && proportion > threshold) || (_OldProportionOfLowThreshold > threshold && proportion < threshold))
                            {
                                AudioManager.getInstance().PlaySfx("ID_GEAR_SWITCH", true);
                            }
                        }
                    }
                }

                _ActiveRevSFX = "ID_ACCEL_LOW";

                pitchVal += proportion;

                _OldProportionOfLowThreshold = proportion;
            }
            else if (scaledVelocityMagnitude > _HighRevSpeedThreshold)
            {
                AudioManager.getInstance().StopAudio("ID_ACCEL_IDLE");
                AudioManager.getInstance().StopAudio("ID_ACCEL_LOW");
                AudioManager.getInstance().PlaySfx("ID_ACCEL_HIGH", true, true);

                // Fraction 0.8 with high threshold 0.6 gives (0.8 - 0.6) / 0.4 = 0.5.
                proportion = (scaledVelocityMagnitude - _HighRevSpeedThreshold) / (1f - _HighRevSpeedThreshold);

                // Entering the high band from another band plays a gear click; staying in it,
                // clicks come from _HighThresholds.
                if (_ActiveRevSFX != "ID_ACCEL_HIGH")
                {
                    if (_GearShiftsOn == true)
                    {
                        AudioManager.getInstance().PlaySfx("ID_GEAR_SWITCH", true);
                    }
                }
                else
                {
                    if (_GearShiftsOn == true)
                    {
                        foreach (var threshold in _HighThresholds)
                        {
                            if ((_OldProportionOfHighThreshold < threshold && proportion > threshold) || (_OldProportionOfHighThreshold > threshold && proportion < threshold))
                            {
                                AudioManager.getInstance().PlaySfx("ID_GEAR_SWITCH", true);
                            }
                        }
                    }
                }

                _ActiveRevSFX = "ID_ACCEL_HIGH";

                pitchVal += proportion;
                _OldProportionOfHighThreshold = proportion;
            }

            // A fraction exactly equal to _HighRevSpeedThreshold matches no band, leaving the
            // loops as they were and setting pitch 1 on the active one.
            if (_PitchShiftsOn == true)
            {
                pitchVal = pitchVal * (_MaxPitchShift - 1) + 1.0f;
                AudioManager.getInstance().SetPitch(_ActiveRevSFX, pitchVal);
            }
        }
    }

    // Gets the direction from the slider if input is given.

    float getDirection()
    {
        // Returns the slider value, or 0 inside a ±0.25 dead zone; 0.2 gives 0 and -0.4 gives
        // -0.4.
        float v = CoreGameController.getInstance().getSliderValue();

        if ( v < -DOUBLE_TAP_TIME_INTERVAL_SECS  )
        {
            return v;
        }

        if ( v > DOUBLE_TAP_TIME_INTERVAL_SECS )
        {
            return v;
        }

        return 0.0f;
    }

    /// <summary>
    /// Turns with torque impulses: base torque plus a ramp while one direction is held, scaled by
    /// _DriftTorqueFactor after a drifting step. Positive torque turns left. Reversing direction
    /// zeroes spin first so the new torque does not fight leftover rotation.
    /// </summary>
    void updateTurning()
    {
		//Apply normal torque
		float torque = _TorqueStartCurrent;

        if( isDirection( CarController.DIR_LEFT ) || isDirection( CarController.DIR_RIGHT ) )
        {
            if( _LastDirection == _Direction )
            {
                // The cap keeps base plus ramp at or under _TorqueMax; with start 2, inc 0.5 and
                // max 4, held steps give torque 2, 2.5, 3, 3.5, 4, then 4.
                _TorqueIncCurrent = Mathf.Min( _TorqueIncCurrent + _CarData._TorqueInc, _CarData._TorqueMax - _TorqueStartCurrent );
            }
            else
            {
                // A new direction starts the ramp over.
                _TorqueIncCurrent = 0;
            }

            torque += _TorqueIncCurrent;
        }
        else
        {
            _TorqueIncCurrent = 0.0f;
        }

        // Uses the drift result of the previous step.
        if( _WasDrifting )
        {
            torque *= _CarData._DriftTorqueFactor;
        }

        //check for going left or going right and apply torque correctly
        if( isDirection( CarController.DIR_LEFT ) )
        {
            //check for force direction changes - if it's changing from or to 0 to either direction then reset angular velocity and flip around torque direction
            if( _LastDirection == CarController.DIR_RIGHT )
            {
                _CarBody.angularVelocity = 0;
            }

            _CarBody.AddTorque( torque , ForceMode2D.Impulse );
        }
        else if( isDirection( CarController.DIR_RIGHT ) )
        {
            //check for force direction changes - if it's changing from or to 0 to either direction then reset angular velocity and flip around torque direction
            if( _LastDirection == CarController.DIR_LEFT )
            {
                _CarBody.angularVelocity = 0;
            }

            _CarBody.AddTorque( -torque , ForceMode2D.Impulse );

        }

        // Saved after torque is applied so the next step can spot reversals.
        _LastDirection = _Direction;

        // The sprite follows the spin after torque is applied.
        updateTurnSprite();
    }

    void updateTurnSprite()
    {
        //if going left
        if( _CarBody.angularVelocity >= CAR_TURN_IMG_THRESHOLD )
        {
            // Sprites are assigned only when they differ from the current one.
            if( _CarSpriteRenderer.sprite != _CarModel.getSelectedLeftSprite() )
            {
                _CarSpriteRenderer.sprite = _CarModel.getSelectedLeftSprite();
            }
        }
        //if going right
        else if( _CarBody.angularVelocity <= -CAR_TURN_IMG_THRESHOLD )
        {
            if( _CarSpriteRenderer.sprite != _CarModel.getSelectedRightSprite() )
            {
                _CarSpriteRenderer.sprite = _CarModel.getSelectedRightSprite();
            }
        }
        //go straight
        else if( _CarSpriteRenderer.sprite != _CarModel.getSelectedStraightSprite() )
        {
            _CarSpriteRenderer.sprite = _CarModel.getSelectedStraightSprite();
        }
    }

    /// <summary>
    /// Velocity projected onto the car's up axis; a car moving backwards gets a vector pointing
    /// behind it.
    /// </summary>
    Vector2 getForwardVelocity()
    {
        Vector2 direction = _CarTransform.up; 
        direction = direction * Vector2.Dot ( direction , _CarBody.velocity );
        return direction;
    }

    /// <summary>
    /// Velocity projected onto the car's right axis, the sideways slide.
    /// </summary>
    public Vector2 getLateralVelocity()
    {
        Vector2 direction = _CarTransform.right;
        direction = direction * Vector2.Dot ( direction , _CarBody.velocity );
        return direction;
    }

    /// <summary>
    /// Boost takes priority over rubber banding; the MPH readouts pass false so they show no
    /// rubber-band bonus.
    /// </summary>
    float getCurrentMaxSpeed( bool allowRubberBanding = true )
    {
        if( _Boosting == true )
        {
            return Mathf.Max( BOOST_MAX_SPEED, _SpeedMaxCurrent );
        }
        else if( allowRubberBanding == true && applyRubberBanding() )
        {
            return _SpeedMaxCurrent + RUBBER_BANDING_TOP_SPEED_MAX_INC;
        }
        else
        {
            return _SpeedMaxCurrent;
        }
    }

    /// <summary>
    /// With _AccelPerSpeedMod set, acceleration falls with the square of speed: max 20, mod 2 and
    /// speed 6 give 20 - 9 = 11, while speed 10 gives -5, raised to _AccelerationMin.
    /// </summary>
    float getCurrentAcceleration()
    {
        if( _Boosting == true )
        {
            return Mathf.Max( BOOST_ACCELERATION, _AccelerationMaxCurrent );
        }
        else if( _CarData._AccelPerSpeedMod == 0.0f )
        {
            return _AccelerationMaxCurrent;
        }
        else
        {
            //normal decline towards max
            float modSpeed = getVelocity().magnitude / _CarData._AccelPerSpeedMod;
            return Mathf.Max( _CarData._AccelerationMin, _AccelerationMaxCurrent - ( ( modSpeed ) * ( modSpeed ) ) );
        }
    }

    float getCurrentDriftThresholdLateral()
    {
        return _DriftThresholdLateralCurrent;
    }

    float getCurrentDriftLateralPercent()
    {
        return _DriftPercentLateralCurrent;
    }

    float getCurrentDriftForwardPercent()
    {
        return _DriftPercentForwardCurrent;
    }

    /// <summary>
    /// Skid marks show during drift mode and on the step after a drift branch.
    /// </summary>
    public bool showSkidmarks()
    {
        return _DriftMode || _WasDrifting;
    }
    
    /// <summary>
    /// Scaled game time, so drift timers and double taps follow Time.timeScale.
    /// </summary>
    public float getTime()
    {
        return Time.time;
    }

    /// <summary>
    /// Clamped to top speed without rubber banding, multiplied by MPH_MOD and truncated.
    /// </summary>
    public int getSpeedMPH()
    {
        int speed = (int)( Math.Min( _CarBody.velocity.magnitude, getCurrentMaxSpeed( false ) ) * MPH_MOD);
        return speed;
    }

    public int getMaxSpeedMPH()
    {
        int speed = (int)( getCurrentMaxSpeed( false ) * MPH_MOD );
        return speed;
    }

    public float getAcceleration()
    {
        return getCurrentAcceleration();
    }

    public Vector3 getPosition()
    {
        return _CarTransform.position;
    }

    public Vector2 getVelocity()
    {
        return _CarBody.velocity;
    }

    /// <summary>
    /// Includes magnet upgrades added by SetUpgrades.
    /// </summary>
    public float getMagnetDistance()
    {
        return _CarData._MagnetDistance;
    }

    public float getMagnetSpeed()
    {
        return _CarData._MagnetSpeed;
    }

    /// <summary>
    /// Entering a paused, level-complete-menu or view-area state saves the body's motion, freezes
    /// physics, pauses particles and turns the bad-driving deadline into a remaining span; leaving
    /// one restores them. Entering the level-complete sequence starts the slowdown. Repeating the
    /// current state does nothing.
    /// </summary>
    public void setState( CoreGameController.State state )
    {
        if( state != _State )
        {
            if( state == CoreGameController.State.Paused ||
                state == CoreGameController.State.LevelCompleteMenu ||
                state == CoreGameController.State.ViewAreaOfInterest )
            {
                _PausedVelocity = _CarBody.velocity;
                _PausedAngualrVelocity = _CarBody.angularVelocity;
                _CarBody.isKinematic = true;
                _ParticleController.PauseParticles( true );

                // Store the time until reset, so we can resume slowly on unpause.
                if( _IsDrivingBadly )
                {
                    // Nullable subtraction; a null deadline leaves a null span.
                    _TSUntilReset = _TimeForReset - DateTime.Now;
                    _TimeForReset = null;
                }
            }
            else if( _State == CoreGameController.State.Paused ||
                     _State == CoreGameController.State.LevelCompleteMenu ||
                     _State == CoreGameController.State.ViewAreaOfInterest )
            {
                _CarBody.velocity = _PausedVelocity;
                _CarBody.angularVelocity = _PausedAngualrVelocity;
                _CarBody.isKinematic = false;
                _ParticleController.PauseParticles( false );

                if( _IsDrivingBadly )
                {
                    // The countdown resumes with the same time left as at the pause.
                    _TimeForReset = DateTime.Now + _TSUntilReset;
                    _TSUntilReset = null;
                }
            }
            else if( isLevelComplete( state ) )
            {
                StartCoroutine( levelCompleteSlowdownCar( ) );
            }

            _State = state;
        }
    }

    public bool isLevelComplete( CoreGameController.State state )
    {
        return state == CoreGameController.State.LevelCompletePlaying;
    }

    IEnumerator levelCompleteSlowdownCar( )
    {
        // Slow the car down after a short delay
        yield return new WaitForSeconds( REPLACE_SAVE_TIME_DELAY_SECS );

        // Adds speed/10 to drag after the delay; speed 12 adds 1.2, and the extra drag stays until
        // something else sets drag.
        _CarBody.drag = _CarBody.drag + _CarBody.velocity.magnitude / LEVEL_COMPLETE_DRAG_MOD;
    }

    public bool isState( CoreGameController.State state )
    {
        return CoreGameController.getInstance().isState( state );
    }

    public bool isDriving()
    {
        return CoreGameController.getInstance().isDriving();
    }

    public float secondsTillBadDrivingReset()
    {
        return _SecondsTillBadDrivingReset;
    }

    public bool isDrivingBadly()
    {
        return _IsDrivingBadly;
    }

    public bool isCarRespawning()
    {
        return _ReplacingCarPostCrash;
    }

    /// <summary>
    /// Compares with the active ground's id; false when no ground is active.
    /// </summary>
    public bool isActiveGroundType( string typeToQuery )
    {
        if( _ActiveGroundType != null && typeToQuery == _ActiveGroundType._GroundTypeID )
        {
            return true;
        }

        return false;
    }

    public Color getDefaultSkidColor()
    {
        return CoreGameController.getInstance().getDefaultSkidColor();
    }

    /// <summary>
    /// Toggle: drag of exactly 0 becomes float.MaxValue; any other drag goes back to the Awake
    /// value.
    /// </summary>
    public void cheatStopCar()
    {
        if( _CarBody.drag == 0 )
        {
            _CarBody.drag = float.MaxValue;
        }
        else
        {
            _CarBody.drag = _LinearDragNormal;
        }
    }

    public void setCarSpeedBoost( bool boosting )
    {
        _Boosting = boosting;
    }

    bool haveFuel()
    {
        // We decided unlimited fuel was fun!
        return true;
    }

    //speed boost event coroutune
    public IEnumerator ComboSpeedBoost()
    {
        // Boosts for BOOST_SPEED_TIME seconds; must be run with StartCoroutine.
        _CarParentAnimator.SetTrigger( ANIM_CAR_SPEED_UP_TRIGGER );
        setCarSpeedBoost( true );

        yield return new WaitForSeconds( BOOST_SPEED_TIME );

        setCarSpeedBoost( false );
        _Boosting = false;
    }

    /// <summary>
    /// Saves only on plain ground, not while jumping, off-road or on a ground type. The current
    /// pose moves into the previous slot first; when initialising, both slots get the current pose.
    /// A rejected save leaves the timer running.
    /// </summary>
    void saveCarReplacementValues( bool initialising = false )
    {
        if( !_Jumping && 
            !_OnOffroad &&
            !_OnGroundType )
        {
            if( initialising == true )
            {
                _PrevReplaceCarPosition = transform.position;
                _PrevReplaceCarRotation = transform.rotation;
            }
            else
            {
                _PrevReplaceCarPosition = _ReplaceCarPosition;
                _PrevReplaceCarRotation = _ReplaceCarRotation;
            }

            _ReplaceCarPosition = transform.position;
            _ReplaceCarRotation = transform.rotation;
            _ReplaceSaveTimeElapsed = 0;
        }
    }

    public SpriteRenderer getSpriteRenderer()
    {
        return _CarSprite.GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// One item fills 1/N of the boost meter, so N of 5 gives 0.2 per item.
    /// </summary>
    public float getBoostMeterIncValue()
    {
        return 1.0f / _CarData._NumItemsNeededForBoost;
    }

    /// <summary>
    /// Returns false, so manualUpdate reads input and times respawn saves on every frame.
    /// </summary>
    public bool isAutoDriving()
    {
        return false;
    }

    public void setWarningCheck( bool check )
    {
        _WarningCheck = check;
    }

    public void setAutoDriveState( CarController.AutoDriveState state )
    {
        if( _AutoDriveState != state )
        {
            _AutoDriveState = state;
        }
    }

    /// <summary>
    /// Points the car along its movement since the last call and stores the new position for the
    /// next one.
    /// </summary>
    void updateCarTweenRotation()
    {
        Vector3 tweenDiff = _CarTransform.position - _CarTweenPrevPosition;

        _CarTransform.up = tweenDiff;
        _CarTweenPrevPosition = _CarTransform.position;
    }

    void OnDestroy()
    {
        // Stops iTween work on this object, including drag ramps and jump scaling, before the
        // audio holder registered in Awake is removed.
        iTween.Stop( gameObject );

        // 10/03/14 Need to make sure it's attached to a gameobject that
        // is living when deregistering plus since it's added in the Awake
        // we need to remove it for re-testing
        AudioManager.getInstance().deRegisterAudioHolder( _Audioholder );
    }

    /// <summary>
    /// No bonus while a ghost is being recorded.
    /// </summary>
    bool applyRubberBanding()
    {
        return !Defines.getInstance()._RecordGhost &&
                CoreGameController.getInstance().getGhostPositionDiffMax() <= RUBBER_BANDING_THRESHOLD_DISTANCE;
    }

    /// <summary>
    /// Enabling cancels a pending delayed disable and creates the effect if absent. Disabling
    /// schedules removal after MAGNET_DISABLE_DELAY unless removal is already pending or no effect
    /// exists, so repeated disables do not restart the delay.
    /// </summary>
    public void setMagnetEnabled( bool enabled )
    {
        if( enabled )
        {
            if( _DelayDisableMagnetEnumerator != null )
            {
                StopCoroutine( _DelayDisableMagnetEnumerator );
                _DelayDisableMagnetEnumerator = null;
            }

            if( _MagnetEffect == null )
            {
                _MagnetEffect = InGameEffectsManager.getInstance().createMagnetEffect( gameObject );
            }
        }
        else if( _DelayDisableMagnetEnumerator == null && _MagnetEffect != null )
        {
            _DelayDisableMagnetEnumerator = delayDisableMagnet();
            StartCoroutine( _DelayDisableMagnetEnumerator );
        }
    }

    /// <summary>
    /// Destroys the effect if still present and clears the pending marker so a later disable can
    /// schedule again.
    /// </summary>
    IEnumerator delayDisableMagnet()
    {
        yield return new WaitForSeconds( MAGNET_DISABLE_DELAY );

        if( _MagnetEffect != null )
        {
            DestroyImmediate( _MagnetEffect );
            _MagnetEffect = null;
        }

        _DelayDisableMagnetEnumerator = null;
    }

    /// <summary>
    /// Maps active ground ids to GroundType, with GROUND_MUCK reported as MUD; with no active or no
    /// listed ground it returns SAND inside a TrackEdge volume and ROAD otherwise. The checks use
    /// UnityEngine.Object truthiness, so a destroyed component counts as none.
    /// </summary>
    public GroundType GetGroundType()
    {
        if( _ActiveGroundType && _ActiveGroundType._GroundTypeID == GroundNames.GROUND_ICE )
        {
            return GroundType.ICE;
        }

        if( _ActiveGroundType && _ActiveGroundType._GroundTypeID == GroundNames.GROUND_WATER )
        {
            return GroundType.WATER;
        }
        
        if( _ActiveGroundType && _ActiveGroundType._GroundTypeID == GroundNames.GROUND_OIL )
        {
            return GroundType.OIL;
        }
        
        if( _ActiveGroundType && _ActiveGroundType._GroundTypeID == GroundNames.GROUND_MUCK )
        {
            return GroundType.MUD;
        }
        
        if( _ActiveGroundType && _ActiveGroundType._GroundTypeID == GroundNames.GROUND_SWAMP )
        {
            return GroundType.SWAMP;
        }

        return _OnOffroad ? GroundType.SAND : GroundType.ROAD;
    }
}
