using UnityEngine;

/// <summary>
/// What the app knows of itself and where it runs. Version and identifier come from the player
/// settings through Application; they must match the ids the code keys on (AWSBridge.APP_POOL_MAP,
/// ConfigFramework.FORCE_VERSION_*).
/// </summary>
public static class SMApplicationHelper
{
    /// <summary>
    /// The build code (Android versionCode) of the player settings; Unity gives no runtime getter
    /// for it, so it is kept here.
    /// </summary>
    public static string BUNDLE_BUILD_CODE = "1";

    /// <summary>Class of the native plugin (SetLocalNotification / ClearLocalNotification).</summary>
    public const string SHARED_CLASS_NAME = "com.welnoro.plugin.SMApplicationHelper";

    private static AndroidJavaClass _SharedClass;

    public static AndroidJavaClass sharedClass
    {
        get
        {
            if (_SharedClass == null)
            {
                _SharedClass = new AndroidJavaClass(SHARED_CLASS_NAME);
            }
            return _SharedClass;
        }
    }

    public static string BundleVersion()
    {
        return Application.version;
    }

    public static string BundleIdentifier()
    {
        return Application.identifier;
    }

    public static string BundleBuildCode()
    {
        return BUNDLE_BUILD_CODE;
    }

    public static bool IsTestBuild()
    {
        return Debug.isDebugBuild;
    }

    public static bool IsOnDevice()
    {
        return IsAvailableOn(RuntimePlatform.Android) || IsAvailableOn(RuntimePlatform.IPhonePlayer);
    }

    public static bool IsAvailableOn(RuntimePlatform platform)
    {
        return Application.platform == platform;
    }
}
