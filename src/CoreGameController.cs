/*
 * Runs one race scene as a singleton MonoBehaviour. Awake builds the level metadata, both ghost
 * controllers, the item controllers and the cameras. Start sets up ghosts and pushes the HUD and
 * car-select screens. startLevel then runs a countdown that ends in Playing. While isDriving
 * holds, Update, FixedUpdate and LateUpdate drive the car, ghosts, boosters and cameras through
 * their manual update methods, and setState passes each state change to the car and ghost
 * controllers. Entering LevelCompletePlaying starts a delayed move to LevelCompleteMenu, which
 * builds the race results, applies rewards and unlocks to the profile and shows the game-over
 * screen. Static _LevelStartData, set by the menus through setLevelStartData, carries the entry
 * type, game type and chosen ghost through the race until gotoMainMenuClearData clears it. Slow
 * motion scales Time.timeScale and Time.fixedDeltaTime together, either at once or through named
 * iTween tweens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using MarsSDK;

public sealed class CoreGameController : MonoBehaviour
{
	//
	// Constants
	//
	public const float START_POS_RIGHT_OFFSET_X				= 1.5f;
    public const float SLOW_MO_FACTOR_START                 = 1.1f;
	public const float SLOW_MO_FACTOR_INC					= 0.075f;
    public const float SLOW_MO_FACTOR_MAX                   = 3.0f;
    public const float SLOW_MO_FACTOR                       = 3.0f;
	public const float SLOW_MO_MIN_SPEED_MPH_THRESHOLD		= 65f;
	public const float SLOW_MO_ON_TWEEN_TIME                = 0.2f;
    /// <summary>
    /// The tween names let setSlowMo stop a running on or off tween by name before starting a new
    /// one, so two tweens do not write the time scales at the same moment.
    /// </summary>
    public const string SLOW_MO_ON_TIME_SCALE_TWEEN_NAME    = "SlowMoOnTimeScaleTween";
    public const string SLOW_MO_ON_FIXED_DELTA_TIME_TWEEN_NAME = "SlowMoOnFixedDeltaTimeTween";
	public const float SLOW_MO_OFF_TWEEN_TIME               = 0.2f;
	public const float SLOW_MO_OFF_POST_AOI_TWEEN_TIME		= 0.5f;
    public const string SLOW_MO_OFF_TIME_SCALE_TWEEN_NAME   = "SlowMoOffTimeScaleTween";
    public const string SLOW_MO_OFF_FIXED_DELTA_TIME_TWEEN_NAME = "SlowMoOffFixedDeltaTimeTween";
    
    /// <summary>
    /// Seconds between entering LevelCompletePlaying and the switch to LevelCompleteMenu, waited
    /// out in delayGotoGameOverScreen. WaitForSeconds counts scaled time, so slow motion still
    /// active at the finish stretches it in real time.
    /// </summary>
    public const float GAMEOVER_SCREEN_DELAY                = 1.5f;


	//
	// State Machine
	//
	public enum State
	{
		/// <summary>
		/// Only some values drive logic here. Playing and LevelCompletePlaying count as driving.
		/// LevelCompletePlaying and LevelCompleteMenu trigger work in setState. ViewAreaOfInterest
		/// and LevelCompleteMenu keep the HUD updating while not driving. Every value set through
		/// setState is also passed on to the car and ghost controllers.
		/// </summary>
		None,
		Playing,
		Paused,
		GameOverCrash,
		GameOverOutOfFuel,
		GameOverTowerDestroyed,
		GameOverTimeUp,
		LevelCompletePlaying,
		LevelCompleteMenu,
        ViewAreaOfInterest
	}


	//
	// Game Type
	//
	public enum GameType
	{
		/// <summary>
		/// isMultiplayer, isQuickplay and isChallenge group these values. RetardedGhosts also makes
		/// the update loops drive _RetardedGhostControllers, and makes level-editor builds skip
		/// ghost setup.
		/// </summary>
		Leaderboard,
		EasyGhost,
		HardGhost,
		Challenge,
		Quickplay,
		Quickplay_EasyGhost,
		Quickplay_HardGhost,
        RetardedGhosts
	}
    
    
	//
	// Entry type
	//
	public enum MenuEntryType
	{
		/// <summary>
		/// Chooses which main-scene screen ExitToMainMenuFromInGameScreen opens after leaving the
		/// race.
		/// </summary>
		SinglePlayer,
		Leaderboard,
		Quickplay,
	}


	//
	// Grid
	//
	public enum GridPos
	{
		/// <summary>
		/// Start slots along x. getCarPosFromGridPos keeps Left at the level start position and
		/// moves each step right by START_POS_RIGHT_OFFSET_X, so Right sits 3 units along.
		/// </summary>
		Left,
		Middle,
		Right
	}

	
	// Methods ACTION
	public static Action ACTION_START_LEVEL = () => { startLevel(); };

	/// <summary>
	/// These delegates call getInstance only when invoked, not when created, so they act on
	/// whichever controller is live at that moment.
	/// </summary>
	public static Action ACTION_RESTART_GAME			= () => { getInstance().restartLevel(); };
	public static Action ACTION_GOTO_MAIN_MENU_CLEAR_DATA = () => { getInstance().gotoMainMenuClearData(); };
	public static Action ACTION_UNPAUSE_GAME			= () => { unpauseGame(); };

	//
	// Static Members
	//
	private static CoreGameController _INSTANCE;

	//
	// Members
	//
	private CoreGameController.State _State;
	/// <summary>
	/// Scene object that carries the LevelMetadata component. Awake reads and initialises it before
	/// any other setup that needs level data.
	/// </summary>
	public GameObject _LevelOutputObject;
	private LevelMetadata _LevelMetadata;
    private LevelEndData _LevelEndData;
    private SpawnVertex _SpawnVertexRoot;
    private AudioHolder _AudioHolder;
	public AudioSource _SpeedBoostAudio;
	public AudioSource _SlowMoEnterAudio;
	public AudioSource _SlowMoActiveAudio;
	
    /// <summary>
    /// createCar sets _CarObject, _CarModel, _CarData and _CarController together, and destroyCar
    /// clears them together. Between a restart and the next createCar they are null, which is why
    /// the car getters with null checks return defaults such as Vector3.zero or false.
    /// </summary>
    private GameObject _CarObject;
	private CarModel _CarModel;
	private CarData _CarData;
    private CarController _CarController;
    private DestructiblesController _DestructiblesController;
    private BoosterController _BoosterController;
    private CheckpointController _CheckpointController;
    private TutorialController _TutorialController;
	private SkidTrailController _SkidTrailController;
	public FreeRacingScreenshotController _ScreenshotController;
    private HUDScreen _HUDScreen;
    /// <summary>
    /// Taken from the HUD canvas in setHudScreen and passed to the mini map by createMiniMap. It
    /// holds zero if setHudScreen has not yet run at that point.
    /// </summary>
    private float _HUDScaleFactor;
	public GameObject _CompassPrefab;
    public InGameCameraController _CameraController;
    /// <summary>
    /// Parent for overlay objects. Other code gets it through getOverlayContainer, and restartLevel
    /// destroys its children through clearOverlayObjects.
    /// </summary>
    private GameObject _OverlayContainer;
	
	public GameObject _MainGameCameraPrefab;
	private Camera _MainGameCamera;
    
    public GameObject _MiniMapCameraPrefab;
	private Camera _MiniMapCamera;
    private MiniMapCameraController _MiniMapCameraController;

    private IEnumerator _GameOverDelayEnumator;
    
    private bool _SlowMoEnabled;
    /// <summary>
    /// Time.timeScale and Time.fixedDeltaTime as they were in Awake. Slow motion divides these by
    /// its factor, and turning it off returns to them, so any scale set before Awake becomes the
    /// baseline.
    /// </summary>
    private float _TimeScaleNormal;
    private float _FixedDeltaTimeNormal; 
    private int _SlowMoAnimEffectNameHash;
    /// <summary>
    /// When _AOIPostNewWaveAnimFlag is set and slow motion is off, the next driving Update clears
    /// it and switches to ViewAreaOfInterest. While _AOIPreNewWaveAnimFlag is set, a pending combo
    /// boost is held back.
    /// </summary>
    private bool _AOIPreNewWaveAnimFlag;
    private bool _AOIPostNewWaveAnimFlag;

    /// <summary>
    /// FlagComboSpeedBoost sets this and Update consumes it. The boost is applied only on a driving
    /// frame with slow motion off and neither area-of-interest flag set, so a boost flagged during
    /// slow motion waits until slow motion ends.
    /// </summary>
    private bool _ComboBoostFlag;
    
    private bool _StartCheckpointReached;

	public GhostController _GhostController;
	public GhostController _GhostController2;
    private ComicTextController _ComicTextController;
	public GameObject _CarsListPrefabObject;
	private CarsListPrefab _CarsListPrefab;
	/// <summary>
	/// Adds Time.deltaTime on driving frames only, so it is scaled time and runs slower during slow
	/// motion. restartLevel resets it to zero.
	/// </summary>
	private float _PlayTimeElapsed;

	/// <summary>
	/// Each coin is turned into currency by multiplying by EconomyConfig.CURRENCY_PER_COIN, in the
	/// HUD text, the end-of-race data and the ad data.
	/// </summary>
	private int _CoinsCollected; // game currency, not xp

	public Sprite _BasicGhostSprite;
	public Sprite _BasicGhostProfilePic;
	public Sprite _AdvancedGhostSprite;
	public Sprite _AdvancedGhostProficPic;
	public Sprite _DefaultProfileSprite;	// used when no sprite is available.

	private List<Ghost> _RetardedGhosts;
	private List<GhostController> _RetardedGhostControllers;
    //
    // Level Entry methods
    //
    public static LevelStartData _LevelStartData = null;

	/// <summary>
	/// The static object is created once and then overwritten field by field. Every argument,
	/// including the defaulted ones, replaces the previous value: a call without a ghost sets
	/// _Ghost back to null.
	/// </summary>
	public static void setLevelStartData (MenuEntryType menuEntryType, GameType gameType, Ghost ghost = null, int specificCarTier = 0, LeaderboardPanel.LeaderboardCategory lbCategory = default(LeaderboardPanel.LeaderboardCategory), LeaderboardRow lbRow = null)
	{
		if ( _LevelStartData == null )
		{
			_LevelStartData = new LevelStartData ();
		}
		
		_LevelStartData._MenuEntryType		= menuEntryType;
		_LevelStartData._GameType			= gameType;
		_LevelStartData._Ghost				= ghost;
		_LevelStartData._SpecificCarTier	= specificCarTier;
		_LevelStartData._LeaderboardCategory = lbCategory;
		_LevelStartData._LBRow = lbRow;
	}
    
	/// <summary>
	/// These static getters read _LevelStartData without a null check, so setLevelStartData must
	/// have run since the last gotoMainMenuClearData.
	/// </summary>
	public static MenuEntryType getMenuEntryType()
	{
		return _LevelStartData._MenuEntryType;
	}
	
	public static bool isMenuEntryType(MenuEntryType menuEntryType)
	{
		return (_LevelStartData._MenuEntryType == menuEntryType);
	}

	public static GameType getGameType()
	{
		return _LevelStartData._GameType;
	}

	public static bool isGameType(GameType gameType)
	{
		return (_LevelStartData._GameType == gameType);
	}

	/// <summary>
	/// The branches are checked in order. A Leaderboard entry returns to the leaderboard with this
	/// level, tier, category and type. A Quickplay entry returns to area select in multiplayer
	/// mode. Otherwise, a newly unlocked area opens single-player area select, and anything else
	/// opens track select for this level type. A new unlock therefore never overrides a Leaderboard
	/// or Quickplay entry.
	/// </summary>
	public void ExitToMainMenuFromInGameScreen(SMScreen screen)
	{
		Hashtable showScreenHash = new Hashtable();
        
		if (isMenuEntryType(MenuEntryType.Leaderboard))
        {
        	showScreenHash.Add("levelId", getLevelId());
			showScreenHash.Add("tier", getSpecificCarTier());
			showScreenHash.Add("lbCategory", _LevelStartData._LeaderboardCategory);
			showScreenHash.Add("levelType", getLevelType());
			MainSceneEntryPoint._ScreenIdToShowOnLoad = "ID_LEADERBOARD";
			MainSceneEntryPoint._ScreenDataToShowOnLoad = showScreenHash; 
        }
        else if (isMenuEntryType(MenuEntryType.Quickplay))
        {
			showScreenHash.Add("isMultiplayer", true);
			showScreenHash.Add("tier", getSpecificCarTier());
			MainSceneEntryPoint._ScreenIdToShowOnLoad = "ID_AREA_SELECT";
            MainSceneEntryPoint._ScreenDataToShowOnLoad = showScreenHash;
        }
		else if (isAreaNewlyUnlocked())
		{
    		showScreenHash.Add("isMultiplayer", false);
			MainSceneEntryPoint._ScreenIdToShowOnLoad = "ID_AREA_SELECT";
            MainSceneEntryPoint._ScreenDataToShowOnLoad = showScreenHash;
		}
		else
        {
        	showScreenHash.Add("levelType", getLevelType());
			showScreenHash.Add("isMultiplayer", false);
			MainSceneEntryPoint._ScreenIdToShowOnLoad = "ID_TRACK_SELECT";
            MainSceneEntryPoint._ScreenDataToShowOnLoad = showScreenHash;
        }

		// The clear-data action nulls _LevelStartData, so the hash above must be built from it
		// before the action runs.
		screen.AddPostTransitionAction(ACTION_GOTO_MAIN_MENU_CLEAR_DATA);
		screen.ChangeScene("Main", true, false, false);
	}
    
    /// <summary>
    /// True only for an unlocked-area value from 1 to 6; zero or any value outside that range
    /// counts as no new area.
    /// </summary>
    public bool isAreaNewlyUnlocked()
    {
        int unlockedArea = OnlineProfile.getInstance().getAreaNewlyUnlocked();
        return (unlockedArea > 0 && unlockedArea <= 6);
    }
    
    /// <summary>
    /// Only x changes; Left, and any other value, returns the start position unchanged. Example: a
    /// start at (10, 2, 0) gives Middle (11.5, 2, 0) and Right (13, 2, 0).
    /// </summary>
    public Vector3 getCarPosFromGridPos(GridPos gridPos)
    {
		Vector3 carStartPosition = _LevelMetadata.getCarStartPosition();
		if (gridPos == GridPos.Middle)
		{
			return new Vector3(carStartPosition.x + START_POS_RIGHT_OFFSET_X, carStartPosition.y, carStartPosition.z);
		}
		else if (gridPos == GridPos.Right)
		{
			return new Vector3 (carStartPosition.x + START_POS_RIGHT_OFFSET_X * 2, carStartPosition.y, carStartPosition.z);
		}

		return carStartPosition;
    }
    /// <summary>
    /// Index 0 selects the first ghost controller and every other index, negative included, selects
    /// the second. getGhostName, getGhostProfilePic and getGhostPosition follow the same rule.
    /// </summary>
    public GridPos getGhostGridPos(int index)
	{
		if (index == 0)
		{
			return _GhostController.getGhostGridPos ();
		}
		else
		{
        	return _GhostController2.getGhostGridPos ();
		}
	}

	public string getGhostName(int index, bool firstNameOnly)
	{
		string returnString = "Rival";
		if (index == 0)
		{
			returnString = _GhostController.getGhostName();
		}
		else
		{
			returnString = _GhostController2.getGhostName();
		}

		// This part is a little complicated. This just takes the first sub string (everything up until a space)
		// and returns it.
		if (firstNameOnly){
			// A one-word name makes IndexOf return -1 and is returned whole. "Fast Rival" gives
			// "Fast", and a name starting with a space gives an empty string.
			int firstSpacePos = returnString.IndexOf(' ');
			if (firstSpacePos != -1)
			{
				returnString = returnString.Substring(0, firstSpacePos);
			}
		}
		return returnString;
	}
    
	public Sprite getGhostProfilePic(int index)
	{
		Sprite returnSprite;

		if (index == 0)
		{
			returnSprite = _GhostController.getGhostProfilePic();
		}
		else
		{
			returnSprite = _GhostController2.getGhostProfilePic();
		}

		// Falls back to _DefaultProfileSprite when the ghost controller has no picture.
		// InitGhostToLoad sets up the leaderboard ghost with a null picture.
		if (returnSprite == null)
		{
			returnSprite = _DefaultProfileSprite;
		}

		return returnSprite;
	}

/// <summary>
/// Needs createCar to have run first, because getCarId and getCarTier read _CarData without a
/// check. In level-editor builds it switches straight to Playing. Otherwise the HUD countdown runs,
/// and onCountdownComplete sets Playing later.
/// </summary>
public static void startLevel()
{
    // Start level music
    AudioManager.getInstance().PlayMusic("ID_INGAME_MUSIC", true, true, false, 0f, false, Config.INGAME_MUSIC_VOLUME);
    // The player's run is recorded into the first ghost controller with the current car, skin and
    // start slot. setLevelEndData, captureRetardedGhost and saveGhostFile later read that
    // recording through getGhostToSave.
    getInstance()._GhostController.initGhostToSave(getInstance().getCarId(), getInstance().getSkinId(), getInstance().getPlayerGridPos());
    // createMiniMap left this camera inactive; it is shown only from here on.
    getInstance()._MiniMapCamera.gameObject.SetActive(true);

    getInstance()._HUDScreen.init(true);
    getInstance()._CameraController.doStartLevelZoomOut();

    if (Defines.getInstance()._LevelEditorBuild)
    {
        getInstance().setState(State.Playing);
    }
    else
    {
        getInstance()._HUDScreen.startCountdown();
    }
    if(Config.SHOW_TURN_BUTTONS)
    {
	    getInstance()._HUDScreen.StartArrowFade();
    }

	// Tell analytics that a level has begun, with extra events for multiplayer.
	if (getInstance ().isMultiplayer (getGameType (), true, true))
	{
		// Quickplay is checked before challenge. Any remaining multiplayer type, which here can
		// only be Leaderboard, gets the leaderboard start event with the category chosen in the
		// menu.
		if (getInstance().isQuickplay (getGameType ()))
		{
			Analytics.getInstance ().quickplayLevelStart ();
		}
		else if (getInstance().isChallenge (getGameType ()))
		{
			Analytics.getInstance ().levelStartChallengeLeaderboard (getInstance()._LevelMetadata.getLevelId(), getInstance ().getCarId (), getInstance ().getCarTier ());
		}
		else
		{
			Analytics.getInstance ().levelStartMultiplayerLeaderboard (getInstance()._LevelMetadata.getLevelId(), getInstance ().getCarId (), getInstance ().getCarTier (), _LevelStartData._LeaderboardCategory);
		}
	}
	// The general start event and the per-level start counter run for every game type, single
	// player included.
	Analytics.getInstance().levelStart(getInstance()._LevelMetadata.getLevelId(), getInstance().getCarId());
	OnlineProfile.getInstance().incNumLevelStarts(getInstance()._LevelMetadata.getLevelId());
}

/// <summary>
/// With no chosen ghost, the level's easy recording takes the middle slot as Basic and the hard
/// recording takes the right slot as Advanced. With a chosen ghost, that ghost takes the middle
/// slot as Leaderboard. The right slot then gets the easy recording until the level's basic
/// completion is set (or the level-editor hard-ghost flag is on), and the hard one after that. A
/// missing recording leaves that controller as it was, for example from the previous run after a
/// restart.
/// </summary>
public static void InitGhostToLoad()
{
    TextAsset ghostToPlay = null;
    Sprite profilePic = null;

	// Level-editor builds in RetardedGhosts mode skip ghost setup entirely.
	if (Defines.getInstance ()._LevelEditorBuild && isGameType (GameType.RetardedGhosts))
	{
		return;
	}
    
    if (_LevelStartData._Ghost == null)
    {
        ghostToPlay = getInstance()._LevelMetadata._GhostDataEasy;
        profilePic = getInstance ()._BasicGhostSprite;
        // TextAsset converts to bool as a Unity object, so an unassigned recording skips the setup
        // call.
        if (ghostToPlay)
        {
            getInstance()._GhostController.initGhostToPlayWithBytes(ghostToPlay, profilePic, getInstance().getLevelMetadata()._CarRotation, GridPos.Middle, GhostController.GhostType.Basic);
        }
        
        ghostToPlay = getInstance()._LevelMetadata._GhostDataHard;
        profilePic = getInstance ()._AdvancedGhostSprite;
        if (ghostToPlay)
        {				
        getInstance()._GhostController2.initGhostToPlayWithBytes(ghostToPlay, profilePic, getInstance().getLevelMetadata()._CarRotation, GridPos.Right, GhostController.GhostType.Advanced);
        }
    }
    else
    {
    	getInstance()._GhostController.initGhostToPlay(_LevelStartData._Ghost, null, getInstance().getLevelMetadata()._CarRotation, GridPos.Middle, GhostController.GhostType.Leaderboard, _LevelStartData._LBRow);

		// Switch on level first-playing-state.
		if (!Defines.getInstance()._LevelEditorHardGhost && !OnlineProfile.getInstance().hasCompletedLevel(false, getInstance()._LevelMetadata.getLevelId()))
		{
			//easy ghost
        	ghostToPlay = getInstance()._LevelMetadata._GhostDataEasy;
        	profilePic = getInstance ()._BasicGhostSprite;
        	if (ghostToPlay)
        	{         
        		getInstance()._GhostController2.initGhostToPlayWithBytes(ghostToPlay, profilePic, getInstance().getLevelMetadata()._CarRotation, GridPos.Right, GhostController.GhostType.Basic);
        	}
		}
		else
		{
			// hard ghost
        	ghostToPlay = getInstance()._LevelMetadata._GhostDataHard;
        	profilePic = getInstance ()._AdvancedGhostSprite;
        	if (ghostToPlay)
        	{         
        		getInstance()._GhostController2.initGhostToPlayWithBytes(ghostToPlay, profilePic, getInstance().getLevelMetadata()._CarRotation, GridPos.Right, GhostController.GhostType.Advanced);
        	}
    	}
    }
}

/// <summary>
/// Sets the state before telling the HUD, and skips the HUD call when no HUD has been set.
/// </summary>
public static void unpauseGame()
{
    getInstance().setState(State.Playing);
    
    if (getInstance()._HUDScreen != null)
    {
        getInstance()._HUDScreen.HandleUnpause();
    }
}

/// <summary>
/// When the app goes to the background during a race that is not already paused, the HUD's pause
/// handling runs. Resuming does not unpause here, while AppManager is told in both directions.
/// </summary>
private void OnApplicationPause(bool pauseState)
{
    if (_HUDScreen != null
		&& pauseState
        && !isState(State.Paused))
    {
        _HUDScreen.HandlePause();
    }

	AppManager.getInstance().OnApplicationPause (pauseState);
}

//
// MonoBehaviour
//
private void gotoMainMenuClearData()
{
    // After _LevelStartData is cleared, the static getters throw until setLevelStartData runs
    // again. The car is destroyed first, then this controller's object, and OnDestroy then clears
    // the singleton.
    _LevelStartData = null;
    AudioManager.getInstance().StopAllMusic(true);
    ToastyController.GetInstance().ClearToasties();
    destroyCar();
    Destroy(gameObject);
}

/// <summary>
/// Order matters. The cars list must exist before the GhostController constructors take it, and
/// _LevelMetadata.init must run before its spawn vertex, items, checkpoints and level rect are
/// read, here and in initCameras. Components are looked up by type name on this same object, so
/// they must be attached to it.
/// </summary>
private void Awake()
{
    // Set the static singleton 
    _INSTANCE = this;
	_CarsListPrefab = _CarsListPrefabObject.GetComponent<CarsListPrefab> ();

    _State = State.None;

    // Store normal timescale
    _TimeScaleNormal        = Time.timeScale;
    _FixedDeltaTimeNormal   = Time.fixedDeltaTime;
        
	// Load all metadata for level
	_LevelMetadata = _LevelOutputObject.GetComponent<LevelMetadata>();
	_LevelMetadata.init();

    // Both controllers are created whether or not recordings exist, replacing any value in these
    // public fields. The update loops call them without null checks.
    _GhostController = new GhostController(_CarsListPrefab);
    _GhostController2 = new GhostController(_CarsListPrefab);

    _SpawnVertexRoot = _LevelMetadata.getRootSpawnVertex();
    _DestructiblesController = GetComponent("DestructiblesController") as DestructiblesController;
    _DestructiblesController.init(_LevelMetadata.getDestructibleItems()); 

    _BoosterController = GetComponent("BoosterController") as BoosterController;
    _BoosterController.init(_LevelMetadata.getBoosters());

    _CheckpointController = GetComponent("CheckpointController") as CheckpointController;
    _CheckpointController.init(_LevelMetadata.getCheckpoints(), _LevelMetadata.getLevelId());

    _SkidTrailController = GetComponent("SkidTrailController") as SkidTrailController;
    _SkidTrailController.init(false);
    
    _TutorialController = GetComponent("TutorialController") as TutorialController;

    _ComicTextController = GetComponent("ComicTextController") as ComicTextController;

    // Initialise cameras
    initCameras();
	// Initialise other things.
    _OverlayContainer = new GameObject("OverlayContainer");

    _ScreenshotController = GetComponent("FreeRacingScreenshotController") as FreeRacingScreenshotController;
}

public static CoreGameController getInstance()
{
    return _INSTANCE;
}

public SpawnVertex getSpawnVertexRoot()
{
    return _SpawnVertexRoot;
}

/// <summary>
/// Instantiates the main camera prefab, then takes the controller from Camera.main. The two refer
/// to the same camera only if the prefab's camera is the one tagged MainCamera. The controller is
/// bounded by the level rect and placed at the player's start slot.
/// </summary>
private void initCameras()
{
    // Create new cameras and obtain reference to camera components
    GameObject mainCameraObject = Instantiate<GameObject>(_MainGameCameraPrefab);
    _MainGameCamera = mainCameraObject.GetComponent<Camera>();
    _CameraController = Camera.main.GetComponent<InGameCameraController>();
    _CameraController.setLevelRect(_LevelMetadata.getLevelRect());

    _CameraController.setCameraBoundedPos(getCarPosFromGridPos(getPlayerGridPos()));
}

public Camera getMainCamera()
{
    return _MainGameCamera;
}

public CarsListPrefab getCarsListPrefab()
{
	return _CarsListPrefab;
}

public LevelsConfig.LevelType getLevelType()
{
	return LevelsConfig.getInstance().getLevelTypeFromLevelId(getLevelId());
}

public LevelMetadata getLevelMetadata()
{
    return _LevelMetadata;
}

/// <summary>
/// setState calls this once, on entering LevelCompleteMenu. It builds the results for the game-over
/// screen and applies the race's effects to the saved profile. The player's time comes from the HUD
/// rounded to milliseconds. Currency starts as coins times CURRENCY_PER_COIN, and each win bonus is
/// added to both _WinCoinBonusAmout and _CurrencyEarned.
/// </summary>
private void setLevelEndData()
{
    bool unlockAdvanced = false;

    _LevelEndData = new LevelEndData();
    _LevelEndData._GameType             = getGameType ();
    _LevelEndData._LevelId              = getLevelId ();
    _LevelEndData._LevelType            = getLevelType ();
    _LevelEndData._CarTier              = getCarTier ();
    _LevelEndData._CarData              = _CarData;
    _LevelEndData._CarModel             = _CarModel;
    _LevelEndData._MyTime               = getTotalTime (true);
    _LevelEndData._CurrencyEarned       = _CoinsCollected * EconomyConfig.CURRENCY_PER_COIN;

    _LevelEndData._ChallengeGhost       = _LevelStartData._Ghost;
    _LevelEndData._ChallengeLBRow       = _LevelStartData._LBRow;

	// Three rows are built: the player, then both ghosts. They are sorted by ascending time, so
	// the fastest comes first. List.Sort is not stable, so rows with equal times may come out in
	// either order.
	_LevelEndData._RaceResultData = new List<RaceResultData>();
	_LevelEndData._RaceResultData.Add (new RaceResultData (MasterText.GetText(142), _LevelEndData._MyTime, GhostController.GhostType.Me, _LevelEndData._CarTier, SocialHelper.getInstance().GetMyPicture()));
	_LevelEndData._RaceResultData.Add (new RaceResultData (_GhostController.getGhostName(), _GhostController.getPlayedGhostTime(), _GhostController.getGhostType(), _GhostController.getGhostToPlay().getCarTier(), _GhostController.getGhostProfilePic()));
	_LevelEndData._RaceResultData.Add (new RaceResultData (_GhostController2.getGhostName(), _GhostController2.getPlayedGhostTime(), _GhostController2.getGhostType(), _GhostController2.getGhostToPlay().getCarTier(), _GhostController2.getGhostProfilePic()));
	// Comparison function to sort race result data by time values
	_LevelEndData._RaceResultData.Sort(delegate(RaceResultData raceData1, RaceResultData raceData2)
	{
		return raceData1._Time.CompareTo(raceData2._Time);
	}
	); // Sort lambda

	// Check for new best time & set in save
	float bestTimeBefore = OnlineProfile.getInstance ().getBestTime (_LevelEndData._LevelId, _LevelEndData._CarTier);
	// bestTimeBefore is read on the line above, before this call can replace it. The leaderboard
	// bonus below compares the opponent with the player's previous best, not with this run.
	OnlineProfile.getInstance ().checkAndSetBestTime (_LevelEndData._LevelId, _LevelEndData._MyTime, _GhostController.getGhostToSave(), getCarTier ()); /* for MY current best time (new or not) */
	_GhostController.recordGhostFinalTime (_LevelEndData._MyTime); /* for setting timings for retarded ghosts */

	// Caclulate win/loss bonuses
	bool beatBasicGhost = _LevelEndData.beatGhostType (GhostController.GhostType.Basic);
	bool beatAdvancedGhost = _LevelEndData.beatGhostType (GhostController.GhostType.Advanced);
	bool beatLBGhost = _LevelEndData.beatGhostType (GhostController.GhostType.Leaderboard);
	// reset the number of losses in a row if they won
	if (!beatBasicGhost || (!beatAdvancedGhost && !beatLBGhost))
	{
		// The loss streak grows unless the Basic ghost was beaten together with the Advanced or
		// Leaderboard ghost. Beating only the Basic ghost still counts as a loss here.
		OnlineProfile.getInstance().IncNumberOfLossesInARow();
	}
	else
	{
		OnlineProfile.getInstance().ResetNumberOfLossesInARow();
	}
	int currencyBonus = 0;

	// Save this race's ghost, marked as passed or failed
	if (beatBasicGhost || beatAdvancedGhost)
	{
		// "pass" means the Basic or the Advanced ghost was beaten; a Leaderboard win alone is
		// posted as "fail".
		captureRetardedGhost("pass");
	}
	else
	{
		captureRetardedGhost("fail");
	}

	// The leaderboard bonus needs a win in a car tier no higher than the opponent's, plus either
	// no previous best (0) or a previous best slower than the opponent. Example: a best of 65.4 s
	// against 62.9 s truncates to a delta of 2, giving WIN_MIN + 2 × SEC_DIFF, capped at WIN_MAX.
	// With no previous best the difference is negative, and Max clamps the delta to 0.
	if (beatLBGhost && (getCarTier() <= _LevelEndData.getTierForGhostType (GhostController.GhostType.Leaderboard)))
	{
		float oppTime = _LevelEndData.getTimeForGhostType (GhostController.GhostType.Leaderboard);
		if (bestTimeBefore == 0 || bestTimeBefore > oppTime)
		{
			int deltaInSeconds = Mathf.Max (0, (int)(bestTimeBefore - oppTime));
            
            int deltaCurrencyValue = EconomyConfig.CURRENCY_PER_MULTIPLAYER_WIN_MIN + deltaInSeconds * EconomyConfig.CURRENCY_PER_MULTIPLAYER_SEC_DIFF;
            currencyBonus = Mathf.Min(EconomyConfig.CURRENCY_PER_MULTIPLAYER_WIN_MAX, deltaCurrencyValue);

			_LevelEndData._WinCoinBonusAmout += currencyBonus;
            _LevelEndData._CurrencyEarned += currencyBonus;
		}
	}

	// The first-win bonus check must come before setLevelComplete below, or it would never pay.
	// The bonus is taken from CURRENCY_PER_BASIC_WIN by the level's area index.
	if (beatBasicGhost)
	{
		// bonus for first win, based on area
		if (!OnlineProfile.getInstance().hasCompletedLevel(false, _LevelEndData._LevelId))
		{
			Analytics.getInstance().levelPassedBasic(_LevelEndData);

            int areaIndex = LevelsConfig.getInstance().getAreaIndexFromLevelId(getLevelEndData()._LevelId);
            areaIndex = Mathf.Clamp(areaIndex, 0, EconomyConfig.CURRENCY_PER_BASIC_WIN.Count);
            currencyBonus = EconomyConfig.CURRENCY_PER_BASIC_WIN[areaIndex];
            _LevelEndData._WinCoinBonusAmout += currencyBonus;
            _LevelEndData._CurrencyEarned += currencyBonus;
        }

		// Set level complete
		bool isTutorial = isTutorialLevel();
		// isTutorial is read on the line above, before this call. isTutorialLevel is true only
		// while the first level is uncompleted, so reading it after this call would give false.
		// When the tutorial is passed or LevelsConfig reports the group unlocked, every next-group
		// level is unlocked and the profile is saved.
		OnlineProfile.getInstance ().setLevelComplete (false, _LevelEndData._LevelId);
		if (isTutorial || LevelsConfig.getInstance().checkForLevelGroupUnlocked(_LevelEndData._LevelId))
		{
			List<string> nextLevelIds = LevelsConfig.getInstance().getNextLevelGroupIds(_LevelEndData._LevelId);
			foreach(string nextLevelId in nextLevelIds)
			{
				OnlineProfile.getInstance ().unlockLevel (nextLevelId, true, true);
			}
			OnlineProfile.getInstance ().__SaveDataset_ONLY_USE_IF_YOU_KNOW_WHAT_YOURE_DOING (false, false);
		}
	}
	// Follows the same pattern with the advanced completion flag: a first-time bonus from
	// CURRENCY_PER_ADVANCED_WIN, then completion, then a bonus level unlocked and saved if
	// LevelsConfig names one. unlockAdvanced tells analytics whether this was the first advanced
	// win.
	if (beatAdvancedGhost)
	{
		// bonus for first win, based on area
		if (!OnlineProfile.getInstance().hasCompletedLevel(true, _LevelEndData._LevelId))
		{	
			unlockAdvanced = true;

            int areaIndex = LevelsConfig.getInstance().getAreaIndexFromLevelId(getLevelEndData()._LevelId);
            areaIndex = Mathf.Clamp(areaIndex, 0, EconomyConfig.CURRENCY_PER_ADVANCED_WIN.Count);
            currencyBonus = EconomyConfig.CURRENCY_PER_ADVANCED_WIN[areaIndex];
            _LevelEndData._WinCoinBonusAmout += currencyBonus;
            _LevelEndData._CurrencyEarned += currencyBonus;
        }

		OnlineProfile.getInstance().setLevelComplete (true, _LevelEndData._LevelId);

		string nextBonusLevelId = LevelsConfig.getInstance().checkForBonusLevelIdUnlocked(_LevelEndData._LevelId);
		if (nextBonusLevelId != null)
		{
            OnlineProfile.getInstance().unlockLevel(nextBonusLevelId, true, true);
			OnlineProfile.getInstance ().__SaveDataset_ONLY_USE_IF_YOU_KNOW_WHAT_YOURE_DOING (false, false);
		}

		Analytics.getInstance().levelPassedAdvanced(_LevelEndData, unlockAdvanced);
	}

	// Missions, the currency display and the finish counter are updated for every finished race,
	// won or lost. The extra profile save runs only when SMApplicationHelper reports the iPhone
	// player platform.
	MissionController.getInstance().updateGameOverMissions(getGameType (), true, beatBasicGhost, beatAdvancedGhost, beatLBGhost, _LevelEndData._LevelId, getCarTier());
	
	CurrencyController.getInstance().incCurrencyDisplayUnits (_LevelEndData._CurrencyEarned, CurrencyController.CurrencyType.Race);

	OnlineProfile.getInstance().incNumLevelFinishes(getInstance()._LevelMetadata.getLevelId());
    if (SMApplicationHelper.IsAvailableOn(RuntimePlatform.IPhonePlayer))
    {
        OnlineProfile.getInstance().__SaveDataset_ONLY_USE_IF_YOU_KNOW_WHAT_YOURE_DOING (false, false);
    }
}

