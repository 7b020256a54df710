/*
 * Shows the rewarded placement through Unity Ads and turns the result into the caller's callbacks.
 * Show stores the callbacks in fields, because the result arrives later in HandleShowResult.
 * Finished calls onAdComplete, while Skipped or Failed calls onAdNotLoaded.
 */
using UnityEngine.Advertisements;

public class VideoAdHandlerUnity
{
    private const string PLACEMENT_ID_NON_SKIPPABLE_VIDEO = "rewardedVideo";

    VideoAdHandler.OnAdComplete onAdComplete;
    VideoAdHandler.OnAdNotLoaded onAdNotLoaded;
    
    /// Returns True when the ads are set to play.
    public bool IsLoaded()
    {
        return Advertisement.IsReady(PLACEMENT_ID_NON_SKIPPABLE_VIDEO);            
    }

    public void Show(VideoAdHandler.OnAdComplete onAdComplete, VideoAdHandler.OnAdNotLoaded onAdNotLoaded)
    {
        this.onAdComplete = onAdComplete;
        this.onAdNotLoaded = onAdNotLoaded;

        // If ads are not loaded, call onAdNotLoaded
        if (!IsLoaded())
        {
            // Either callback may be null; each is invoked only when set.
            if (onAdNotLoaded != null)
            {
                onAdNotLoaded.Invoke();
            }
            return;
        }

        var options = new ShowOptions { resultCallback = HandleShowResult };
        Advertisement.Show(PLACEMENT_ID_NON_SKIPPABLE_VIDEO, options);
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                if (onAdComplete != null)
                {
                    onAdComplete.Invoke();
                }
                break;
            // A skipped ad is reported like a failure, so the caller receives onAdNotLoaded rather
            // than onAdComplete.
            case ShowResult.Skipped:
            case ShowResult.Failed:
                if (onAdNotLoaded != null)
                {
                    onAdNotLoaded.Invoke();
                }
                break;
        }
    }
}
