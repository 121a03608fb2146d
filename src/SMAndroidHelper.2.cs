/*
 * Reaches the current Android activity through Unity's Java bridge and posts actions to its UI
 * thread.
 */
using UnityEngine;
using System;


public class SMAndroidHelper
{
    protected static readonly string RUN_ON_UI_THREAD = "runOnUiThread";
    private static AndroidJavaClass _UnityPlayer;

    public static AndroidJavaObject GetAndroidPlayer()
    {
        // Off Android this returns null without touching Java. The UnityPlayer class handle is
        // created once and reused, while the activity is read fresh on each call.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (_UnityPlayer == null)
            {
                _UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            }
            return _UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        }
        else
            return null;
    }

    /// <summary>
    /// Android only: elsewhere GetAndroidPlayer returns null and the Call throws a
    /// NullReferenceException.
    /// </summary>
    public static void RunOnUIThread(System.Action lambda)
    {
        AndroidJavaRunnable runnable = new AndroidJavaRunnable(lambda);
        GetAndroidPlayer().Call(RUN_ON_UI_THREAD, runnable);
    }
}
