using UnityEngine;

public class Coin : MonoBehaviour
{
    /// <summary>
    /// Hides the coin and counts it twice: one gold for the player and one for this level's count.
    /// A new level brings its coins back, since the level is instantiated again.
    /// </summary>
    public void PoolCoin()
    {
        gameObject.SetActive(false);
        GameManager.Instance.GoldCount++;
        CoinManager.instance.collectedCoinCountInOneLevel++;
    }
}
