/*
 * Builds one tile per configured order once initialization completes, then resets those tiles each
 * time its popup refreshes, showing which orders the player has unlocked and which order slot is
 * being chosen. The setup and refresh steps share a dictionary of tiles keyed by order id, so
 * refresh expects every unlocked or selected id to have a configured tile. Picking a tile
 * dispatches a pick event for the current game mode and slot. It then closes the popup sequence
 * the same way the close button does.
 */
using ZalroZa;
using RenleTia;
using Valmetec.View;
using ValmetecLang.Model;
using ValmetecLang.Service;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Widget;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.View
{
    public class PickOrderView : AbstractView
    {
        [SerializeField]
        private OrderTileWidget _orderTilePrefab;
        [SerializeField]
        private ScrollRect _tileScrollRect;
        [SerializeField]
        private CustomText _title;
        [SerializeField]
        private SF_BasicButton _closeButton;
        [SerializeField]
        private ControlledByViewPopup _popup;

        private LoadAssetService _loadAssetService;
        private LangService _langService;
        private OrdersModel _ordersModel;
        private PlayerModel _playerModel;

        /// <summary>
        /// Filled once by InitOrders. RefreshAll indexes it directly, so an unlocked or selected id
        /// without a config entry throws KeyNotFoundException.
        /// </summary>
        private Dictionary<uint, OrderTileWidget> _orderTiles = new Dictionary<uint, OrderTileWidget>();
        private List<uint> _selectedOrders = new List<uint>();

        public override void Initialize()
        {
            _loadAssetService = this.GetService<LoadAssetService>();
            _langService = this.GetService<LangService>();
            _ordersModel = WaitModel<OrdersModel>();
            _playerModel = WaitModel<PlayerModel>();
            WaitModel<LangModel>();

            // The listener takes an int click value, which is why OnSelectOrder passes 0 when it
            // reuses this handler.
            _closeButton.onClick.AddListener(OnClosebuttonClick);
            // Each popup refresh reruns RefreshAll, so the title and tile states follow the
            // current slot index.
            _popup.onRefresh.Bind(RefreshAll);
        }

        public override void InitializationComplete()
        {
            InitOrders();
        }

        private void InitOrders()
        {
            StringBuilder cooldownText = new StringBuilder();

            foreach (KeyValuePair<uint, OrderConfig> order in _ordersModel.idToConfig)
            {
                // The localized template is loaded again for each order because Replace changes
                // the builder in place. The cooldown is cast to int before SecondToTime replaces
                // the {:Timer} token.
                cooldownText = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CHARGE_TIME"));
                cooldownText.Replace("{:Timer}", StringFormatHelper.SecondToTime((int)order.Value.cooldown));

                _orderTiles[order.Key] = Instantiate(_orderTilePrefab).GetComponent<OrderTileWidget>();
                _orderTiles[order.Key].transform.SetParent(_tileScrollRect.content);
                // SetParent without a second argument keeps the world transform, so the scale is
                // reset to one after parenting.
                _orderTiles[order.Key].transform.localScale = Vector3.one;
                _orderTiles[order.Key].onSelectOrder.Bind(OnSelectOrder);
                _orderTiles[order.Key].InitOrderTile(
                    order.Value.id,
                    order.Value.sprite,
                    order.Value.name,
                    order.Value.description,
                    cooldownText.ToString().ToUpper());
            }
        }

        private void RefreshAll()
        {
            // Scrolls the list back to its start on every refresh.
            _tileScrollRect.horizontalNormalizedPosition = 0;
            StringBuilder increaseOrderText = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "TITLE_CHANGE_ORDER"));
            // The slot index is zero-based, so index 0 shows as 1 in the title.
            increaseOrderText.Replace("{:Quantity}", (_ordersModel.currentSelectingOrderIndex + 1).ToString());
            _title.text = increaseOrderText.ToString().ToUpper();

            string selectText = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "SELECT");
            string keepText = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "KEEP");

            _selectedOrders.Clear();

            // Every unlocked tile is first reset to unlocked and unselected. The slot pass below
            // then overrides the tiles already chosen for this game mode.
            foreach(uint orderID in _playerModel.unlockdedOrderIds)
            {
                _orderTiles[orderID].UnlockOrder(true);
                _orderTiles[orderID].SelectOrder(false, selectText, keepText);
                _orderTiles[orderID].SetTutorialElement();
            }

            // If the selected game mode has no tactic entry, no tile is marked as selected or
            // blocked.
            if (_playerModel.gameModeToPlayerTactic.ContainsKey(_playerModel.selectedGameModeEnum))
            {
                for (int uu = 0; uu < _playerModel.GetSelectedOrderIdsByGameMode(_playerModel.selectedGameModeEnum).Length; uu++)
                {
                    // The order in the slot being edited is marked as selected and moved to the
                    // front. Orders in other slots are blocked with a label such as "ORDER 2" for
                    // uu = 1 and moved to the end.
                    if (uu == _ordersModel.currentSelectingOrderIndex)
                    {
                        _orderTiles[_playerModel.GetSelectedOrderIdsByGameMode(_playerModel.selectedGameModeEnum)[uu]].SelectOrder(true, selectText, keepText);
                        _orderTiles[_playerModel.GetSelectedOrderIdsByGameMode(_playerModel.selectedGameModeEnum)[uu]].transform.SetAsFirstSibling();
                    }
                    else
                    {
                        _orderTiles[_playerModel.GetSelectedOrderIdsByGameMode(_playerModel.selectedGameModeEnum)[uu]].BlockOtherOrder(
                            _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "ORDER").ToUpper()
                            + " " + (uu + 1));
                        _orderTiles[_playerModel.GetSelectedOrderIdsByGameMode(_playerModel.selectedGameModeEnum)[uu]].transform.SetAsLastSibling();
                    }
                }
            }
        }

        private void OnSelectOrder(uint selectedOrderID)
        {
            // The event carries the game mode, the slot index being edited and the chosen order
            // id.
            Dispatcher.Dispatch(new PickOrderEvent(PickOrderEvent.PICK_ORDERS, _playerModel.selectedGameModeEnum, _ordersModel.currentSelectingOrderIndex, selectedOrderID));
            OnClosebuttonClick(0);
        }

        private void OnClosebuttonClick(int clickValue)
        {
            // Pops this view before stopping the sequence.
            _popup.currentSequence.PopView();
            _popup.currentSequence.StopSequence();
        }
    }
}
