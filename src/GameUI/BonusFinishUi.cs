using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI
{
    /// <summary>
    /// Shown after the bonus level with the coins collected in it. It is its own panel object,
    /// shown and hidden by activating it, and starts hidden.
    /// </summary>
    public class BonusFinishUi : MonoBehaviour
    {
        public TextMeshProUGUI coinText;
        public Button menuButton;

        // Start runs when the panel is first shown, so the listener is in place before any click.
        private void Start()
        {
            menuButton.onClick.AddListener(delegate
            {
                GameManager.Instance.SetUserActionOnFinish(UserActionOnFinish.Exit);
                gameObject.SetActive(false);
            });
        }

        public void SetupPanel(int coins)
        {
            coinText.text = coins.ToString();
            gameObject.SetActive(true);
        }
    }
}
