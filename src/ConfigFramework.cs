public class ConfigFramework
{
    public const float PIXELS_TO_UNITS = 100f;
    public const string ME = "me";
    public static string PACKAGE_ID = "com.welnoro.freeracing";
    public static string APPSTORE_LINK_ANDROID = "market://details?id=" + PACKAGE_ID;
    public static string APPSTORE_ID_IOS = "914925292";
    public static string APPSTORE_LINK_IOS = "itms-apps://itunes.apple.com/app/id" + APPSTORE_ID_IOS;
    public static string FORCE_VERSION_ANDROID = "1.0.0";
    public static string FORCE_VERSION_IOS = "1.0.0";

    public static int STARTING_SOFT_CURRENCY = 100;
    public static int STARTING_HARD_CURRENCY = 2;
    public static int RATE_GAME_INIT_LEVEL_INDEX = 10;
    public static int RATE_GAME_NUM_LEVELS_LATER = 30;
    public static int RATE_GAME_NUM_SESSIONS_LATER = 5;
    public static int RATE_GAME_NUM_HOURS_LATER = 10;

    public static float GLOBAL_TIMEOUT_SECS = 7f;
    public static float GAMESPARKS_TIMEOUT_SECS = 8f;
    public static float SERVER_CONFIG_TIMEOUT_SECS = 7f;
    public static float AWS_TIMEOUT_SECS = 7f;

    public static string VERSION_NUMBER_STRING = "2.4";

    public static bool USE_GAME_CONFIG_TEST = false;

    public static bool ADS_ENABLED = true;
    public static bool ADS_NATIVEX_ENABLED = false;
    public static bool ADS_UNITY_ENABLED = false;

    public static string getAppstoreLink()
    {
    #if UNITY_ANDROID
        return APPSTORE_LINK_ANDROID;
    #else // UNITY_IPHONE
        return APPSTORE_LINK_IOS;
    #endif
    }

    public static string getForceVersion()
    {
    #if UNITY_ANDROID
        return FORCE_VERSION_ANDROID;
    #else // UNITY_IPHONE
        return FORCE_VERSION_IOS;
    #endif
    }
}
