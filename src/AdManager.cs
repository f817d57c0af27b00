using System;
using UnityEngine;

/// <summary>
/// The project's wrapper around the ad network's rewarded ad. One ad is kept loading: after an ad
/// completes the next one is requested.
/// </summary>
public class AdManager : MonoBehaviour
{
    public static AdManager instance;

    /// <summary>
    /// Raised each time a rewarded ad has finished loading.
    /// </summary>
    public static Action OnRewardedReady;

    private RewardedAd _rewardedAd;
    /// <summary>
    /// The reward of the ad that is showing; run once it completes.
    /// </summary>
    private Action _onRewarded;

    private void Awake()
    {
        instance = this;
        // Created and requested here, so isRewardedReady works for callers enabled before Start.
        _rewardedAd = new RewardedAd();
        _rewardedAd.Loaded += RewardedAd_Loaded;
        _rewardedAd.Shown += RewardedAd_Shown;
        _rewardedAd.Clicked += RewardedAd_Clicked;
        _rewardedAd.Completed += RewardedAd_Completed;
        _rewardedAd.Request();
    }

    private void Update()
    {
        // The network has no thread of its own; it loads and shows in game time.
        _rewardedAd.Tick(Time.deltaTime);
    }

    public bool isRewardedReady()
    {
        return _rewardedAd.IsLoaded;
    }

    /// <summary>
    /// Shows the loaded ad; onRewarded runs only when it was watched to the end. Nothing happens
    /// when no ad is ready.
    /// </summary>
    public void showRewarded(Action onRewarded)
    {
        if (!_rewardedAd.IsLoaded)
        {
            return;
        }
        _onRewarded = onRewarded;
        _rewardedAd.Show();
    }

    private void RewardedAd_Loaded()
    {
        OnRewardedReady?.Invoke();
    }

    private void RewardedAd_Shown()
    {
        Tracker.TrackRewardedVideoShown();
    }

    private void RewardedAd_Clicked()
    {
        Tracker.TrackRewardedVideoClicked();
    }

    private void RewardedAd_Completed()
    {
        var reward = _onRewarded;
        _onRewarded = null;
        reward?.Invoke();
        _rewardedAd.Request();
    }
}
