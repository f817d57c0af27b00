/*
 * Switches the game's top-level UI panels in response to GameManager events. Searching shows the
 * search screen, starting shows gameplay, and finishing shows the finish or bonus results.
 * ShowPanel relies on _uiPanels being in the same order as UiPanelType, so a panel's list index is
 * its enum value. The callback passed to SearchUi starts the game once every search slot is
 * filled.
 */
using System.Collections.Generic;
using aggregator;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameUI
{
    public class UiManagerNew : MonoBehaviour
    {
        public Camera uiCamera;

        public MainMenuUi mainMenuUi;
        public FinishUi finishUi;
        public SearchUi searchUi;
        public GamePlayUi gamePlayUi;
        public GameObject rateusPanel;
        public BonusLoadingUi bonusLoadingUi;
        public BonusFinishUi bonusFinishUi;
        
        public GameObject searchPlatform;

        private List<UiPanelBase> _uiPanels;

        /// <summary>
        /// Values must stay in the order of _uiPanels; Empty has no panel, so showing it hides
        /// every panel.
        /// </summary>
        public enum UiPanelType
        {
            MainMenu,
            Finish,
            Search,
            GamePlay,
            Empty,
        }

        public static UiManagerNew Instance { get; private set; }

        private void Awake()
        {
            // A second instance destroys itself before registering any panels.
            if (Instance)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            _uiPanels = new List<UiPanelBase>()
            {
                mainMenuUi,
                finishUi,
                searchUi,
                gamePlayUi,
            };
        }

        void Start()
        {
            ShowPanel(UiPanelType.MainMenu);
            // Subscribed in Start and removed in OnDestroy, because these are static events that
            // would otherwise keep calling a destroyed manager.
            GameManager.GameStartedEvent += OnGameStarted;
            GameManager.GameFinishedEvent += OnGameFinished;
            GameManager.StartSearchingEvent += OnStartSearching;
        }

        private void OnDestroy()
        {
            GameManager.GameStartedEvent -= OnGameStarted;
            GameManager.StartSearchingEvent -= OnStartSearching;
            GameManager.GameFinishedEvent -= OnGameFinished;
        }

        private void OnGameStarted(Level level)
        {
            ShowPanel(UiPanelType.GamePlay);
        }

        private void OnGameFinished(GameManager.GameMode gameMode, int rank)
        {
            // Bonus rounds hide every panel and show the bonus result instead; they do not count
            // toward Values.GameCount.
            if (GameManager.Instance.IsInBonusMode())
            {
                ShowPanel(UiPanelType.Empty);
                bonusFinishUi.SetupPanel(CoinManager.instance.collectedCoinCountInOneLevel);
                return;
            }
            
            Values.GameCount++;
            ShowPanel(UiPanelType.Finish);
            finishUi.UpdateFinishUi(gameMode, rank);
        }

        private void OnStartSearching()
        {
            // The panel is shown first, so SearchUi.Show sets the title and tip before the search
            // starts.
            ShowPanel(UiPanelType.Search);
            searchUi.StartForSearching(() =>
            {
                GameManager.Instance.StartGame();
                ShowPanel(UiPanelType.GamePlay);
            });
        }

        public void ShowPanel(UiPanelType panelType)
        {
            for (var i = 0; i < _uiPanels.Count; i++)
            {
                // Each panel gets true only when its list index equals the enum value. Show works
                // through a CanvasGroup, so hidden panels stay active and keep running.
                _uiPanels[i].Show(i == (int)panelType);
            }
            // The search platform is visible only on the search screen.
            bool showPlatform = panelType == UiPanelType.Search;
            searchPlatform.gameObject.SetActive(showPlatform);
        }

        public void SetLapCount(int currentLap, int maxLap)
        {
            gamePlayUi.SetLapCount(currentLap, maxLap);
        }

        public void SetEliminatePlayer(int playerID, string playerName, Color color)
        {
            gamePlayUi.SetEliminateInfo(playerID, playerName,color);
        }

        public void ShowRateUsPanel()
        {
            rateusPanel.SetActive(true);
        }
        public void GoToStorePage()
        {
            // Only Android and iOS open a store page; on other platforms nothing happens.
            if (Application.platform == RuntimePlatform.Android)
            {
                Application.OpenURL(
                    "https://play.google.com/store/apps/details?id=YOUR_ANDROID_APP_ID");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Application.OpenURL(
                    "https://itunes.apple.com/app/idYOUR_IOS_APP_ID");
            }
        }
    }
}