public LevelEndData getLevelEndData()
{
    return _LevelEndData;
}

public void setHudScreen(HUDScreen hudScreen)
{
    _HUDScreen = hudScreen;
    _HUDScaleFactor = _HUDScreen.GetComponent<Canvas>().scaleFactor;
}

/// <summary>
/// RetardedGhosts and normal play both start on Left; only the ghost-recording define moves the
/// player to Middle. The RetardedGhosts check comes first, so it wins over recording.
/// </summary>
public GridPos getPlayerGridPos()
{
    // if replaying race as rival or retarded ghost send player to start
    if (isGameType(GameType.RetardedGhosts))
    {
        return GridPos.Left;
    }
    // single player ghost recording mode
	if (Defines.getInstance ()._RecordGhost)
	{
		return GridPos.Middle;
	}

	return GridPos.Left;
}

/// <summary>
/// DestroyImmediate removes the car at once rather than at the end of the frame. All four
/// references are then nulled, so the null-checked getters return their defaults.
/// </summary>
public void destroyCar()
{
    DestroyImmediate(_CarObject);
    _CarObject = null;
	_CarModel = null;
	_CarData = null;
    _CarController = null;
}

/// <summary>
/// Places the car at the player's start slot with the level's rotation, then looks up its data by
/// the model's car ID.
/// </summary>
public void createCar(GameObject carPrefab)
{
	// Creates and initialises the car
	_CarObject = Instantiate<GameObject>(carPrefab);
	_CarObject.transform.position = getCarPosFromGridPos (getPlayerGridPos ());
	_CarObject.transform.rotation = _LevelMetadata.getCarRotation();
	_CarModel = _CarObject.GetComponent<CarModel>();
	_CarData = CarConfig.getInstance().getCarData (_CarModel._CarID);

    // Set a reference to the car's controller
    _CarController = (CarController)_CarObject.GetComponent<CarController>();
    string levelId = _LevelMetadata.getLevelId();
    // Where keeps only indices 0 and 1 of LEVELS_DATA, and Any compares their scene IDs with this
    // level. The warning check is therefore on only for the first two listed levels.
    _CarController.setWarningCheck(LevelsConfig.getInstance().LEVELS_DATA.Where((ld,i) => i <= 1).Any(ld => levelId == ld._LevelSceneId));
}

