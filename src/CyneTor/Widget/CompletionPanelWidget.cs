/*
 * Completion panel with a progress gauge, a fraction label and a claim button. Awake builds the
 * claim button and the green completed panel. SetCompletion then either shows the collected look
 * or updates the fill, directly or through a tween. SetCompletedColorFeedback reads the resulting
 * fill to switch between the in-progress and claimable colours and button states. The panel also
 * serves as a badge notification anchor.
 */
using UnityEngine;
using CyneTor.Tool;
using CyneTor.Helper;
using UnityEngine.UI;
using CyneTor.Type;
using CyneTor.Enum;
using Jalratix;

namespace CyneTor.Widget
{
    public class CompletionPanelWidget : MonoBehaviour, IBadgeNotification
    {
        [SerializeField] private CustomText     _completionText = null;
        [SerializeField] private Image          _completionGauge = null;
        [SerializeField] private Image          _background = null;

        [SerializeField] private Sprite         _claimIcon = null;
        [SerializeField] private GameObject     _completedPanel = null;
        [SerializeField] private TweenFillAmount    _tweenGauge = null;
        [SerializeField] private RectTransform  _buttonParent = null;
        [SerializeField] private RectTransform  _standardIconButtonPrefab = null;
        private SF_StandardIconButton _claimButton = null;

        private void Awake()
        {
            // The claim button is created from a prefab under _buttonParent, with its scale reset
            // to one.
            _claimButton = GameObject.Instantiate<RectTransform>(_standardIconButtonPrefab).GetComponent<SF_StandardIconButton>();
            _claimButton.transform.SetParent(_buttonParent);
            _claimButton.transform.localScale = Vector2.one;
            _claimButton.RefreshIcon(_claimIcon);
            _claimButton.InitButton();
            // Both the CLICKABLE and CLAIMABLE states are given the same colours and click
            // handler.
            _claimButton.SetState(SF_StandardIconButton.ShowButtonState.CLICKABLE, CustomColorHelper.PUR_WHITE, CustomColorHelper.PUR_BLACK, OnClaimButtonClicked);
            _claimButton.SetState(SF_StandardIconButton.ShowButtonState.CLAIMABLE, CustomColorHelper.PUR_WHITE, CustomColorHelper.PUR_BLACK, OnClaimButtonClicked);
            RectTransform claimButtonRect = (RectTransform)_claimButton.transform;
            // The button is centred vertically on its anchors with zero horizontal offsets. For
            // example, a height of 60 gives offsetMin y of -30 and offsetMax y of 30.
            float halfHeight = claimButtonRect.rect.height * 0.5f;
            claimButtonRect.offsetMin = new Vector2(0.0f, -halfHeight);
            claimButtonRect.offsetMax = new Vector2(0.0f, halfHeight);

            // After an animated fill, the colour feedback runs only when the tween finishes.
            _tweenGauge.onFinishedForward.AddListener(SetCompletedColorFeedback);

            Graphic[] Graphics = _completedPanel.GetComponentsInChildren<Graphic>();
            foreach (Graphic Graphic in Graphics)
                Graphic.color = CustomColorHelper.VALID_GREEN;
        }

        public void SetCompletion(int currentProgression, int maxProgression, bool isCollected, bool setWithAnimation = false)
        {
            // Collected: the gauge and text are hidden, the completed panel is shown, the
            // background is locked and the button is CLICKABLE.
            if (isCollected)
            {
                //complete categories panel
                SetCompletionPanels(true);
                _background.color = CustomColorHelper.TILE_LOCK;
                _claimButton.ChangeState(SF_StandardIconButton.ShowButtonState.CLICKABLE);
            }
            else
            {
                //update completion panel
                SetCompletionPanels(false);
                _completionText.text = StringFormatHelper.GetFractionFormat(currentProgression.ToString(), maxProgression.ToString());
                // This is float division, so 3 of 4 gives 0.75. Unity clamps fillAmount to 0..1,
                // so 5 of 4 shows full. With a max of 0, a positive count gives Infinity and 0
                // gives NaN.
                float objectifFilled = (float)currentProgression / (float)maxProgression;
                if (setWithAnimation)
                {
                    // The tween runs from the current fill to the target. The colours update only
                    // when it finishes.
                    _tweenGauge.from = _completionGauge.fillAmount;
                    _tweenGauge.to = objectifFilled;
                    _tweenGauge.PlayForward(true);
                }
                else
                {
                    _completionGauge.fillAmount = objectifFilled;
                    SetCompletedColorFeedback();
                }

            }
        }

        /// <summary>
        /// Decides from the fill already applied, so it must run after fillAmount is set. A full
        /// gauge turns yellow and claimable; otherwise the colours reset and the button goes back
        /// to CLICKABLE.
        /// </summary>
        public void SetCompletedColorFeedback()
        {
            if (_completionGauge.fillAmount >= 1.0f)
            {
                _completionText.color = CustomColorHelper.SUN_YELLOW;
                _completionGauge.color = CustomColorHelper.SUN_YELLOW;
                _background.color = CustomColorHelper.TILE_ACTIVATE;
                _claimButton.ChangeState(SF_StandardIconButton.ShowButtonState.CLAIMABLE);
            }
            else
            {
                _completionText.color = CustomColorHelper.CLEAR_BLUE;
                _completionGauge.color = CustomColorHelper.PUR_WHITE;
                _background.color = CustomColorHelper.TILE_NORMAL;
                _claimButton.ChangeState(SF_StandardIconButton.ShowButtonState.CLICKABLE);
            }
        }

        private void SetCompletionPanels(bool isCollected)
        {
            // The gauge's parent object is toggled, not the gauge image alone.
            _completionGauge.transform.parent.gameObject.SetActive(!isCollected);
            _completionText.gameObject.SetActive(!isCollected);
            _completedPanel.gameObject.SetActive(isCollected);
        }

        /// <summary>
        /// The click argument is ignored and a fixed popup sequence is pushed.
        /// </summary>
        private void OnClaimButtonClicked(int a)
        {
            PopupManager.instance.PushSequence(12, 7, 1, 18, null);
        }


        /// <summary>
        /// Badges attach to this panel's transform with the CLASSIC type.
        /// </summary>
        public Transform GetBadgeNotificationTransform()
        {
            return transform;
        }

        public BadgeNotificationTypeEnum GetBadgeNotificationType()
        {
            return BadgeNotificationTypeEnum.CLASSIC;
        }
    }
}
