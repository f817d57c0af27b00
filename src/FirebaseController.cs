/// <summary>
/// The remote-config flags with the app's default values. No server is asked, so these defaults
/// are what the game runs with; only NewTheme is changed at run time (by the settings panel).
/// </summary>
public static class FirebaseController
{
    /// <summary>
    /// Whether the lap counter is shown in battle royale.
    /// </summary>
    public static bool ShowLapOnBR { get; } = false;
    /// <summary>
    /// Whether the rank marks (crown, skull) are shown over the runners.
    /// </summary>
    public static bool IndicatorOn { get; } = true;
    /// <summary>
    /// Whether the elimination notice is shown in battle royale (without a settings panel).
    /// </summary>
    public static bool ShowEliminatePlayer { get; } = true;
    /// <summary>
    /// On: a lost stage resets the season's stages, and a retry past the first stage costs a
    /// rewarded video.
    /// </summary>
    public static bool SeasonRewardedStatus { get; } = true;
    public static int LapCountOnBonus { get; } = 1;
    public static bool InGameGold { get; } = true;
    public static bool NewTheme { get; set; } = false;
    /// <summary>
    /// 0 tile, 1 one-color, 2 gradient, other values random (see ThemeManager.ChangeBackgroundType).
    /// </summary>
    public static int BackgroundType { get; } = 0;
    public static int BattleRoyalePlayerCount { get; } = 5;
}
