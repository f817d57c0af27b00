/*
 * Draws season progress as a row of segments. emptyBarParent holds one empty segment per stage,
 * and filledBarParent holds one filled segment per completed stage, laid over it. Both are placed
 * by HorizontalLayoutGroups given the same padding and spacing, so filled segments line up with
 * empty ones. Loading and season completion rebuild the row from SeasonManager, a stage completion
 * adds one animated segment, and a season failure clears the filled segments. _activeBars tracks
 * the filled segments for counts and for GetCurrentBarPosition. FillAnimRunning is true only while
 * a new segment is filling.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace GameUI
{
    public class ProgressBarScript : MonoBehaviour
    {
        private readonly List<RectTransform> _activeBars = new List<RectTransform>();
        private readonly List<RectTransform> _activeEmptyBars = new List<RectTransform>();

        private int _stageCountInSeason;
        private int _completedLevelCount;

        [Range(0.5f,3.0f)] public float barFillSpeed = 1;
        
        public RectTransform emptyBarParent;
        public RectTransform filledBarParent;
        public Image progressBarBg;
        
        public Sprite progressBarPartSprite;

        private HorizontalLayoutGroup _filledProgressBarLayout;
        private HorizontalLayoutGroup _emptyProgressBarLayout;
        
        public TextMeshProUGUI currentLevelText;
        public TextMeshProUGUI nextLevelText;

        public bool FillAnimRunning { get; private set; }

        public Action onFillAnimCompleted;
        
        private void Awake()
        {
            // Layouts are fetched in Awake so they exist before any stage count sets their padding
            // and spacing.
            _filledProgressBarLayout = filledBarParent.GetComponent<HorizontalLayoutGroup>();
            _emptyProgressBarLayout = emptyBarParent.GetComponent<HorizontalLayoutGroup>();
        }

        private void Start()
        {
            // _totalBarWidth is set in Start; segment widths computed before this would be based
            // on 0.
            _totalBarWidth = progressBarBg.rectTransform.sizeDelta.x;
            
            GameManager.LoadingFinishedEvent += OnGameLoaded;
            
            SeasonManager.Instance.OnSeasonCompleted += OnSeasonCompleted;
            SeasonManager.Instance.OnSeasonFailed += OnSeasonFailed;
            SeasonManager.Instance.OnStageCompleted += OnStageCompleted;
        }

        private void OnGameLoaded()
        {
            // The stage count is set before the completed count, so the rebuilt segments get the
            // new widths.
            SetStageCountInSeason(SeasonManager.Instance.StageCountInCurrentSeason);
            SetCompletedLevelCount(SeasonManager.CurrentStage);
            
            UpdateSeasonTexts();
        }

        private void OnDestroy()
        {
            GameManager.LoadingFinishedEvent -= OnGameLoaded;
            
            SeasonManager.Instance.OnSeasonCompleted -= OnSeasonCompleted;
            SeasonManager.Instance.OnSeasonFailed -= OnSeasonFailed;
            SeasonManager.Instance.OnStageCompleted -= OnStageCompleted;
        }

        private void OnSeasonCompleted(int season)
        {
            SetStageCountInSeason(SeasonManager.Instance.StageCountInCurrentSeason);
            SetCompletedLevelCount(SeasonManager.CurrentStage);
            
            UpdateSeasonTexts();
        }

        private void OnStageCompleted(int stage)
        {
            IncreaseCompletedStageCount();
        }

        private void OnSeasonFailed(int season)
        {
            ClearAllBars();
        }
        
        private void SetCompletedLevelCount(int value)
        {
            // Resetting the flag stops any running fill animation from writing to a segment that
            // ClearAllBars is about to destroy.
            FillAnimRunning = false;
            
            _completedLevelCount = value;
            
            ClearAllBars();
            
            for (var i = 0; i < _completedLevelCount; i++)
            {
                var barPart = CreateNewBarPart(true);
                barPart.fillAmount = 1;
            }
        }

        public void SetStageCountInSeason(int value)
        {
            // An unchanged count returns early. This includes a first call with 0, which therefore
            // never reaches the division.
            if (value == _stageCountInSeason)
            {
                return;
            }
            
            _stageCountInSeason = value;
            
            // The bar share grows with the stage count. With a total of 800 and 5 stages: bar =
            // 160*0.875 = 140, gap = 160*0.15 = 24, padding = 800-164*5 = -20, and the left pad is
            // (int)((24-20)*0.5) = 2.
            _barWidth = (_totalBarWidth / _stageCountInSeason)  * (0.75f + _stageCountInSeason * 0.025f);
            _gapBetweenBars =  _totalBarWidth / _stageCountInSeason * 0.15f;

            var totalPadding = _totalBarWidth - (_barWidth + _gapBetweenBars) * _stageCountInSeason;

            _filledProgressBarLayout.padding = _emptyProgressBarLayout.padding = new RectOffset((int) ((_gapBetweenBars + totalPadding) * 0.5f),0,0,0);
            _filledProgressBarLayout.spacing = _emptyProgressBarLayout.spacing = _gapBetweenBars;

            // ClearAllBars empties _activeBars, so the filled count is saved first and rebuilt at
            // the new width.
            var completedLevelCount = _activeBars.Count;
            
            ClearAllBars();

            for (var i = 0; i < completedLevelCount; i++)
            {
                var barPart = CreateNewBarPart(true);
                barPart.fillAmount = 1;
            }
        }

        public Vector2 GetCurrentBarPosition()
        {

            // With no filled segments, only x is set: the left edge of the background plus the
            // left padding, scaled by 1/100. It is worked out from sizes, not from a transform
            // position.
            if (_activeBars.Count <= 0)
            {
                return Vector2.right * ( - progressBarBg.rectTransform.sizeDelta.x * 0.5f + _emptyProgressBarLayout.padding.left ) / 100;
            }
            
            // Segment pivots sit on the right edge, so this is the end of the last filled segment
            // plus half a gap, scaled by 1/100.
            return (Vector2)_activeBars[_activeBars.Count - 1].position + Vector2.right * (_gapBetweenBars * 0.5f) / 100;
        }

        public void IncreaseCompletedStageCount()
        {
            var image = CreateNewBarPart(true);
            
            image.fillAmount = 0;
            
            FillAnimRunning = true;

            // The fill lasts 1/barFillSpeed seconds. Multiplying time by barFillSpeed offsets that
            // duration: at speed 2, a time of 0.25 samples the curve at 0.5.
            BasicCoroutineHandler.Instance.UpdateForSeconds(1/barFillSpeed, (time) =>
                {
                    // If a clear or rebuild reset the flag mid-fill, later updates leave the image
                    // alone; it may already be destroyed.
                    if (!FillAnimRunning)
                    {
                        return;
                    }
                    image.fillAmount = fillBarAnimationCurve.Evaluate(time * barFillSpeed);
                },
                () =>
                {
                    FillAnimRunning = false;
                    onFillAnimCompleted?.Invoke();
                    
                    // The rebuild from SeasonManager runs only when this flag is set;
                    // CheckForStageAndSeasonData clears it again.
                    if (_checkForStageAndSeasonAfterAnim)
                    {
                        CheckForStageAndSeasonData();
                    }
                });
        }

        private void CheckForStageAndSeasonData()
        {
            ClearAllBars();

            for (var i = 0; i < SeasonManager.CurrentStage; i++)
            {
                CreateNewBarPart(true);
            }

            UpdateSeasonTexts();

            _checkForStageAndSeasonAfterAnim = false;
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so old children are still under the
        /// parents while new empty segments are added.
        /// </summary>
        private void ClearAllBars()
        {
            FillAnimRunning = false;
            
            foreach (Transform t in filledBarParent.transform)
            {
                Destroy(t.gameObject);
            }
        
            foreach (Transform t in emptyBarParent.transform)
            {
                Destroy(t.gameObject);
            }

            // One empty segment per stage is recreated here. Filled segments are not, so callers
            // must rebuild them after this.
            for (var i = 0; i < _stageCountInSeason; i++)
            {
                var barPart = CreateNewBarPart(false);
                barPart.fillAmount = 1;
            }
            
            // Both lists are emptied after the empty segments are created, so neither keeps
            // references to the destroyed children.
            _activeBars.Clear();
            _activeEmptyBars.Clear();
            
            UpdateSeasonTexts();
        }
        
        private void UpdateSeasonTexts()
        {
            currentLevelText.text = $"{SeasonManager.CurrentSeason}";
            nextLevelText.text = $"{SeasonManager.CurrentSeason + 1}";
        }

        private Image CreateNewBarPart(bool filledBar)
        {
            // The name uses the filled-segment count at creation time.
            var barPart = new GameObject("ProgressBarPart" + _activeBars.Count, typeof(Image));

            var barPartRect = barPart.GetComponent<RectTransform>();
            barPartRect.SetParent(filledBar ? filledBarParent : emptyBarParent, false);
        
            // The pivot is on the right edge, which is what GetCurrentBarPosition relies on when
            // it reads a segment's position.
            barPartRect.pivot = new Vector2(1,0.5f);

            if (filledBar)
            {
                _activeBars.Add(barPartRect);
            }
            else
            {
                _activeEmptyBars.Add(barPartRect);
            }
        
            var barPartImg = barPart.GetComponent<Image>();

            barPartImg.sprite = progressBarPartSprite;
            // SetNativeSize takes the height from the sprite; the width is then replaced by
            // _barWidth.
            barPartImg.SetNativeSize();
        
            barPartImg.rectTransform.sizeDelta = new Vector2(_barWidth, barPartImg.rectTransform.sizeDelta.y);
            barPartImg.color = filledBar ? new Color32(253, 152, 39, 255) : new Color32(161, 191, 208, 255);
        
            // A horizontal fill from origin 0 grows from the left, which the fill animation drives
            // through fillAmount.
            barPartImg.type = Image.Type.Filled;
            barPartImg.fillMethod = Image.FillMethod.Horizontal;
            barPartImg.fillOrigin = 0;
        
            return barPartImg;
        }

        private float _totalBarWidth;
        private float _barWidth;
        private float _gapBetweenBars;
        
        public AnimationCurve fillBarAnimationCurve;

        private bool _checkForStageAndSeasonAfterAnim;
    }
}
