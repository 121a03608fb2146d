/*
 * Sets startup defaults for game-wide settings in public static fields of this class and of
 * ConfigFramework, then fills the car tier table and the car list. Until init runs, these fields
 * hold their type defaults (null, 0, false). ServerConfig later overwrites any public static field
 * whose name matches a key in the server's CONFIG section, using reflection. If init runs after
 * that load, it resets those fields to the values written here.
 */
using System.Collections.Generic;
using WelnoRo;
using UnityEngine;


/// <summary>
/// 
/// Game configuration is the central place where most of the game's non-hardcoded, non-server data is stored.
/// Like ConfigFramework, all of its attributes are public variables, so loading it onto the server at startup
/// can override most game logic.
/// 
/// </summary>
public class Config
{
    /// <summary>
    /// LevelsConfig compares against this id when choosing an unlock group, and falls back to it
    /// when no level is unlocked.
    /// </summary>
    public static string FIRST_LEVEL_ID;
    public static string FIRST_CAR_ID;
    public static string GAMENAME; 
	public static string COUNTRY;

    /// <summary>
    /// Keys must be unique because Add throws on a duplicate. The tier values here run from 1 to 3,
    /// matching NUM_CAR_TIERS.
    /// </summary>
    public static Dictionary<string, int> CAR_IDS_TO_TIERS;
	/// <summary>
	/// Its order (car3, car5, car4) differs from the insertion order of CAR_IDS_TO_TIERS, so the
	/// two collections should not be assumed to line up by position.
	/// </summary>
	public static List<string> CAR_LIST;
    public static int NUM_CAR_TIERS;

    public static string VALREREX_FB_PAGE;
    public static string WELNORO_FB_PAGE;
    public static string FREERACING_FB_PAGE;

    public static int FACEBOOK_LIKE_INIT_LEVEL_INDEX;
	public static int FACEBOOK_LIKE_NUM_LEVELS_LATER;
	public static int FACEBOOK_LIKE_NUM_SESSIONS_LATER; 
	public static int FACEBOOK_LIKE_NUM_HOURS_LATER;
	public static string MORE_GAMES_URL;
	public static string PRIVACY_POLICY_URL;

    public static int MULTIPLAYER_GHOST_KEYFRAME_FREQ;
    public static bool MULTIPLAYER_GHOST_USE_FULL_PRECISION;
    public static float INGAME_MUSIC_VOLUME;
    public static int NUM_RETARDED_GHOSTS_TO_SAVE;
    public static int NUM_RETARDED_GHOSTS_TO_SAVE_PER_CAR_LEVEL;
    public static bool SHOW_TURN_BUTTONS;

    public static string SHARE_LINK;
    public static string INVITE_FRIENDS_LINK;

    public static bool MAX_CAR_OFFER_ENABLED;
    public static bool MAX_CAR_OFFER_SAVING_TEXT_FALLBACK_ENABLED;
    public static int MAX_CAR_OFFER_NUMBER_LOSSES_NEEDED;
    public static int SPECIAL_OFFER_PLAY_TIME_DELAY_SECS;

    public static bool NOTIFICATION_DAY1_ENABLED;

    public static void init()
	{
		FIRST_LEVEL_ID = "1-0";
        FIRST_CAR_ID = "car8";
        INGAME_MUSIC_VOLUME = 0.8f;
        GAMENAME = "freeracing";
        // ServerConfig.getOnlineData reads this flag to choose between the "GameConfigTest" and
        // "GameConfig" lambdas, so it must be set before that call.
        ConfigFramework.USE_GAME_CONFIG_TEST = false;

        ConfigFramework.FORCE_VERSION_ANDROID = null;
        ConfigFramework.FORCE_VERSION_IOS = null;


        ConfigFramework.ADS_ENABLED = true;
        ConfigFramework.ADS_NATIVEX_ENABLED = true;
        ConfigFramework.ADS_UNITY_ENABLED = true;


        ConfigFramework.RATE_GAME_INIT_LEVEL_INDEX = 4;
        ConfigFramework.RATE_GAME_NUM_LEVELS_LATER = 3;
        ConfigFramework.RATE_GAME_NUM_SESSIONS_LATER = 10;
        ConfigFramework.RATE_GAME_NUM_HOURS_LATER = 3;

        SHARE_LINK = "http://tinyurl.com/odzqxt3";
        INVITE_FRIENDS_LINK = "http://tinyurl.com/ov54syk";

        FACEBOOK_LIKE_INIT_LEVEL_INDEX = 6;
        FACEBOOK_LIKE_NUM_LEVELS_LATER = 4;
        FACEBOOK_LIKE_NUM_SESSIONS_LATER = 15;
        FACEBOOK_LIKE_NUM_HOURS_LATER = 5;

        NUM_CAR_TIERS = 3;


        // Called here, after NUM_CAR_TIERS is set, so the table is ready before any server
        // override of these fields.
        initCarIdsToTiers();

        VALREREX_FB_PAGE = "https://www.facebook.com/examplepublisher";
        WELNORO_FB_PAGE = "https://www.facebook.com/exampledeveloper";
        FREERACING_FB_PAGE = "https://www.facebook.com/examplegamepage";

        MULTIPLAYER_GHOST_KEYFRAME_FREQ = 8;
        MULTIPLAYER_GHOST_USE_FULL_PRECISION = false;

        PRIVACY_POLICY_URL = "http://www.publisher.example/privacy.html";
        MORE_GAMES_URL = "market://search?q=pub:Valrerex";

        NUM_RETARDED_GHOSTS_TO_SAVE = 8;
        NUM_RETARDED_GHOSTS_TO_SAVE_PER_CAR_LEVEL = 2;

        SHOW_TURN_BUTTONS = true;


        MAX_CAR_OFFER_ENABLED = true;
        MAX_CAR_OFFER_SAVING_TEXT_FALLBACK_ENABLED = true;
        // 1080 seconds is 18 minutes.
        SPECIAL_OFFER_PLAY_TIME_DELAY_SECS = 1080;
        MAX_CAR_OFFER_NUMBER_LOSSES_NEEDED = 7;

        NOTIFICATION_DAY1_ENABLED = false;
    }

    public static void initCarIdsToTiers()
    {
        // Both collections are rebuilt from scratch on every call, so calling this again does not
        // trip Add's duplicate-key exception.
        CAR_IDS_TO_TIERS = new Dictionary<string, int>();
        CAR_IDS_TO_TIERS.Add("car8", 1);
        CAR_IDS_TO_TIERS.Add("car7", 1);
        CAR_IDS_TO_TIERS.Add("car3", 2);
        CAR_IDS_TO_TIERS.Add("car4", 2);
        CAR_IDS_TO_TIERS.Add("car5", 2);
        CAR_IDS_TO_TIERS.Add("car6", 3);
        CAR_IDS_TO_TIERS.Add("car9", 3);
        CAR_IDS_TO_TIERS.Add("car10", 3);

		CAR_LIST = new List<string>();
		CAR_LIST.Add("car8"); 
		CAR_LIST.Add("car7"); 
		CAR_LIST.Add("car3");
		CAR_LIST.Add("car5"); 
		CAR_LIST.Add("car4");
		CAR_LIST.Add("car6"); 
		CAR_LIST.Add("car10"); 
		CAR_LIST.Add("car9");  
    }
}
