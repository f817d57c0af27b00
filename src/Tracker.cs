/*
 * Static hooks for ad events. The two click methods each send an Adjust event built from their own
 * token string.
 */
using com.adjust.sdk;

public class Tracker
{
    public static void TrackInterstitialsShown()
    {
    }

    public static void TrackInterstitialsClicked()
    {
        AdjustEvent adjustEvent = new AdjustEvent("INTERSTITIAL_CLICK_EVENT_TOKEN");
        Adjust.trackEvent(adjustEvent);
    }

    public static void TrackRewardedVideoShown()
    {
    }

    public static void TrackRewardedVideoClicked()
    {
        AdjustEvent adjustEvent = new AdjustEvent("REWARDED_CLICK_EVENT_TOKEN");
        Adjust.trackEvent(adjustEvent);
    }
}
