using ChartboostSDK;

public class VideoAdHandlerChartboost
{
    private const string PLACEMENT_ID_NON_SKIPPABLE_VIDEO = "rewardedVideo";

    /// <summary>
    /// True until a cache request is issued; reset after a dismiss or failed load so the next
    /// IsLoaded check requests a new ad.
    /// </summary>
    bool bNeedsCache = true;
    VideoAdHandler.OnAdComplete onAdComplete;
    VideoAdHandler.OnAdNotLoaded onAdNotLoaded;

    public VideoAdHandlerChartboost()
    {
        // Auto caching is off, so an ad only loads when Cache is called from IsLoaded.
        Chartboost.setAutoCacheAds(false);
        Chartboost.didInitialize += didInitialize;
        Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
        Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
        Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
        Chartboost.didClickRewardedVideo += didClickRewardedVideo;
        Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
    }

    private void Cache()
    {
        // Before the SDK initializes, bNeedsCache stays true so a later IsLoaded retries the
        // cache.
        if (!Chartboost.isInitialized())
        {
            return;
        }
        bNeedsCache = false;
        Chartboost.cacheRewardedVideo(CBLocation.MainMenu);
    }

    public bool IsLoaded()
    {
        // If ads are not yet ready, do nothing
        if (!Chartboost.isInitialized())
        {
            return false;
        }

        bool hasLoaded = Chartboost.hasRewardedVideo(CBLocation.MainMenu);
        // Only one cache request is outstanding at a time; repeated polling while it loads does
        // not re-request.
        if (!hasLoaded && bNeedsCache)
        {
            Cache();
        }
        return hasLoaded;
    }

    public void Show(VideoAdHandler.OnAdComplete onAdComplete, VideoAdHandler.OnAdNotLoaded onAdNotLoaded)
    {
        // Callbacks are stored because results arrive later through the SDK events; a later Show
        // replaces them.
        this.onAdComplete = onAdComplete;
        this.onAdNotLoaded = onAdNotLoaded;

        // If ads are not loaded, call onAdNotLoaded
        if (!IsLoaded())
        {
            // Reported here at once, so a later failed cache request does not report it again.
            this.onAdNotLoaded = null;
            if (onAdNotLoaded != null)
            {
                onAdNotLoaded.Invoke();
            }
            return;
        }
        Chartboost.showRewardedVideo(CBLocation.MainMenu);
    }

    // CB callbacks
    private void didInitialize(bool status)
    {
    }

    /// <summary>
    /// Called when a rewarded video fails to load.
    /// </summary>
    /// <param name="location">Location.</param>
    /// <param name="error">Error.</param>
    private void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
    {
        // A failed load reports not-loaded once to the waiting caller and allows a fresh cache
        // request.
        bNeedsCache = true;
        VideoAdHandler.OnAdNotLoaded callback = onAdNotLoaded;
        onAdNotLoaded = null;
        if (callback != null)
        {
            callback.Invoke();
        }
    }

    private void didDismissRewardedVideo(CBLocation location)
    {
        // A dismissed ad is used up, so the next IsLoaded must request another, and its caller
        // waits for no failure report.
        bNeedsCache = true;
        onAdNotLoaded = null;
    }

    private void didCloseRewardedVideo(CBLocation location)
    {
    }

    private void didClickRewardedVideo(CBLocation location)
    {
    }

    private void didCacheRewardedVideo(CBLocation location)
    {
    }

    /// <summary>
    /// Completion is the only path that reports onAdComplete; the reward amount is ignored.
    /// </summary>
    private void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        if (onAdComplete != null)
        {
            onAdComplete.Invoke();
        }
    }

    private void didDisplayRewardedVideo(CBLocation location)
    {
    }
}
