// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements) as the game's AdService calls it: initializing
// prints "Ads: initialized <game id>"; once initialized it always has a video ready in every zone; showing one
// prints "Ad shown: <zone>" and reports it watched (Finished) on the next frame. No network.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
            Console.WriteLine("Ads: initialized " + gameId);
        }

        public static bool IsReady(string zoneId = null)
        {
            return isInitialized;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            ShowResult result = ShowResult.Failed;
            if (IsReady(zoneId))
            {
                Console.WriteLine("Ad shown: " + zoneId);
                result = ShowResult.Finished;
            }
            if (options != null && options.resultCallback != null)
            {
                MainThread.Post(() => options.resultCallback(result));
            }
        }
    }
}
