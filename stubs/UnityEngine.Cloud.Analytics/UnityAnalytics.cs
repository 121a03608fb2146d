// Stand-in for Unity's old cloud analytics SDK (UnityEngine.Cloud.Analytics): starting it prints the call.
namespace UnityEngine.Cloud.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled }

    public static class UnityAnalytics
    {
        public static AnalyticsResult StartSDK(string appId) { Debug.Log("UnityAnalytics StartSDK " + appId); return AnalyticsResult.Ok; }
    }
}