public ComicTextController getComicTextController()
{
    return _ComicTextController;
}

/// <summary>
/// Builds the mini map camera and a track sprite on the mini map layer, then leaves the camera
/// inactive until startLevel turns it on.
/// </summary>
public void createMiniMap()
{
    // Create mini map camera
    GameObject miniMapCameraObject = Instantiate<GameObject>(_MiniMapCameraPrefab);
    _MiniMapCamera = miniMapCameraObject.GetComponent<Camera>();
    setMiniMapTrack();
    _MiniMapCameraController = miniMapCameraObject.GetComponent<MiniMapCameraController>();
    _MiniMapCameraController.init(getMiniMapSprite(), _HUDScaleFactor);
    _MiniMapCamera.gameObject.SetActive(false);
}

/// <summary>
/// Relies on Awake having built the metadata and ghost controllers. Existing screens are cleared
/// unless the scene came from the preloader. The HUD is pushed, then car select on top of it, and
/// the mini map is created last.
/// </summary>
private void Start()
{
	// A loading start time of zero or less means none was recorded, so the load-time event is
	// skipped.
	if (SplashScreen._LoadingStartTime > 0)
		Analytics.getInstance().launchLoadingTime(SMUtils.getTimeSinceEpochSecs() - SplashScreen._LoadingStartTime, SplashScreen._FirstLaunch);
    // Load level specific voice over
    _ComicTextController.LoadComicText();

    // Load whatever Ghost(s) we're playing
    InitGhostToLoad();
            
	if (!ScreenManager._FromPreloader)
	{
		ScreenManager.GetInstance().PopAllScreens();
	}

	AudioManager.getInstance().PlayMusic ("ID_INGAME_MUSIC", false, true, true, 0f, false, Config.INGAME_MUSIC_VOLUME);

	// Push screens
	ScreenManager.GetInstance().PushScreen("ID_HUD");
	Hashtable carSelectScreenData = new Hashtable();
    carSelectScreenData.Add("specificCarTier", getSpecificCarTier());
    carSelectScreenData.Add("levelId", getLevelId());
	ScreenManager.GetInstance().PushScreen("ID_CAR_SELECT", carSelectScreenData);    
            
    createMiniMap();
}

