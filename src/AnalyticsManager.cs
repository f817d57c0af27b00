using UnityEngine;

/// <summary>
/// The project's wrapper around the analytics service: one method per game event.
/// </summary>
public class AnalyticsManager : MonoBehaviour
{
    public static AnalyticsManager instance;

    private void Awake()
    {
        instance = this;
    }

    public void GameWinEvent(int levelId)
    {
        AnalyticsService.LogEvent("game_win", "level", levelId);
    }

    public void GameLoseEvent(int levelId)
    {
        AnalyticsService.LogEvent("game_lose", "level", levelId);
    }

    /// <summary>
    /// Sent when a season is completed, with that season's number.
    /// </summary>
    public void CompletedLevel(int season)
    {
        AnalyticsService.LogEvent("completed_level", "season", season);
    }

    public void RewardedButtonShown()
    {
        AnalyticsService.LogEvent("rewarded_button_shown");
    }

    public void FreeGoldButtonClicked()
    {
        AnalyticsService.LogEvent("free_gold_button_clicked");
    }

    public void FreeGoldButtonCompleted()
    {
        AnalyticsService.LogEvent("free_gold_button_completed");
    }
}
