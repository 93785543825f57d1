/*
 * One slot in the selected-soldiers list. It shows either a soldier (name, portrait, leader chip,
 * buff icon, upgrade button) or an empty placeholder, and raises tile, leader-chip and upgrade
 * signals with the current soldier id. InitWidget must run once before anything else. It creates
 * the leader ability widget and the upgrade button, adds the button's rect as a tutorial hit zone
 * and hooks click listeners on this tile's button and on the chip's button.
 * SetPickSoldierSelectedTile and ClearPickSoldierSelectedTile switch between filled and empty.
 * _soldierID is the shared state, with 0 meaning empty.
 */
using Signal;
using CyneTor.Helper;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.View;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
  public class PickSoldierSelectedWidget : MonoBehaviour
  {
    //--------------------------------ATTRIBUTES--------------------------------//
    
        [SerializeField] private AbilityWidget _abilityPrefab;
        
        [SerializeField] private SF_StandardButton _standardButtonPrefab;
        
        [SerializeField] private TutorialElementView _tutorialElementView;
        
        [SerializeField] private CanvasGroup _leaderChipCanvas;
        [SerializeField] private Transform _upgradeButtonParent;
        
        [SerializeField] private Image _soldierPortrait;
        [SerializeField] private Image _buffIcon;
        [SerializeField] private CustomText _soldierName;
        [SerializeField] private CustomText _soldierFirstName;
        
        [SerializeField] private CustomText _emptyLabel;            
        
        /// <summary>
        /// Placeholder portraits used for an empty slot, chosen by the isHardMode flag of
        /// ClearPickSoldierSelectedTile.
        /// </summary>
        [SerializeField] private Sprite _noSoldierSelectedIcon; 
        [SerializeField] private Sprite _noSoldierSelectedIconHard; 
        
        private AbilityWidget _leaderAbilityWidget;
        private SF_BasicButton _tileButton;
        private SF_StandardButton _upgradeButton;
        /// <summary>
        /// 0 means no soldier; IsTileUsed and OnClickTile both depend on this.
        /// </summary>
        private uint _soldierID;
        
        protected Signal<uint> _onTileClicked = new Signal<uint>();
        protected Signal<uint> _onLeaderChipClicked = new Signal<uint>();     
        protected Signal<uint> _onUpgradeButtonClicked = new Signal<uint>();  

        public Signal<uint> onTileClicked
        {
            get
            {
                return _onTileClicked;
            }
        }
        
        public Signal<uint> onLeaderChipClicked
        {
            get
            {
                return _onLeaderChipClicked;
            }
        } 
        
        public Signal<uint> onUpgradeButtonClicked
        {
            get
            {
                return _onUpgradeButtonClicked;
            }
        }
        
  //--------------------------------PUBLIC METHODS--------------------------------//
  
        /// <summary>
        /// Inits the pick soldier selected widget.
        /// </summary>
        public void InitWidget(string upgradeTrad)
        {
            // The ability widget is placed as the chip's first child, which draws it behind the
            // chip's other children, and it stretches to fill the chip with zero offsets.
            _leaderAbilityWidget = Instantiate(_abilityPrefab).GetComponent<AbilityWidget>();

            RectTransform rect = _leaderAbilityWidget.transform as RectTransform;
            rect.SetParent(_leaderChipCanvas.transform);
            rect.SetAsFirstSibling();
            rect.localScale = Vector3.one;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;


            _upgradeButton = Instantiate(_standardButtonPrefab).GetComponent<SF_StandardButton>();
            RectTransform rect2 = _upgradeButton.transform as RectTransform;
            rect2.SetParent(_upgradeButtonParent.transform);
            rect2.SetAsFirstSibling();
            rect2.localScale = Vector3.one;
            //Setting of button size to square
            float halfSize = (rect2.rect.height * 0.5f);
            rect2.offsetMin = new Vector2(0, -halfSize);
            rect2.offsetMax = new Vector2(0, halfSize);
            _upgradeButton.InitButton();
            _upgradeButton.SetState((int) SF_BasicButton.BUTTONSTATES.UPGRADE, OnClickUpgradeButton);
            // Only the UPGRADE state is registered, and the button is switched into it, so each
            // click calls OnClickUpgradeButton.
            _upgradeButton.ChangeState((int) SF_BasicButton.BUTTONSTATES.UPGRADE);
            _upgradeButton.RefreshTitle(upgradeTrad);

            // The upgrade button's rect becomes a hit zone of the tutorial anchor.
            _tutorialElementView.hitZones.Add(rect2);

            _tileButton = GetComponent<SF_BasicButton>();
            // The chip canvas must also carry an SF_BasicButton. The handlers take the button's
            // int state and ignore it.
            _tileButton.onClick.AddListener(OnClickTile);
            
            SF_BasicButton chipButton = _leaderChipCanvas.GetComponent<SF_BasicButton>();
           
            chipButton.onClick.AddListener(OnClickLeaderChip);
            
            // The chip starts in its non-leader look: dimmed and clickable.
            SetLeaderChip(false);
            
            // The empty-slot label is clear blue at half opacity.
            Color color = CustomColorHelper.CLEAR_BLUE;
            color.a = 0.5f;
            _emptyLabel.color = color;
        }

        /// <summary>
        /// Sets the pick soldier selected tile.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="firstName">First name.</param>
        /// <param name="portrait">Portrait.</param>
        /// <param name="isLeader">If set to <c>true</c> is leader.</param>
        public void SetPickSoldierSelectedTile(string name, string firstName, Sprite portrait, SoldierProgression progression, Sprite leaderIcon, Color leaderColor, bool isLeader, bool canBeUpgraded, bool gotBuff, Color buffColor = new Color())
        {                    
            _soldierName.text = name;
            _soldierFirstName.text = firstName;
            _soldierID = progression.soldierId;
            _soldierPortrait.sprite = portrait;
            // Turns input back on, since ClearPickSoldierSelectedTile turns it off.
            _tileButton.interactable = true;
            _leaderChipCanvas.gameObject.SetActive(isLeader);
            _upgradeButton.gameObject.SetActive(canBeUpgraded);
            
            _leaderAbilityWidget.SetAbilityIcon(leaderIcon, leaderColor);
            
            _buffIcon.gameObject.SetActive(gotBuff);
            _buffIcon.color = buffColor;
            
            // Init tutorial anchor
            _tutorialElementView.SetRef(_soldierID);
            
            ShowSoldierSelectedTile(true);
        }        
        
        /// <summary>
        /// Clears the pick soldier selected tile.
        /// </summary>
        public void ClearPickSoldierSelectedTile(bool isHardMode)
        {
            // Empties the slot: shows the empty label and resets _soldierID to 0, which also stops
            // tile-click signals.
            ShowSoldierSelectedTile(false);
            _soldierPortrait.sprite = isHardMode ? _noSoldierSelectedIconHard : _noSoldierSelectedIcon;
            _soldierID = 0;
            _tileButton.interactable = false;
            _leaderChipCanvas.gameObject.SetActive(false);
            _upgradeButton.gameObject.SetActive(false);
            _buffIcon.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Shows the soldier selected tile.
        /// </summary>
        /// <param name="show">If set to <c>true</c> show.</param>
        private void ShowSoldierSelectedTile(bool show)
        {
            _soldierName.gameObject.SetActive(show);
            _emptyLabel.gameObject.SetActive(!show);
        }
        
        /// <summary>
        /// A leader's chip is fully opaque and not clickable. A non-leader's chip is dimmed and
        /// clickable, so it can be picked as leader. Whether the chip is shown at all is set
        /// separately by the Set and Clear methods.
        /// </summary>
        public void SetLeaderChip(bool isLeader)
        {
            if (isLeader)
            {
                _leaderChipCanvas.alpha = 1.0f;
                _leaderChipCanvas.interactable = false;
            }
            else
            {
                _leaderChipCanvas.alpha = GameplayConfig.ALPHA_LEVEL_LOCKED;
                _leaderChipCanvas.interactable = true;
            }
        }
        
  //--------------------------------PRIVATE METHODS--------------------------------//
  
        /// <summary>
        /// Raises the click tile event.
        /// </summary>
        private void OnClickTile(int state)
        {
            // An empty slot raises no tile signal. The chip and upgrade handlers have no such
            // check and send whatever id is current.
            if (_soldierID > 0)
            {
                _onTileClicked.Execute(_soldierID);
            }            
        }
        
        private void OnClickLeaderChip(int state)
        {
            _onLeaderChipClicked.Execute(_soldierID);
        }
        
        private void OnClickUpgradeButton(int state)
        {
            _onUpgradeButtonClicked.Execute(_soldierID);
        }

  //--------------------------------FUNCTIONS--------------------------------//
  
        /// <summary>
        /// Determines whether this instance is tile used.
        /// </summary>
        /// <returns><c>true</c> if this instance is tile used; otherwise, <c>false</c>.</returns>
        public bool IsTileUsed()
        {
            // The slot counts as used exactly when a soldier id other than 0 is stored.
            return _soldierID != 0;
        }
        
         /// <summary>
        /// Gets the soldier ID.
        /// </summary>
        /// <returns>The soldier ID.</returns>
        public uint GetSoldierID()
        {
            return _soldierID;
        }
  }
}
