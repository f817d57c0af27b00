/*
 * Runs the main menu: nickname field, play button, store toggle, bonus-level title, gold text and
 * a one-time map popup. Start wires the controls to GameManager and its own store methods. It
 * initialises the store and then closes it, so the menu opens with the main panel and camera on.
 * Show refreshes the gold text and the bonus-level state. While enabled, the gold text follows
 * GameManager's GoldCountChanged.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = System.Random;

namespace GameUI
{
    public class MainMenuUi : UiPanelBase
    {
        public ProgressBarScript progressBarScript;
        public TMP_InputField nicknameInputField;
        public Button playButton;
        public GameObject mainPanel;
        public GameObject popupPanel;
        public Button openStoreButton;
        public Button closeStoreButton;
        public GameObject storePanel;
        public GameObject bonusLevelTitle;
        public TextMeshProUGUI goldText;
        
        private Camera mainCamera;
        
        // Start is called before the first frame update
        void Start()
        {
            // The camera is cached before CloseStore runs at the end of Start, because both store
            // methods toggle it.
            mainCamera = Camera.main;
            
            nicknameInputField.text = GameManager.Instance.GetPlayerName();
            // The name is saved when editing ends, not on every keystroke.
            nicknameInputField.onEndEdit.AddListener(GameManager.Instance.SavePlayerName);
            playButton.onClick.AddListener(GameManager.Instance.StartSearching);

            openStoreButton.onClick.AddListener(OpenStore);
            closeStoreButton.onClick.AddListener(CloseStore);

            StoreManager.Instance.InitializeStore();
            
            CloseStore();
        }

        private void OnEnable()
        {
            GameManager.GoldCountChanged += OnGoldCountChanged;
        }

        private void OnDisable()
        {
            GameManager.GoldCountChanged -= OnGoldCountChanged;
        }

        private void OnGoldCountChanged(int goldCount)
        {
            goldText.text = goldCount.ToString();
        }

        public override void Show(bool value)
        {
            base.Show(value);
            goldText.text = GameManager.Instance.GoldCount.ToString();
            CheckForBonusLevel();
            // The popup shows on one Show call only; the flag is cleared so later calls skip it.
            if (!GameManager.Instance.showMapPopup)
            {
                return;
            }
            popupPanel.SetActive(true);
            GameManager.Instance.showMapPopup = false;
        }

        public void CheckForBonusLevel()
        {
            // The bonus-level title and the progress bar are never shown together.
            if (GameManager.Instance.ShouldGoBonusMode())
            {
                bonusLevelTitle.SetActive(true);
                progressBarScript.gameObject.SetActive(false);
            }
            else
            {
                bonusLevelTitle.SetActive(false);
                progressBarScript.gameObject.SetActive(true);
            }
        }

        public void OpenStore()
        {
            mainPanel.SetActive(false);
            storePanel.SetActive(true);
            // The main camera stays off while the store panel is open and is re-enabled by
            // CloseStore.
            mainCamera.enabled = false;
        }
        
        public void CloseStore()
        {
            mainPanel.SetActive(true);
            storePanel.SetActive(false);
            mainCamera.enabled = true;
        }

        public string GetUserName()
        {
            return nicknameInputField.text;
        }
        
        private static List<T> ShuffleList<T>(IList<T> inputList)
        {
            // Entries move to the new list in random order and inputList is left empty, so callers
            // must pass a copy they can give up. A fixed-size array passed as IList throws on
            // RemoveAt.
            var randomList = new List<T>();

            var r = new Random();
            while (inputList.Count > 0)
            {
                var randomIndex = r.Next(0, inputList.Count); //Choose a random object in the list
                randomList.Add(inputList[randomIndex]); //add it to the new, random list
                inputList.RemoveAt(randomIndex); //remove to avoid duplicates
            }

            return randomList; //return the new random list
        }
    }
}
