/*
 * Returns the current Unity activity on Android, caching the UnityPlayer class, and runs actions
 * on that activity's UI thread; on other platforms the activity lookup returns null.
 */
using System;
using UnityEngine;

public class SMAndroidHelper {

	protected static readonly string RUN_ON_UI_THREAD = "runOnUiThread";
	
	public static AndroidJavaObject GetAndroidPlayer() {

		if (Application.platform == RuntimePlatform.Android) {
			if (null == _UnityPlayer) {
				_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			}

			return _UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}

		return null;
	}

	static AndroidJavaClass _UnityPlayer;

	public static void RunOnUIThread(Action lambda) {
		GetAndroidPlayer().Call(RUN_ON_UI_THREAD, new AndroidJavaRunnable(lambda));
	}

}
