/*
 * Shows one order as a tile with an icon, name, description and cooldown, and raises onSelectOrder
 * with the order's id when its button is clicked. Awake wires the button, and InitOrderTile fills
 * in the uppercased texts and leaves the tile locked until UnlockOrder(true) is called.
 * SelectOrder and BlockOtherOrder are two alternative displays. SelectOrder restores the normal
 * colours and shows the button with keep or select text. BlockOtherOrder greys the tile, hides the
 * button and shows the number of the other order that was picked.
 */
using Signal;
using CyneTor.Helper;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.View;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
  public class OrderTileWidget : MonoBehaviour
  {        
        /// <summary>
        /// Tutorial anchor prefix; SetTutorialElement pairs it with this tile's order id.
        /// </summary>
        private static readonly string TUTO_ITEM_PREFIX = "select_order";
    //--------------------------------ATTRIBUTES--------------------------------//
    
        [SerializeField] private Image _icon;
        [SerializeField] private CustomText _orderName;
        [SerializeField] private CustomText _description;
        [SerializeField] private CustomText _cooldownText;
        [SerializeField] private SF_StandardButton _selectButton;
        [SerializeField] private CustomText _alreadySelected;
        [SerializeField] private CustomText _otherOrderNumber;        
        [SerializeField] private TutorialElementView _tutorialElement;
        
        /// <summary>
        /// Both this field and _canvasGroup are read from this GameObject in Awake, so an Image and
        /// a CanvasGroup must be present on it.
        /// </summary>
        private Image _background;
        private CanvasGroup _canvasGroup;
        
        private uint _orderID;
        
        protected Signal<uint> _onSelectOrder = new Signal<uint>();

        public Signal<uint> onSelectOrder
        {
            get
            {
                return _onSelectOrder;
            }
        }

  //--------------------------------PUBLIC METHODS--------------------------------//
  
        private void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _background = GetComponent<Image>();
            
            _selectButton.InitButton();
            // ACTIVE and NORMAL both call OnSelectOrder, so a click in either state (select or
            // keep) raises the same signal.
            _selectButton.SetState((int)SF_StandardButton.BUTTONSTATES.ACTIVE, OnSelectOrder);
            _selectButton.SetState((int)SF_StandardButton.BUTTONSTATES.NORMAL, OnSelectOrder);
        }

        public void InitOrderTile(uint orderID, Sprite icon, string name, string description, string cooldown)
        {
            _orderID = orderID;
            // All text arguments must be non-null, because ToUpper is called on each one.
            _orderName.text = name.ToUpper();
            _description.text = description.ToUpper();
            _icon.sprite = icon; 
            _cooldownText.text = cooldown.ToUpper();
            
            // A newly filled tile starts locked: its alpha is GameplayConfig.ALPHA_LEVEL_LOCKED
            // and it takes no input.
            UnlockOrder(false);
        }

        public void SelectOrder(bool isSelected, string selectText, string keepText)
        { 
            // Resets the grey colours left by BlockOtherOrder, so a tile can go back from blocked
            // to selectable.
            _description.color = CustomColorHelper.PUR_WHITE;
            _cooldownText.color = CustomColorHelper.ACTIVE_BLUE;
            _orderName.color = CustomColorHelper.PUR_WHITE;
            _icon.color = CustomColorHelper.PUR_WHITE;
            _selectButton.gameObject.SetActive(true);
            _otherOrderNumber.gameObject.SetActive(false);
            _alreadySelected.gameObject.SetActive(false);
                        
            // The selected tile gets the TILE_ACTIVATE background, keep text and NORMAL state.
            // Unselected tiles get a white background, select text and ACTIVE state.
            if (isSelected)
            {
                _background.color = CustomColorHelper.TILE_ACTIVATE;
                _selectButton.RefreshTitle(keepText.ToUpper());
                _selectButton.ChangeState((int)SF_StandardButton.BUTTONSTATES.NORMAL);
            }
            else
            {
                _background.color = CustomColorHelper.TILE_WHITE;
                _selectButton.RefreshTitle(selectText.ToUpper());
                _selectButton.ChangeState((int)SF_StandardButton.BUTTONSTATES.ACTIVE); 
            }
        }

        /// <summary>
        /// Called instead of SelectOrder when another order holds the slot. orderNumber must be
        /// non-null.
        /// </summary>
        public void BlockOtherOrder(string orderNumber)
        {
            _background.color = CustomColorHelper.TILE_WHITE;
            _description.color = CustomColorHelper.DISABLE_GREY;
            _cooldownText.color = CustomColorHelper.DISABLE_GREY;
            _orderName.color = CustomColorHelper.DISABLE_GREY;
            _icon.color = CustomColorHelper.DISABLE_GREY;
            _selectButton.gameObject.SetActive(false);
            _otherOrderNumber.text = orderNumber.ToUpper();
            _otherOrderNumber.gameObject.SetActive(true);
            _alreadySelected.gameObject.SetActive(true);
        }

        public void UnlockOrder(bool isUnlocked)
        {
            // Setting interactable on the CanvasGroup also stops input to the child select button.
            _canvasGroup.alpha = isUnlocked ? 1 : GameplayConfig.ALPHA_LEVEL_LOCKED;
            _canvasGroup.interactable = isUnlocked;
        }
        
        /// <summary>
        /// Call this after InitOrderTile; otherwise _orderID is still 0 when the reference is set.
        /// </summary>
        public void SetTutorialElement()
        {
            _tutorialElement.prefix = TUTO_ITEM_PREFIX;
            _tutorialElement.SetRef(_orderID);
        }
        
  //--------------------------------PRIVATE METHODS--------------------------------//
  
        private void OnSelectOrder(int state)
        {
            _onSelectOrder.Execute(_orderID);
        }
  }
}
