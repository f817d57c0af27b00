/*
 * Fills the end-of-race leaderboard rows. Each finish method first calls SetBoardCount, which
 * shows one row per active player and resizes the board to fit. It then writes finished players
 * and puts "?" in the remaining rows. Fixed-lap results fill the rows from the top. Battle-royale
 * results fill them from the bottom, so the first entry in the finished list gets the last place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI
{
    [System.Serializable]
    public class LeaderboardPanel
    {
        public RectTransform leaderBoard;
    
        public VerticalLayoutGroup leaderBoardLayout;

        public List<LeaderboardItem> leaderBoardItems = new List<LeaderboardItem>();

        public void FixedRaceFinish()
        {
            SetBoardCount();
        
            var finishedPlayers = GameManager.Instance.GetFinishedPlayers();
            for (int i = 0; i < finishedPlayers.Count; i++)
            {
                var rank = (i+1);
                leaderBoardItems[i].SetItem(rank,finishedPlayers[i].GetPlayerName(),!finishedPlayers[i].isAIPlayer);
            }
        
            // Rows after the finished players get "?". This assumes there are at least as many
            // rows in leaderBoardItems as finished players.
            var remainingLeaderboards = GetActiveLeaderBoardsCount() - finishedPlayers.Count;
            for (var i = finishedPlayers.Count; i < finishedPlayers.Count + remainingLeaderboards; i++)
            {
                var rank = (i + 1);
                leaderBoardItems[i].SetItem(rank,"?",false);
            }
        }

        public void BattleRoyaleFinished()
        {
            SetBoardCount();
            var finishedPlayers = GameManager.Instance.GetFinishedPlayers();

            var playerCount = GetActiveLeaderBoardsCount();
        
            for (int i = 0; i < finishedPlayers.Count; i++)
            {
                // With 8 rows and 3 finished: entry 0 goes to index 7 (rank 8), entry 1 to rank 7,
                // entry 2 to rank 6. Ranks 1 to 5 then show "?".
                var index = playerCount - 1 - i;
                var rank = index + 1;
                leaderBoardItems[index].SetItem(rank,finishedPlayers[i].GetPlayerName(),!finishedPlayers[i].isAIPlayer);
            }

            var remainingLeaderboards = GetActiveLeaderBoardsCount() - finishedPlayers.Count;
            for (var i = 0; i < remainingLeaderboards; i++)
            {
                var rank = i + 1;
                leaderBoardItems[i].SetItem(rank,"?",false);
            }

        }

        private void SetBoardCount()
        {
            // Height is 45 plus the top padding, plus spacing between rows, plus each active row's
            // height. With 4 players, padding 10, spacing 5 and rows of 40: 45+10+15+160 = 230.
            float boardHeight = 45f;

            boardHeight += leaderBoardLayout.padding.top;
        
            var playerCount = GameManager.Instance.GetActivePlayerCount();
            boardHeight += (playerCount-1) * leaderBoardLayout.spacing;
        
            for (int i = 0; i < leaderBoardItems.Count; i++)
            {
                var isActive = i < playerCount;
                leaderBoardItems[i].gameObject.SetActive(isActive);
                if (isActive)
                {
                    boardHeight += leaderBoardItems[i].GetComponent<RectTransform>().sizeDelta.y;
                }
            }
        
            leaderBoard.sizeDelta = new Vector2(leaderBoard.sizeDelta.x,boardHeight);
        }

        private int GetActiveLeaderBoardsCount()
        {
            // activeInHierarchy is false when any parent is inactive, so the count only matches
            // SetBoardCount while the board itself is active.
            return leaderBoardItems.FindAll((l) => l.gameObject.activeInHierarchy).Count;
        }
    }
}
