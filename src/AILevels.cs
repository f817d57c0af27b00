using UnityEngine;

/// <summary>
/// A lazy singleton holding the AI hardness; the level lives in PlayerPrefs, so it survives
/// restarts, and follows the player's results: a win makes the next race harder, a loss easier.
/// </summary>
public class AILevels
{
    public const int MinLevel = 1;
    public const int MaxLevel = 10;
    private const string CurrentAILevelKey = "CurrentAILevel";

    private static AILevels _instance;

    public static AILevels Instance()
    {
        return _instance ?? (_instance = new AILevels());
    }

    public int CurrentAILevel
    {
        get => PlayerPrefs.GetInt(CurrentAILevelKey, (MinLevel + MaxLevel) / 2);
        private set => PlayerPrefs.SetInt(CurrentAILevelKey, Mathf.Clamp(value, MinLevel, MaxLevel));
    }

    /// <summary>
    /// A score of 1 is a win for the player; any other value is a loss.
    /// </summary>
    public void RaceFinished(int userScore)
    {
        CurrentAILevel += userScore == 1 ? 1 : -1;
    }
}
