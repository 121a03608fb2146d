/*
 * Starts Unity Analytics through a single instance kept across scene loads. Any later copy
 * destroys itself at once.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class UnityAnalyticsIntegration : MonoBehaviour {

    private const string AndroidID = "YOUR_ANDROID_PROJECT_ID";
    private const string iOSID = "YOUR_IOS_PROJECT_ID";

    static UnityAnalyticsIntegration INSTANCE;

    // Use this for initialization
    void Start () {
        // Set the projectId created from the UI.
        
        UnityAnalytics.StartSDK(AndroidID);
    }

    /// <summary>
    /// Awake runs before Start, so a duplicate is destroyed before it can start the SDK again.
    /// </summary>
    void Awake()
    {
        if (INSTANCE == null)
        {
            INSTANCE = this;
            DontDestroyOnLoad(this.transform.gameObject);
        }
        else
        {
            DestroyImmediate(this.gameObject);
        }
    }
}