//
// Update
//
private void Update()
{
	// Car audio updates whenever a car exists, is not respawning and the finish animation is not
	// playing, even outside the driving states.
	if (_CarController != null
        && !_CarController.isCarRespawning()
        && !isState(State.LevelCompletePlaying))
	{
		_CarController.updateAudio();
	}
    // Runs every frame without a null check, so setHudScreen must have run before the first
    // Update.
    _HUDScreen.updateNameIndicators();
    
    if (isDriving())
    {
		_PlayTimeElapsed += Time.deltaTime;
        
        if (_CarController != null)
        {
            _CarController.manualUpdate();
        }
        
        // player and ghost time updated in manual fixed update so graph matches time
        //update hud
        _HUDScreen.updateHUD(isState (State.Playing));
        
        if (!_SlowMoEnabled)
        {
            if (_AOIPostNewWaveAnimFlag)
            {
                _AOIPostNewWaveAnimFlag = false;
                // ViewAreaOfInterest is not a driving state, so driving updates stop until the
                // state changes back. Only one deferred event fires per frame: the
                // area-of-interest view first, else the combo boost.
                setState(State.ViewAreaOfInterest);
            }
            else if (!_AOIPreNewWaveAnimFlag)
            {
                if (_ComboBoostFlag)
                {
                    _ComboBoostFlag = false;
                    DoComboSpeedBoost();
                }
            }
        }
        
        _GhostController.ManualUpdate();
        _GhostController2.ManualUpdate();
		if (isGameType (GameType.RetardedGhosts))
		{
			for (int i = 0; i < _RetardedGhostControllers.Count; i++)
			{
				_RetardedGhostControllers[i].ManualUpdate();
			}
		}
    }
    else if (isState(State.ViewAreaOfInterest)
            || isState(State.LevelCompleteMenu))
    {
        _HUDScreen.updateHUD(false);
    }
}

