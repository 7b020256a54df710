/*
 * Picks a rewarded-video network for each request and passes the caller's callbacks to whichever
 * handler shows the ad. counter cycles through 1, 2, 3, 4, 0, so every fifth Show tries Chartboost
 * first and the others try Unity Ads. If the chosen network has nothing loaded, the fallback tries
 * Unity, then Chartboost.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class VideoAdHandler
{
    private int counter;
    private int adRotation;
    VideoAdHandlerUnity unityHandler;
    VideoAdHandlerChartboost chartboostHandler;

    public VideoAdHandler()
    {
        unityHandler = new VideoAdHandlerUnity();
        chartboostHandler = new VideoAdHandlerChartboost();
        // adRotation must not be zero, because Show takes counter modulo it.
        adRotation = 5;
    }

    /// Returns True if Chartboost or UnityAds is loaded.
    public bool IsLoaded()
    {
        // The non-short-circuit | runs both checks, so Chartboost's IsLoaded can still start a
        // cache request when Unity is ready.
        return chartboostHandler.IsLoaded() | unityHandler.IsLoaded();
    }

    public void Show(OnAdComplete onAdComplete, OnAdNotLoaded onAdNotLoaded)
    {
        // Example: counter starts at 0, and calls one to four give 1 to 4 (Unity); the fifth gives
        // 0 (Chartboost).
        counter = (counter + 1) % adRotation;
        switch (counter)
        {
            case 0:
                if (chartboostHandler.IsLoaded())
                {
                    chartboostHandler.Show(onAdComplete, onAdNotLoaded);
                    return;
                }
                break;

            default:
                if (unityHandler.IsLoaded())
                {
                    unityHandler.Show(onAdComplete, onAdNotLoaded);
                    return;
                }
                break;
        }
        ShowUsingDefaultAdHandler(onAdComplete, onAdNotLoaded);
    }

    private void ShowUsingDefaultAdHandler(OnAdComplete onAdComplete, OnAdNotLoaded onAdNotLoaded)
    {
        if (unityHandler.IsLoaded())
        {
            unityHandler.Show(onAdComplete, onAdNotLoaded);
        }
        else
        {
            // Chartboost is tried even if unloaded, and its Show then reports not-loaded through
            // onAdNotLoaded.
            chartboostHandler.Show(onAdComplete, onAdNotLoaded);
        }
    }

    public delegate void OnAdComplete();
    public delegate void OnAdNotLoaded();
}
