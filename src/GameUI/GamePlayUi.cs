/*
 * Drives the in-race HUD: lap counter, elimination notice and gold count. The gold text follows
 * GameManager's GoldCountChanged while enabled and is refreshed on each Show. Show also sets lap
 * visibility by mode and flags, and clears the elimination notice. SetLapCount triggers the
 * final-lap animation.
 */
using TMPro;
using UnityEngine;

namespace GameUI
{
    public class GamePlayUi : UiPanelBase
    {
        public GameObject lapGo;
        public TextMeshProUGUI lapText;
        
        public GameObject eliminateGo;
        public TextMeshProUGUI eliminateText;

        public GameObject goldPanel;
        public TextMeshProUGUI goldText;

        public FinalLapTextAnim finalLapTextAnim;
        
        private int lastPlayerID;
        
        void Start()
        {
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
            // The lap counter shows in fixed-lap races, or in battle royale when ShowLapOnBR is
            // set. Bonus mode hides it when LapCountOnBonus is below 2.
            lapGo.SetActive(GameManager.Instance.gameMode == GameManager.GameMode.fixedLap || FirebaseController.ShowLapOnBR);
            if (GameManager.Instance.IsInBonusMode() && FirebaseController.LapCountOnBonus < 2)
            {
                lapGo.SetActive(false);
            }
            SetLapCount(0,GameManager.Instance.lapCount);
            eliminateGo.SetActive(false);
            lastPlayerID = -1;
            goldText.text = GameManager.Instance.GoldCount.ToString();
            goldPanel.SetActive(FirebaseController.InGameGold || GameManager.Instance.IsInBonusMode());
        }

        public void SetLapCount(int current, int max)
        {
            // current is zero-based. With max 3: current 0 shows "1/3", current 2 shows "Final
            // Lap", and current 3 becomes 4 and returns with the text unchanged.
            current += 1;
            if (current > max)
            {
                return;
            }
            lapText.text = current + "/" + max;
            if (max == current)
            {
                lapText.text = "Final Lap";
                // This is the same bonus-mode condition that hides the lap counter in Show, so the
                // animation is not played for a hidden counter.
                if (GameManager.Instance.IsInBonusMode() && FirebaseController.LapCountOnBonus < 2)
                {
                    return;
                }
                finalLapTextAnim.StartAnimation();
            }
        }
        
        public void SetEliminateInfo(int playerID,string playerName,Color color)
        {
            lastPlayerID = playerID;
            // The colour becomes a six-digit hex string without alpha and goes into a TextMeshPro
            // rich-text colour tag around the name.
            var finalColor = ColorUtility.ToHtmlStringRGB(color);
            eliminateGo.SetActive(true);
            eliminateText.text = "<color=#"+finalColor+">"+ playerName+ "</color> will be eliminated";
        }
    }
}