/// <summary>
/// Physics-rate updates for the car, ghosts and boosters while driving. Unlike the car call, the
/// ghost calls read _CarObject without a check, so a car must exist whenever the state is a driving
/// one.
/// </summary>
private void FixedUpdate()
{
    if (isDriving())
    {
		if (_CarController != null)
		{
			_CarController.manualFixedUpdate();
		}

        // The ghosts get the car's transform and the HUD total time, so their playback is measured
        // against the same clock the player sees.
        _GhostController.manualFixedUpdate(_CarObject.transform, _HUDScreen.getTotalTime());
        _GhostController2.manualFixedUpdate(_CarObject.transform, _HUDScreen.getTotalTime());
		if (isGameType (GameType.RetardedGhosts))
		{
			for (int i = 0; i < _RetardedGhostControllers.Count; i++)
			{
				_RetardedGhostControllers[i].manualFixedUpdate(_CarObject.transform, _HUDScreen.getTotalTime());
			}
		}
        _BoosterController.manualFixedUpdate(_CarController);
    }
}

/// <summary>
/// Cameras follow only while driving, after Update and FixedUpdate have moved the car this frame.
/// </summary>
private void LateUpdate()
{
    if (isDriving())
    {
        // Update camera
        _CameraController.manualLateUpdate();
        _MiniMapCameraController.manualLateUpdate();
    }
}

