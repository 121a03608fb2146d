/*
 * Opens the Android share flow through JNI: it builds an ACTION_SEND Intent with subject, title
 * and text extras and starts it from Unity's current activity. ShareText sends plain text.
 * ShareLastScreenshot also attaches the last saved screenshot as a stream, but only if that file
 * exists. Both rely on AndroidJavaClass, so they only work in an Android player.
 */
using System;
using UnityEngine;
public class SharingSingleton : MonoBehaviour
{
    public static void ShareText(string subject,string title, string message)
    {
        //share
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        // Intent setters return the Intent itself, so each call is typed as returning an
        // AndroidJavaObject.
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"),     subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), title);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // The Intent is started directly, without wrapping it in a chooser.
        currentActivity.Call("startActivity", intentObject);
    }

    public static void ShareLastScreenshot(string subject, string title, string message)
    {
        // Path of the last screenshot saved by ScreenshotSingleton.
        string fileName = ScreenshotSingleton.GetInstance()._LastScreenshotFileName;

        //share
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "image/*");
        
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), title);  
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);
        
        //add
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", fileName);
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);
        bool fileExist=fileObject.Call<bool>("exists");
        Debug.Log("File exist : " + fileExist);
        // If the file is missing, the share still opens with only the text extras.
        if(fileExist)
        {
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        }
        //finish

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }
}
