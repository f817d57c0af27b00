/*
 * Runs the post-race panel. Start wires each button to report a UserActionOnFinish to GameManager.
 * UpdateFinishUi fills the leaderboard for the game mode and hides every progression button and
 * the triangle marker. It then waits on the progress bar or the season state before
 * UpdateProcessButton shows the button that matches SeasonManager's finish state and moves the
 * triangle to the current bar. Both try-again buttons report TryAgain; only the choice of which
 * one is visible differs.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameUI
{
    public class FinishUi : UiPanelBase
    {
        public ProgressBarScript progressBarScript;
        public LeaderboardPanel leaderBoardPanel;

        public Button returnToMainMenuButton;
        public Button tryAgainWithoutVideoButton;
        public Button tryAgainVideoButton;
        public Button seasonCompletedButton;
        public Button nextMatchButton;

        public RectTransform triangle;
        
        private void Start()
        {
            returnToMainMenuButton.onClick.AddListener(delegate
            {
                GameManager.Instance.SetUserActionOnFinish(UserActionOnFinish.Exit);
            });
            tryAgainWithoutVideoButton.onClick.AddListener(delegate
            {
                GameManager.Instance.SetUserActionOnFinish(UserActionOnFinish.TryAgain);
            });
            tryAgainVideoButton.onClick.AddListener(delegate
            {
                GameManager.Instance.SetUserActionOnFinish(UserActionOnFinish.TryAgain);
            });
            
            seasonCompletedButton.onClick.AddListener(delegate
            {
                GameManager.Instance.SetUserActionOnFinish(UserActionOnFinish.CompleteSeason);
            });

            nextMatchButton.onClick.AddListener(delegate
            {
                GameManager.Instance.SetUserActionOnFinish(UserActionOnFinish.NextLevel);
            });
        }

        /// <summary>
        /// rank 1 is treated as a win, so the wait ends when the progress bar starts filling. Any
        /// other rank also lets the wait end on a Failed state.
        /// </summary>
        public void UpdateFinishUi(GameManager.GameMode gameMode,int rank)
        {
            switch (gameMode)
            {
                case GameManager.GameMode.battleRoyale:
                    leaderBoardPanel.BattleRoyaleFinished();
                    break;
                case GameManager.GameMode.fixedLap:
                    leaderBoardPanel.FixedRaceFinish();
                    break;
            }
            
            // Everything is hidden first, so buttons from an earlier result stay hidden while the
            // wait runs.
            tryAgainWithoutVideoButton.gameObject.SetActive(false);
            tryAgainVideoButton.gameObject.SetActive(false);
            seasonCompletedButton.gameObject.SetActive(false);
            nextMatchButton.gameObject.SetActive(false);
            triangle.gameObject.SetActive(false);
            
            // After a win the callback runs once the progress bar fill animation has started; after
            // a loss, once the season manager has marked the game failed.
            BasicCoroutineHandler.Instance.WaitUntil(() => progressBarScript.FillAnimRunning || rank != 1 && SeasonManager.Instance.GameFinishState == GameFinishState.Failed, () =>
            {
                // After a failure past stage 0 with rewarded status on but no rewarded ad ready,
                // the method returns early. No retry button or triangle is shown, which leaves
                // only the main menu button.
                if (SeasonManager.Instance.GameFinishState == GameFinishState.Failed &&
                    !AdManager.instance.isRewardedReady() && (SeasonManager.CurrentStage > 0 && FirebaseController.SeasonRewardedStatus))
                {
                    return;
                }
                
                UpdateProcessButton();
            });
        }

        private void UpdateProcessButton()
        {
            triangle.gameObject.SetActive(true);
            // The listener is cleared and set back to Exit, so a CompleteSeason binding from an
            // earlier season-completed result does not carry over.
            returnToMainMenuButton.onClick.RemoveAllListeners();
            returnToMainMenuButton.onClick.AddListener(delegate
            {
                GameManager.Instance.SetUserActionOnFinish(UserActionOnFinish.Exit);
            });

            switch (SeasonManager.Instance.GameFinishState)
            {
                case GameFinishState.Failed:
                    // A failure at stage 0, or with rewarded status off, offers the free retry.
                    // Later stages with rewarded status on offer the video retry and report that
                    // it was shown.
                    if (SeasonManager.CurrentStage == 0 || !FirebaseController.SeasonRewardedStatus)
                    {
                        tryAgainWithoutVideoButton.gameObject.SetActive(true);
                    }
                    else if (SeasonManager.CurrentStage > 0)
                    {
                        tryAgainVideoButton.gameObject.SetActive(true);
                        AnalyticsManager.instance.RewardedButtonShown();
                    }
                    break;
                case GameFinishState.StageCompleted:
                    nextMatchButton.gameObject.SetActive(true);
                    break;
                case GameFinishState.SeasonCompleted:
                    seasonCompletedButton.gameObject.SetActive(true);
                    // Once the season is complete, the main menu button also completes the season
                    // instead of plain Exit.
                    returnToMainMenuButton.onClick.RemoveAllListeners();
                    returnToMainMenuButton.onClick.AddListener(delegate
                    {
                        GameManager.Instance.SetUserActionOnFinish(UserActionOnFinish.CompleteSeason);
                    });
                    break;
            }

            // Only x is taken from the progress bar; the triangle keeps its own y and z.
            var trianglePos = triangle.position;
            trianglePos.x = progressBarScript.GetCurrentBarPosition().x;
            triangle.position = trianglePos;
        }
    }
}