//
// Level Control
//

public bool isTutorialLevel()
{
    return (_LevelMetadata.getLevelId() == Config.FIRST_LEVEL_ID) && !OnlineProfile.getInstance().hasCompletedLevel(false, Config.FIRST_LEVEL_ID);
}

public string getLevelId()
{
    return _LevelMetadata.getLevelId();
}

public bool isState(State state)
{
    return (_State == state);
}

/// <summary>
/// Does nothing when the state is unchanged, so repeated calls cannot restart the game-over delay
/// or build the results twice. The new state is then passed to the car and both ghost controllers.
/// _CarController is not null-checked there, so a car must exist for any change.
/// </summary>
public void setState(State state)
{
    if (_State != state)
	{
        if (state == State.LevelCompletePlaying)
        {
			// The finish-line screenshot uses the car sprite and the last checkpoint. The
			// coroutine then switches to LevelCompleteMenu after GAMEOVER_SCREEN_DELAY.
			_ScreenshotController.ScreenshotEvent("EVENT_FINISH_LINE", _CarController._CarSprite.gameObject, _CheckpointController.GetLastCheckpoint());
            _GameOverDelayEnumator = delayGotoGameOverScreen();
            StartCoroutine(_GameOverDelayEnumator);
        }
        else if (state == State.LevelCompleteMenu)
        {
            // The results are built before saveGhostFile runs, because it names the file from
            // _LevelEndData._LevelId.
            setLevelEndData();
            saveGhostFile();
            _HUDScreen.gameObject.SetActive(false);
            _MiniMapCamera.gameObject.SetActive(false);
            Hashtable gameOverScreenData = new Hashtable();
            gameOverScreenData.Add("levelData", _LevelEndData);
            ScreenManager.GetInstance().PushScreen("ID_GAME_OVER", gameOverScreenData);
        }
        
        // Set states of components
		_State = state;
        _CarController.setState(state);
		_GhostController.setState(state);
		_GhostController2.setState(state);
    }
}

private IEnumerator delayGotoGameOverScreen()
{
    yield return new WaitForSeconds(GAMEOVER_SCREEN_DELAY);
    setState(State.LevelCompleteMenu);
}

/// <summary>
/// The finish animation counts as driving, so the car, ghosts and cameras keep updating through the
/// game-over delay.
/// </summary>
public bool isDriving()
{
    return (isState(State.Playing) || isState(State.LevelCompletePlaying));
}

//
// Car
//
public Vector3 getCarPosition () //This is used for camera. It means that we want to centre the camera directly between the two wheels
{
	// Before any car exists, the player's start slot is returned so the camera still has a target.
	if (_CarObject != null)
	{
		return _CarObject.transform.position; //this gets the centre of the axle.
	}
	else
	{
		return getCarPosFromGridPos(getPlayerGridPos ());
	}
}

public Vector3 getLevelStartPos()
{
    return getCarPosFromGridPos(GridPos.Middle);
}

/// <summary>
/// Both wheels require the left wheel object to exist. A missing car or wheel gives Vector3.zero.
/// </summary>
public Vector3 getCarWheelPosition(bool isLeft) 
{
	if (_CarController != null && _CarController._LeftWheelObject != null)
	{
	        if (isLeft)
	        {
	            return _CarController._LeftWheelObject.transform.position;
	        }
	        else
	        {
                if (_CarController._RightWheelObject != null)
                {
                    return _CarController._RightWheelObject.transform.position;
                }
            }
    }
    return Vector3.zero;
}

public Vector3 getCarCentrePos()
{
    if (_CarController != null)
    {
        return _CarController.transform.position;
    }
    else
    {
		return Vector3.zero;	
    }
}

public GroundType GetGroundType()
{
	if (_CarController != null)
	{
		return _CarController.GetGroundType();
	}
	else
	{
		return GroundType.ROAD;
	}
}

public Vector2 getCarVelocity()
{
    if (_CarController != null)
    {
        return _CarController.getVelocity();
    }
    return Vector2.zero;
}

public Vector2 getCarLateralVelocity()
{
    if (_CarController != null)
    {
        return _CarController.getLateralVelocity();
    }
    return Vector3.zero;
}

public bool showSkidmarks()
{
    if (_CarController != null)
    {
        return _CarController.showSkidmarks();
    }
    return false;
}

public bool isCarOnRoad()
{
    return _CarController._RoadActive;
}

/// <summary>
/// Posts the recorded run with its outcome tag ("pass", "fail" or "restarted" from the callers
/// here) when the profile says this level and car should be saved.
/// </summary>
public void captureRetardedGhost(string levelState)
{
    // Any exception is logged and swallowed, so a failed post does not stop the results or the
    // restart that called it.
    try
    {
        if (OnlineProfile.getInstance().shouldSaveRetardedGhost(getLevelId(), getCarId()))
        {
            OnlineProfile.getInstance().postRetardedGhost(getLevelId(), getCarTier(), getCarId(), _GhostController.getGhostToSave(), levelState);
        }
    }
    catch (Exception exception)
    {
        Debug.LogException(exception);
    }
}

/// <summary>
/// With fromButton, the abandoned run is recorded with its current time, posted as restarted and
/// counted as a loss before anything is reset. Everything is then returned to its pre-race state,
/// and car select is pushed.
/// </summary>
public void restartLevel(bool fromButton = false)
{
	if (fromButton)
	{
		_GhostController.recordGhostFinalTime (getTotalTime (true));
		captureRetardedGhost("restarted");
        OnlineProfile.getInstance().IncNumberOfLossesInARow();
	}

    // The ad data is captured before destroyCar, because it needs _CarData and _CarModel.
    ShowAdData showAdData = new ShowAdData();
    showAdData._LevelId = getLevelId();
    showAdData._CarData = _CarData;
    showAdData._CarModel = _CarModel;
    showAdData._CarTier = getCarTier();
    showAdData._CurrencyEarnedNoBonus = _CoinsCollected * EconomyConfig.CURRENCY_PER_COIN;
    
    _State = State.None;
    // All sound effects stop except the win and lose sounds.
    AudioManager.getInstance().StopAllSfx(true, new List<string>() {"ID_YOU_WIN", "ID_YOU_LOSE"}, false, false);

    if (fromButton)
    {
        Analytics.getInstance().levelRetryButton(_LevelMetadata.getLevelId(), getCarId(), getGameType());
    }
    
    destroyCar();

    InitGhostToLoad();

    _LevelEndData = null;

    _PlayTimeElapsed = 0f;
    
    _AOIPreNewWaveAnimFlag = false;
    _AOIPostNewWaveAnimFlag = false;

    _ComboBoostFlag = false;
    // A tween time of 0 sets the normal scales at once. This acts only if slow motion was on.
    setSlowMo(false, 1f, 0f, false, false);
        
    _CameraController.resetCamera();
    _MiniMapCameraController.resetCamera();

    destroyCar();
    clearOverlayObjects();
    
    _DestructiblesController.resetItems();
    _BoosterController.resetItems();
    _SkidTrailController.init(true);
    _CheckpointController.reset();
    _ScreenshotController.reset();

	_StartCheckpointReached = false;

    // Reset the coins collected
    _CoinsCollected = 0;

    // Reset tutorial box colliders if tutorial level
    ResetTutorialBoxColliders();

    Hashtable carSelectScreenData = new Hashtable();
    carSelectScreenData.Add("specificCarTier", getSpecificCarTier());
    carSelectScreenData.Add("showAdData", showAdData);
    carSelectScreenData.Add("levelId", getLevelId());
    ScreenManager.GetInstance().PushScreen("ID_CAR_SELECT", carSelectScreenData);

    if (fromButton)
    {
        _MiniMapCamera.gameObject.SetActive(false);
        _HUDScreen.gameObject.SetActive(false);
    }
}

