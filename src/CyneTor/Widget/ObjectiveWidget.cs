/*
 * Displays one objective row. Initialize must run once before SetContent: it creates the action
 * button with its three states and sets the fixed colours. SetContent then chooses background,
 * texts, progress, reward tiles and button state from the locked, collected and quantity values.
 * Button clicks raise the claim or go signal with the id saved by the latest SetContent.
 */
using CyneTor.Helper;
using CyneTor.Tool;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
    public class ObjectiveWidget : MonoBehaviour
    {
        #region const
        private static readonly string SEPARATOR = "/";
        private static readonly string SEPARATOR_LINE = "\n";
        private static readonly string SEPARATOR_SPACE = " ";
        #endregion

        #region fields
        [Header("Components")]
        [SerializeField]
        private Image _backgroundImage;
        [SerializeField]
        private Image _iconImage;
        [SerializeField]
        private RectTransform _coreRoot;
        [SerializeField]
        private CustomText _nameText;
        [SerializeField]
        private CustomText _mainObjectiveNameText;
        [SerializeField]
        private CustomText _requiredLevelText;
        [SerializeField]
        private CustomText _currentQuantityText;
        [SerializeField]
        private CustomText _quantityText;
        [SerializeField]
        private Image _progressionImage;
        [SerializeField]
        private GameObject _progressionContainer;
        [SerializeField]
        private ItemPoolWidget _rewardPool;
        [SerializeField]
        private Type.SF_StandardButton _buttonPrefab;
        [SerializeField]
        private GameObject _buttonParent;
        [SerializeField]
        private GameObject _lockedTextContainer;
        [SerializeField]
        private Text _lockedText;
        [SerializeField]
        private Image _lockedImage;
        [SerializeField]
        private GameObject _collectedTextContainer;
        [SerializeField]
        private Image _collectedImage;
        [SerializeField]
        private Text _collectedText;

        /// <summary>
        /// Created in Initialize; SetContent uses it directly, so calling it before Initialize
        /// fails.
        /// </summary>
        private Type.SF_StandardButton _button;
        /// <summary>
        /// Read at click time, so a reused row reports whichever objective it was last filled with.
        /// </summary>
        private uint _objectifId;

        private Signal.Signal<uint> _onClaimReward = new Signal.Signal<uint>();
        private Signal.Signal<uint> _onGoToLink = new Signal.Signal<uint>();
        #endregion

        #region properties

        public Signal.Signal<uint> onClaimReward
        {
            get { return _onClaimReward; }
        }
        public Signal.Signal<uint> onGoToLink
        {
            get { return _onGoToLink; }
        }
        #endregion
        #region methods

        void Awake()
        {
        }

        public void Initialize()
        {
            _collectedImage.color = CustomColorHelper.VALID_GREEN;
            _collectedText.color = CustomColorHelper.VALID_GREEN;

            _lockedText.color = CustomColorHelper.WARM_GREY;
            _lockedImage.color = CustomColorHelper.WARM_GREY;

            // Instantiate the button and choose right state
            _button = Instantiate(_buttonPrefab).GetComponent<Type.SF_StandardButton>();
            _button.InitButton();
            // Three states are registered; DISABLED has no handler.
            _button.SetState(Type.SF_StandardButton.ButtonEnabledStates.CLAIM_EVENT, this.OnClaimHandler);
            _button.SetState(Type.SF_StandardButton.ButtonEnabledStates.GO_LINK, this.OnGoToLinHandler);
            _button.SetState(Type.SF_StandardButton.ButtonEnabledStates.DISABLED, null);
            _button.transform.SetParent(_buttonParent.transform);
            RectTransform buttonRectTransform = _button.transform as RectTransform;
            buttonRectTransform.localScale = Vector2.one;
            // Offsets of minus and plus half the height, e.g. 40 for an 80-tall button, keep it 80
            // tall centred on coinciding vertical anchors, with its horizontal edges on the
            // anchors.
            float height = buttonRectTransform.rect.height * 0.5f;
            buttonRectTransform.offsetMin = new Vector2(0.0f, -height);
            buttonRectTransform.offsetMax = new Vector2(0.0f, height);

            _rewardPool.Init(false, true);
        }

        public void SetContent(uint id, bool isMainObjective, string name, string description, Sprite iconeSprite, int currentQuantity, int quantity, bool isLocked, int minLevel, bool isCollected, List<Sprite> rewardSprites, List<int> rewardMaxQuantities, List<uint> itemIds, uint lastItemIdSearched, int lastItemSearchedQuantity, bool hasLink, CyneTor.Enum.ObjectiveTypeEnum objectiveTypeEnum, string claimText, string goText, string requiredLevelText)
        {
            _objectifId = id;

            // Daily rows need a TutorialElementView on this object; its reference is the "Daily"
            // prefix plus the objective id.
            if (objectiveTypeEnum == CyneTor.Enum.ObjectiveTypeEnum.Daily)
            {
                View.TutorialElementView tutorialView = this.gameObject.GetComponent<View.TutorialElementView>();
                tutorialView.prefix = Enum.ObjectiveTypeEnum.Daily.ToString();
                tutorialView.SetRef(id);
            }

            // Locked or collected always wins and gives lock colour; otherwise a reached quantity
            // (e.g. 5 of 5) gives activate colour, and anything less gives normal colour.
            _backgroundImage.color = isLocked || isCollected ? CustomColorHelper.TILE_LOCK : currentQuantity >= quantity ? CustomColorHelper.TILE_ACTIVATE : CustomColorHelper.TILE_NORMAL;

            if (iconeSprite != null)
            {
                _iconImage.sprite = iconeSprite;
                HideIcon(false);
            }
            else
            {
                HideIcon(true);
            }

            _mainObjectiveNameText.gameObject.SetActive(isMainObjective == true);
            _nameText.gameObject.SetActive(isMainObjective == false);
            // Regular objectives put the description on a new line; main objectives join it with a
            // space. Both are uppercased.
            if (isMainObjective == false)
            {
                _nameText.text = (name + SEPARATOR_LINE + description).ToUpper();
            }
            else
            {
                _mainObjectiveNameText.text = (name + SEPARATOR_SPACE + description).ToUpper();
            }

            // The progress bar and counts appear only while the objective is neither locked nor
            // collected.
            _progressionContainer.gameObject.SetActive(isLocked == false && isCollected == false);
            _quantityText.gameObject.SetActive(isLocked == false && isCollected == false);
            _currentQuantityText.gameObject.SetActive(isLocked == false && isCollected == false);
            if (isLocked == false && isCollected == false)
            {
                _currentQuantityText.text = currentQuantity.ToString();
                _quantityText.text = (SEPARATOR + quantity.ToString());
                // Fill is the completed fraction, e.g. 3 of 4 gives 0.75; because this is float
                // division, a quantity of 0 does not throw.
                _progressionImage.fillAmount = (float)currentQuantity / (float)quantity;
            }

            _nameText.color = isLocked ? CustomColorHelper.WARM_GREY : CustomColorHelper.PUR_WHITE;
            _iconImage.color = isLocked ? CustomColorHelper.WARM_GREY : CustomColorHelper.PUR_WHITE;
            
            // Shown only for locked objectives with a nonzero level; "{:PlayerLevel}" is replaced,
            // e.g. with 12.
            _requiredLevelText.gameObject.SetActive(isLocked == true && minLevel != 0);
            if (isLocked == true && minLevel != 0)
            { 
                _requiredLevelText.text = new System.Text.StringBuilder(requiredLevelText).Replace("{:PlayerLevel}", minLevel.ToString()).ToString().ToUpper();
            }

            RefreshRewards(rewardSprites, rewardMaxQuantities, itemIds, lastItemIdSearched, lastItemSearchedQuantity);

            _button.gameObject.SetActive(isLocked == false && isCollected == false);
            
            _collectedTextContainer.SetActive(isCollected == true);

            _lockedTextContainer.SetActive(isLocked == true);

            // Button priority: a reached quantity gives Claim, otherwise a link gives Go,
            // otherwise the button is disabled but still labelled with the claim text.
            if (isLocked == false && isCollected == false)
            {
                if (currentQuantity >= quantity)
                {
                    _button.ChangeState(Type.SF_StandardButton.ButtonEnabledStates.CLAIM_EVENT);
                    _button.RefreshTitle(claimText.ToUpper());
                }
                else if (hasLink == true)
                {
                    _button.ChangeState(Type.SF_StandardButton.ButtonEnabledStates.GO_LINK);
                    _button.RefreshTitle(goText.ToUpper());
                }
                else
                {
                    _button.ChangeState(Type.SF_StandardButton.ButtonEnabledStates.DISABLED);
                    _button.RefreshTitle(claimText.ToUpper());
                }
            }
        }
        #endregion

        #region privates Methods

        /// <summary>
        /// Sends the reward whose id matches lastItemIdSearched to the dedicated searched tile and
        /// packs the others into regular tiles without gaps. With ids [7, 9, 4] and 9 searched, 7
        /// goes to tile 0, 9 to the searched tile and 4 to tile 1. itemIds and rewardMaxQuantities
        /// must be at least as long as rewardSprites.
        /// </summary>
        private void RefreshRewards(List<Sprite> rewardSprites, List<int> rewardMaxQuantities, List<uint> itemIds, uint lastItemIdSearched, int lastItemSearchedQuantity)
        {
            int foundedRewards = 0;
            _rewardPool.ResetContentPosition();
            _rewardPool.HideSearchedTile();
            for (int i = 0; i < rewardSprites.Count; ++i)
            {
                if (itemIds[i] == lastItemIdSearched)
                {
                    _rewardPool.SetSearchedItemTile(rewardMaxQuantities[i].ToString(), rewardSprites[i], lastItemIdSearched, lastItemSearchedQuantity.ToString());
                    // Each match shifts later rewards down by one regular tile.
                    ++foundedRewards;
                }
                else
                {
                    _rewardPool.GetTile(i - foundedRewards).SetItemTile(rewardSprites[i], rewardMaxQuantities[i].ToString(), itemIds[i]);
                }
            }
            // Gets the full reward count, including any searched one.
            _rewardPool.EndOfRefresh(rewardSprites.Count);
        }

        /// <summary>
        /// Hide the icon ( if exist )
        /// </summary>
        private void HideIcon(bool isHiden)
        {
            // Without an icon, the text block moves to x = 0; with one, it shifts right by the
            // icon's width.
            if (isHiden)
            {
                _iconImage.gameObject.SetActive(false);
                _coreRoot.localPosition = new Vector2(0, 0);
            }
            else
            {
                _iconImage.gameObject.SetActive(true);
                _coreRoot.localPosition = new Vector2(_iconImage.rectTransform.rect.width, 0);
            }
        }


        /// <summary>
        /// Event's Handler for Claim button
        /// </summary>
        private void OnClaimHandler(int _)
        {
            _onClaimReward.Execute(_objectifId);
        }
        /// <summary>
        /// Event's handler for Go To Link button
        /// </summary>
        private void OnGoToLinHandler(int _)
        {
            _onGoToLink.Execute(_objectifId);
        }

        #endregion
    }
}
