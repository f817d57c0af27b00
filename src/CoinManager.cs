using UnityEngine;

/// <summary>
/// Counts the coins the player collects in the current level; the count starts again at 0 with
/// every created level.
/// </summary>
public class CoinManager : MonoBehaviour
{
    public static CoinManager instance;

    public int collectedCoinCountInOneLevel;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        GameManager.LevelCreatedEvent += OnLevelCreated;
    }

    private void OnDestroy()
    {
        GameManager.LevelCreatedEvent -= OnLevelCreated;
    }

    private void OnLevelCreated(Level level)
    {
        collectedCoinCountInOneLevel = 0;
    }
}
