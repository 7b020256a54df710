// Stand-in for the Chartboost SDK (an ad service, not rebuilt): initialized at once; caching a
// rewarded video holds one video, and showing it prints the location, raises the display,
// complete, close and dismiss events, and uses the video up.
using System;

namespace ChartboostSDK
{
    public class CBLocation
    {
        readonly string name;

        CBLocation(string name) => this.name = name;

        public static readonly CBLocation MainMenu = new CBLocation("MainMenu");

        public override string ToString() => name;
    }

    public enum CBImpressionError { }

    public static class Chartboost
    {
        const int REWARD = 0;
        static CBLocation cached;

        public static event Action<bool> didInitialize;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;
        public static event Action<CBLocation> didClickRewardedVideo;
        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didDisplayRewardedVideo;

        public static void setAutoCacheAds(bool autoCacheAds) { }

        public static bool isInitialized() => true;

        public static bool hasRewardedVideo(CBLocation location) => cached == location;

        public static void cacheRewardedVideo(CBLocation location)
        {
            cached = location;
            didCacheRewardedVideo?.Invoke(location);
        }

        public static void showRewardedVideo(CBLocation location)
        {
            Console.WriteLine("ad: Chartboost " + location);
            cached = null;
            didDisplayRewardedVideo?.Invoke(location);
            didCompleteRewardedVideo?.Invoke(location, REWARD);
            didCloseRewardedVideo?.Invoke(location);
            didDismissRewardedVideo?.Invoke(location);
        }
    }
}