/// <summary>
/// Destroy is deferred until after the current update, so the child list does not change during
/// this loop.
/// </summary>
private void clearOverlayObjects()
{
    foreach (Transform child in _OverlayContainer.transform)
    {
        GameObject.Destroy(child.gameObject);
    }
}

public int getSpeedMPH()
{
    return _CarController.getSpeedMPH();
}

public int getMaxSpeedMPH()
{
    if (_CarController != null)
    {
        return _CarController.getMaxSpeedMPH();
    }
    return 0;
}

public float getAcceleration()
{
    return _CarController.getAcceleration();
}

public bool isDrivingBadly()
{
    return _CarController.isDrivingBadly();
}

public float secondsTillBadDrivingReset()
{
    return _CarController.secondsTillBadDrivingReset();
}

public Color getDefaultSkidColor()
{
    return _LevelMetadata.getSkidColor();
}

/// <summary>
/// Pauses when the car is moving at all and resumes Playing when it is still. It goes through
/// setState, so the car and ghost controllers are told.
/// </summary>
public void toggleCarVelocity()
{
    if (_CarController.getVelocity().magnitude > 0f)
    {
        setState(State.Paused);
    }
    else
    {
        setState(State.Playing);
    }
}

public Transform getOverlayContainer()
{
    return _OverlayContainer.transform;
}

/// <summary>
/// Stops every iTween on this object, the slow-motion tweens included, so none calls back into a
/// destroyed controller. The time scales stay wherever a stopped tween left them.
/// </summary>
public void OnDestroy()
{
    iTween.Stop(gameObject);
    _INSTANCE = null;
}

/// <summary>
/// The HUD is told whichever car finishes, but only the player's finish starts
/// LevelCompletePlaying. A rival finishing first does not end the race.
/// </summary>
public void doLevelComplete(bool rival)	
{
    _HUDScreen.onLevelComplete(rival);
    if (!rival)
    {
		setState(State.LevelCompletePlaying);
    }
}

public void setCarSpeedBoost(bool boosting)
{
    _CarController.setCarSpeedBoost(boosting);
}

/**
 * Flags to the CoreGameController that a ComboBoost needs to be applied.
 */
public void FlagComboSpeedBoost()
{
	_ComboBoostFlag = true;
}

public bool isCarJumping()
{
	return _CarController.isCarJumping();
}

public float getTimeRemaining()
{
    return _HUDScreen.getTimeValue();
}

public float getTotalTime(bool roundTime)
{
    float totalTime = _HUDScreen.getTotalTime();
    if (roundTime)
    {
        // Rounds to three decimals, so 83.45678 s becomes 83.457.
        totalTime = (float) Math.Round(totalTime, 3);
    }
    return totalTime;
}

/// <summary>
/// The car's boost coroutine runs on this object, so it stops if this object is destroyed. The HUD
/// boost meter empties at once.
/// </summary>
public void DoComboSpeedBoost()
{
    StartCoroutine(_CarController.ComboSpeedBoost());
    // and clear combo array
    _HUDScreen.setBoostMeter(0f);
}

//
// Slow Mo
//
public bool isSlowMoEnabled()
{
    return _SlowMoEnabled;
}

/// <summary>
/// Waits in scaled time, so under slow motion with factor 3 a wait of 1 lasts about 3 real seconds.
/// It then eases back over SLOW_MO_OFF_TWEEN_TIME without audio.
/// </summary>
private IEnumerator cancelSlowMoAfterTime(float time, bool zoomCamera)
{
    yield return new WaitForSeconds(time);
    setSlowMo(false, 1f, SLOW_MO_OFF_TWEEN_TIME, zoomCamera, false);
}

/// <summary>
/// Enabling divides the stored normal scales by slowMoFactor. Factor 3 turns a timeScale of 1 and a
/// fixedDeltaTime of 0.02 into about 0.333 and 0.00667, which keeps the same physics steps per real
/// second. Enabling applies even when slow motion is already on, so the factor can change
/// mid-effect; disabling acts only when it is on.
/// </summary>
public void setSlowMo(bool enabled, float slowMoFactor, float tweenTime, bool zoomCamera, bool playAudio)
{
    if (enabled)
    {
        _SlowMoEnabled = true;
        
        // Tween to new time scale
        iTween.StopByName(gameObject, SLOW_MO_OFF_TIME_SCALE_TWEEN_NAME);
        // All four tweens are stopped, so neither a running off tween nor an earlier on tween can
        // overwrite the new target.
        iTween.StopByName(gameObject, SLOW_MO_OFF_FIXED_DELTA_TIME_TWEEN_NAME);
        iTween.StopByName(gameObject, SLOW_MO_ON_TIME_SCALE_TWEEN_NAME);
        iTween.StopByName(gameObject, SLOW_MO_ON_FIXED_DELTA_TIME_TWEEN_NAME);
        // A tween time of zero or less sets both values at once. Otherwise two linear value tweens
        // feed the update handlers below, starting from the current values.
        if (tweenTime > 0f)
        {
            iTween.ValueTo(gameObject, iTween.Hash(
                                        "name", SLOW_MO_ON_TIME_SCALE_TWEEN_NAME,
                                        "from", Time.timeScale,
                                        "to", _TimeScaleNormal / slowMoFactor,
                                        "time", tweenTime,
                                        "onupdate", "onUpdateSlowMoTimeScale",
                                        "easetype", iTween.EaseType.linear));
            
            iTween.ValueTo(gameObject, iTween.Hash(
                                        "name", SLOW_MO_ON_FIXED_DELTA_TIME_TWEEN_NAME,
                                        "from", Time.fixedDeltaTime,
                                        "to", _FixedDeltaTimeNormal / slowMoFactor,
                                        "time", tweenTime,
                                        "onupdate", "onUpdateSlowMoFixedDeltaTime",
                                        "easetype", iTween.EaseType.linear));
        }
        else
        {
            Time.timeScale = _TimeScaleNormal / slowMoFactor;
            Time.fixedDeltaTime = _FixedDeltaTimeNormal / slowMoFactor;
        }

        if (playAudio)
        {
			_SlowMoEnterAudio.Play();
            _SlowMoActiveAudio.Play();
        }
		
        if (zoomCamera)
        {
            _CameraController.setSlowMoCameraZoom(true);
        }
    }
    else if(!enabled && _SlowMoEnabled)
    {
        _SlowMoEnabled = false;
                
        // Tween to new time scale
        iTween.StopByName(gameObject, SLOW_MO_ON_TIME_SCALE_TWEEN_NAME);
        // Only the on tweens are stopped here.
        iTween.StopByName(gameObject, SLOW_MO_ON_FIXED_DELTA_TIME_TWEEN_NAME);
        if (tweenTime > 0f)
        {
            iTween.ValueTo(gameObject, iTween.Hash(
                                        "name", SLOW_MO_OFF_TIME_SCALE_TWEEN_NAME,
                                        "from", Time.timeScale,
                                        "to", _TimeScaleNormal,
                                        "time", tweenTime,
                                        "onupdate", "onUpdateSlowMoTimeScale",
                                        "easetype", iTween.EaseType.linear));
            
            iTween.ValueTo(gameObject, iTween.Hash(
                                        "name", SLOW_MO_OFF_FIXED_DELTA_TIME_TWEEN_NAME,
                                        "from", Time.fixedDeltaTime,
                                        "to", _FixedDeltaTimeNormal,
                                        "time", tweenTime,
                                        "onupdate", "onUpdateSlowMoFixedDeltaTime",
                                        "easetype", iTween.EaseType.linear));
        }
        else
        {
            Time.timeScale = _TimeScaleNormal;
            Time.fixedDeltaTime = _FixedDeltaTimeNormal;
        }
		
        // Stopping the active sound depends on playAudio, so a call with playAudio false leaves it
        // playing.
        if (playAudio)
        {
            _SlowMoActiveAudio.Stop();
        }
		
        if (zoomCamera)
        {
            _CameraController.setSlowMoCameraZoom(false);
        }
    }
}

