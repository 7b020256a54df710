// Stand-in for the Unity Ads service (an ad service, not rebuilt): a video is always ready, and
// showing one prints the placement and reports that the video finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId) => true;

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("ad: Unity Ads " + placementId);
            options.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
