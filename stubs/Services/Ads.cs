// Stand-in for the ad SDK and its controller (plain; see README).
using System.Collections;
using MoreMountains.InfiniteRunnerEngine;

namespace GoogleMobileAds.Api
{
    /// <summary>A requested rewarded video.</summary>
    public class RewardBasedVideoAd
    {
    }
}

/// <summary>
/// Requests rewarded videos and plays them. An ad plays for one frame, then reports to
/// GUIManager.RewardType whether it was watched to the end: it was, unless the host set skipNextAd.
/// </summary>
public class GoogleMobileAdsController
{
    /// host side: the next ad shown is skipped (closed before its end); cleared when that ad plays
    public static bool skipNextAd;

    static GoogleMobileAdsController current;

    public static GoogleMobileAdsController Current
    {
        get
        {
            if (current == null)
            {
                current = new GoogleMobileAdsController();
            }
            return current;
        }
    }

    public GoogleMobileAds.Api.RewardBasedVideoAd RequestRewardBasedVideo()
    {
        return new GoogleMobileAds.Api.RewardBasedVideoAd();
    }

    public void ShowRewardBasedVideo(GoogleMobileAds.Api.RewardBasedVideoAd ad)
    {
        bool watchedToEnd = !skipNextAd;
        skipNextAd = false;
        GUIManager gui = GUIManager.Instance;
        gui.StartCoroutine(Play(gui, watchedToEnd));
    }

    static IEnumerator Play(GUIManager gui, bool watchedToEnd)
    {
        yield return null;
        gui.RewardType(watchedToEnd);
    }
}