/// <summary>
/// iTween calls these by the method names given in the onupdate entries above, so a rename stops
/// slow motion from working without any compile error.
/// </summary>
private void onUpdateSlowMoTimeScale(float value)
{
    Time.timeScale = value;
}

private void onUpdateSlowMoFixedDeltaTime(float value)
{
    Time.fixedDeltaTime = value;
}

public float getLevelStartTime()
{
    return _LevelMetadata.getLevelStartTime();
}

public void activateBoost()
{
    _HUDScreen.activateBoost();
}

public void onCarDestructibleItemCollision(DestructibleLevelItem item)
{
    _CarController.onCarDestructibleItemCollision(item);
}

public void checkpointReached(float timeToAdd)
{
    // -1 asks for the level's default checkpoint time; any other value, zero included, is added as
    // given.
    if (timeToAdd == -1f)
    {
        timeToAdd = _LevelMetadata.getCheckpointIncTime();
    }
    _HUDScreen.incTimeRemaining(timeToAdd);
}

public void startCheckpointReached()
{
	_StartCheckpointReached = true;
}

public float getAdvancedStarTime()
{
    return _LevelMetadata.getAdvancedStarTime();
}

public float getBasicStarTime()
{
    return _LevelMetadata.getBasicStarTime();
}

public void incBoostMeter(float multiplier)
{
    _HUDScreen.incBoostMeter(_CarController.getBoostMeterIncValue() * multiplier);
}

/// <summary>
/// The HUD shows currency, not the coin count. For example, 7 coins at 10 per coin shows 70.
/// </summary>
public void incCoinsCollected()
{
    _CoinsCollected++;
    AudioManager.getInstance().PlaySfx("ID_COIN_COLLECT", false, false, 0f, true, 1f);
	_HUDScreen.setCoinCollectedText(_CoinsCollected * EconomyConfig.CURRENCY_PER_COIN);
}

public void turnOffAutoDrive()
{
    _CarController.setAutoDriveState(CarController.AutoDriveState.None);
}

public float getYourLevelProgressPercentage()
{
    return _CheckpointController.getLevelProgressPercentage(getCarPosition());
}

/// <summary>
/// Takes whichever ghost is further along the level.
/// </summary>
public float getOppLevelProgressPercentage()
{
    return Math.Max(_CheckpointController.getLevelProgressPercentage(_GhostController.getGhostPosition()), _CheckpointController.getLevelProgressPercentage(_GhostController2.getGhostPosition()));
}

public Sprite getBasicGhostSprite()
{
    return _BasicGhostSprite;
}

public Sprite getAdvancedGhostSprite()
{
    return _AdvancedGhostSprite;
}

/// <summary>
/// Outside the tutorial, box hits are ignored. Inside it, the game pauses, the stage is shown and
/// the collider is switched off so it fires once, until restartLevel calls
/// ResetTutorialBoxColliders.
/// </summary>
public void TutorialBoxHit(TutorialController.TutorialStage stage, Collider2D tutorialCollider)
{
    if (isTutorialLevel())
    {
        setState(State.Paused);
        _TutorialController.TutorialStageHit(stage);
        tutorialCollider.enabled = false;
    }
}

public TutorialController.TutorialStage getTutorialStage()
{
    return _TutorialController.getStage();
}

public void ResetTutorialBoxColliders()
{
	_TutorialController.resetTutorialBoxs();
}

public float getSliderValue()
{
    return _HUDScreen.getSliderValue();
}

/// <summary>
/// Positive when the player leads the leading ghost. For example, 40 against 35 gives 5.
/// </summary>
public float getGhostPositionDiffMax()
{
    return (getYourLevelProgressPercentage() - getOppLevelProgressPercentage());
}

public Vector3 getGhostPosition(int index)
{
    if (index == 0)
    {
		return _GhostController.getGhostPosition();
    }
	else
	{
    	return _GhostController2.getGhostPosition();
	}
}

public void onCountdownComplete()
{
    setState(State.Playing);
}

/// <summary>
/// Reads _CarData without a check, so createCar must have run.
/// </summary>
public string getCarId()
{
    return _CarData._CarID;
}

public CarConfig.SkinIds getSkinId()
{
    return OnlineProfile.getInstance().getSelectedSkinId();
}

public int getCarTier()
{
	return _CarData._TierNum;
}

public bool isQuickplay(GameType gameType)
{
	return (gameType == GameType.Quickplay_EasyGhost || gameType == GameType.Quickplay_HardGhost || gameType == GameType.Quickplay);
}

public bool isChallenge(GameType gameType)
{
	return (gameType == GameType.Challenge);
}

/// <summary>
/// Leaderboard always counts as multiplayer, and the flags decide whether the quickplay types and
/// Challenge count too. For example, Quickplay_HardGhost with includeQuickplay false gives false.
/// </summary>
public bool isMultiplayer(GameType gameType, bool includeQuickplay, bool includeChallenge)
{
	return ((gameType == GameType.Leaderboard) 
		    || (includeQuickplay && isQuickplay(gameType)) 
		    || (includeChallenge && isChallenge(gameType)));
}

/// <summary>
/// For the two quickplay ghost types, the tier comes from the loaded ghost's car, so
/// InitGhostToLoad must have run. Every other type uses the tier chosen in the menu.
/// </summary>
public int getSpecificCarTier()
{
	if (isGameType (GameType.Quickplay_EasyGhost) || isGameType (GameType.Quickplay_HardGhost))
	{
		return CarConfig.getInstance ().getCarData (_GhostController.getGhostToPlay ()._CarId)._TierNum;
	}
	else
	{
    	return _LevelStartData._SpecificCarTier;
	}
}

public void onCrash(bool rival, Vector3 carPos)
{
    _HUDScreen.onCrash(rival);
	getComicTextController().OnCrashTriggered(carPos);
}

public void onGhostCollision()
{
    _HUDScreen.onGhostCollision();
}

public void recordCarVisibilityChangeForGhost()
{
    _GhostController.recordGhostVisibilityChange();
}

/// <summary>
/// Runs only with the ghost-recording define on. The player's recording is written as a hard or
/// easy ghost file under a folder named for the level: level L1 gives L1/HardGhost_L1.bytes or
/// L1/EasyGhost_L1.bytes.
/// </summary>
public void saveGhostFile()
{
	if (Defines.getInstance ()._RecordGhost)
	{
		if (Defines.getInstance ()._LevelEditorHardGhost 
			|| isGameType (CoreGameController.GameType.HardGhost))
		{
			WelnoRo.SMFileLoader.saveObject (_LevelEndData._LevelId + "/HardGhost_" + _LevelEndData._LevelId + ".bytes", _GhostController.getGhostToSave ());
		}
		else
		{
			WelnoRo.SMFileLoader.saveObject (_LevelEndData._LevelId + "/EasyGhost_" + _LevelEndData._LevelId + ".bytes", _GhostController.getGhostToSave ());
		}
    }
}

public Sprite getMiniMapSprite()
{
	return _LevelMetadata._MiniMapImage;
}

public SMRect getTrackRect()
{
    return _LevelMetadata._LevelRect;
}

public void setCamToCar(GameObject camera)
{
    camera.transform.position = _CarObject.transform.position;
}

/// <summary>
/// The track object is neither parented nor stored. It stays in the scene on the MINIMAP layer at
/// 75% opacity.
/// </summary>
private void setMiniMapTrack()
{
    GameObject track = new GameObject();
    track.name = "MiniMapTrack";

    SpriteRenderer levelSpriteRend = track.AddComponent<SpriteRenderer>();
	levelSpriteRend.color = new Color (1f, 1f, 1f, 0.75f);
    
    levelSpriteRend.sprite = getMiniMapSprite();
    // The sprite is scaled to five times the level's mini map scale, so (2, 2, 1) becomes (10, 10,
    // 5).
    Vector3 trackScale = _LevelMetadata._MiniMapScale * 5f;
    track.transform.localScale = trackScale;
    track.layer = PhysicsLayers.MINIMAP;
}

public bool isPlayersCarNewSkin()
{
	return false;
}
}
