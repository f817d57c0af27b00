/*
 * Singleton that maps player ranks onto a fixed list of rank rows. ResetRanking clears every row,
 * shows only as many of the first five as there are active players, and hides row 0 in
 * single-player games. SetRanking writes each active player into row rank-1. The row whose rank
 * equals the live player count is flagged as last. Finished players lock their row.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankingManager : MonoBehaviour
{
    public List<RankItem> rankItems;
    public static RankingManager Instance;

    List<Controller> _players;
    private void Awake()
    {
        Instance = this;
    }

    public void ResetRanking()
    {
        foreach (var item in rankItems)
        {
            item.ResetItem();
        }

        // Assumes at least five rows; rows past index 4 keep whatever active state they had.
        for (int i = 0; i < 5; i++)
        {
            rankItems[i].gameObject.SetActive((i < GameManager.Instance.activePlayerCount));
        }

        if (GameManager.Instance.activePlayerCount == 1)
            rankItems[0].gameObject.SetActive(false);
    }

    public void SetRanking()
    {
        _players = GameManager.Instance.GetActivePlayers();

        foreach (var player in _players)
        {
            var rank = player.GetPlayerRank();
            // Ranks below 1 are skipped, since they would index before row 0.
            if (rank < 1) continue;
            rankItems[rank - 1].SetPlayer(rank, player, GameManager.Instance.GetLivePlayerCount() == rank);
        }
    }

    public void PlayerFinished(Controller controller, int rank)
    {
        rankItems[rank - 1].SetPlayer(rank, controller, GameManager.Instance.GetLivePlayerCount() == rank);
        
        rankItems[rank - 1].PlayerFinished();
    }

    public void EliminatePlayer()
    {
        // The live count is used as a zero-based index. With 3 live players this marks row 3, the
        // row that shows rank 4.
        rankItems[GameManager.Instance.GetLivePlayerCount()].EliminatePlayer();
    }
}
