/*
 * Runs the top header bar: back and hub buttons plus a row of currency tiles that depend on the
 * current application state. Initialize fetches services and models, sets up the buttons and tile
 * pool, and hides the header. InitializationComplete binds to item-quantity and state changes,
 * then applies the current state. Each listed state shows the root, picks a button mode and
 * rebuilds the tiles from _applicationStateToCurrencyIds; any other state hides the header.
 * Quantity changes update matching tiles in place, refillable tiles open a quick-buy popup, and
 * app pause or focus changes pause the meta clock.
 */
using Valmetec;
using ZalroZa;
using Valmetec.View;
using Jalratix;
using System.Collections.Generic;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type;
using CyneTor.Type.Enum;
using CyneTor.Widget;
using UnityEngine;
using ValmetecHistory.Event;
using ValmetecHistory.Model;
using Valmetec.Model;

namespace CyneTor.View
{
	public class HeaderView : AbstractView
	{
		[SerializeField] private GameObject _root;
		[SerializeField] private Sprite _backIcon;
		[SerializeField] private Sprite _settingsIcon;
		[SerializeField] private SF_StandardIconButton _backButton;
		[SerializeField] private SF_StandardIconButton _hubButton;
		[SerializeField] private HeaderTilePoolWidget _tilePool;

		private LoadAssetService _loadAssetService;
		private MetaClockService _metaClockService;
		private BlurService _blurService;
		private BadgeNotificationService _badgeNotificationService;

		private PlayerModel _playerModel;
		private ItemsModel _itemsModel;
		private ConstantModel _constantModel;
		private ApplicationStateHistoryModel _applicationStateHistoryModel;

		/// <summary>
		/// Stored at click time because the popup is configured later, in the callback passed to
		/// PushSequence.
		/// </summary>
		private uint _selectedCurrencyItemId;
		/// <summary>
		/// Scratch reference to the pool tile being filled during InitCurrencyTiles.
		/// </summary>
		private HeaderCurrencyWidget _headerTileInModification;

		/// <summary>
		/// DEFAULT shows back and hub buttons; HUB shows back with the settings icon, and it then
		/// opens settings; HIDEN hides both buttons.
		/// </summary>
		private enum HeaderButtonStatuts
		{
			DEFAULT,
			HUB,
			HIDEN
		};
		private HeaderButtonStatuts _currentStatus;

		/// <summary>
		/// Array position equals tile position in the pool, which RefreshCurrencyTiles relies on.
		/// Empty arrays show the header with no tiles. Each state named in the handler's switch
		/// needs an entry, or the indexer throws KeyNotFoundException.
		/// </summary>
		private Dictionary<ApplicationStateEnum, uint[]> _applicationStateToCurrencyIds = new Dictionary<ApplicationStateEnum, uint[]>
		{
			{ ApplicationStateEnum.PVE_MISSION_CHOICE, new uint[]{
				ItemIdHelper.ENERGY_ID, ItemIdHelper.SIMULATE_CURRENCY_ID, ItemIdHelper.HARD_CURRENCY_ID
			} },
			{ ApplicationStateEnum.SOLDIER_SHEET, new uint[]{
				ItemIdHelper.SOFT_CURRENCY_ID
			} },
			{ ApplicationStateEnum.SOLDIER_SHEET_ACTIVATE_POPUP, new uint[]{
				ItemIdHelper.SOFT_CURRENCY_ID
			} },
			{ ApplicationStateEnum.PICK_TEAM_ORDER_CAMPAIGN, new uint[]{
				ItemIdHelper.ENERGY_ID
			} },
			{ ApplicationStateEnum.PICK_TEAM_ORDER_EVENT, new uint[]{
				ItemIdHelper.BLUE_KEY_ID, ItemIdHelper.RED_KEY_ID
			} },
			{ ApplicationStateEnum.HUB, new uint[]{
				ItemIdHelper.ENERGY_ID, ItemIdHelper.RED_KEY_ID, ItemIdHelper.BLUE_KEY_ID, ItemIdHelper.SOFT_CURRENCY_ID
			} },
			{ ApplicationStateEnum.FIND_ITEM, new uint[]{
				ItemIdHelper.ENERGY_ID, ItemIdHelper.HARD_CURRENCY_ID
			} },
			{ ApplicationStateEnum.STORE, new uint[]{
				ItemIdHelper.SOFT_CURRENCY_ID, ItemIdHelper.HARD_CURRENCY_ID
			} },
			{ ApplicationStateEnum.STORE_CONTENT, new uint[]{
				 ItemIdHelper.GUILD_CURRENCY_ID, ItemIdHelper.PVP_CURRENCY_ID, ItemIdHelper.SOFT_CURRENCY_ID, ItemIdHelper.HARD_CURRENCY_ID
			} },
			{ ApplicationStateEnum.EVENT_CHOICE, new uint[]{
				ItemIdHelper.RED_KEY_ID, ItemIdHelper.BLUE_KEY_ID
			} },
			{ ApplicationStateEnum.EVENT_MISSION_CHOICE, new uint[]{
				ItemIdHelper.RED_KEY_ID, ItemIdHelper.BLUE_KEY_ID
			} },
			{ ApplicationStateEnum.ITEM_DETAIL, new uint[]{
			} },
			{ ApplicationStateEnum.OBJECTIVE, new uint[]{
			} },
			{ ApplicationStateEnum.SETTINGS, new uint[]{
			} }
		};

		public override void Initialize()
		{
			_loadAssetService = GetService<LoadAssetService>();
			_metaClockService = GetService<MetaClockService>();
			_blurService = GetService<BlurService>();
			_badgeNotificationService = GetService<BadgeNotificationService>();
			_applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();

			_playerModel = WaitModel<PlayerModel>();
			_itemsModel = WaitModel<ItemsModel>();
			_constantModel = WaitModel<ConstantModel>();

			_backButton.InitButton();
			_backButton.SetState(0, OnBackButtonClick);

			_hubButton.InitButton();
			_hubButton.SetState(0, OnHubButtonClick);

			_tilePool.Init();

			// Hidden until a state that shows the header is applied.
			_root.SetActive(false);

			RefreshButtonState(HeaderButtonStatuts.HIDEN);
		}

		public override void InitializationComplete()
		{
			_playerModel.itemQuantitiesChanged.Bind(RefreshCurrencyTiles);
			_applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
			
			// Applies the state already active at bind time, since the signal only reports later
			// changes.
			ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
		}
		
		private void ApplicationStateChangedHandler(int state)
		{
			// Adding a header state needs both a case here and an entry in
			// _applicationStateToCurrencyIds.
			switch ((ApplicationStateEnum)state)
			{
				case ApplicationStateEnum.PVE_MISSION_CHOICE:
					_root.SetActive(true);
					RefreshButtonState(HeaderButtonStatuts.DEFAULT);
					InitCurrencyTiles(_applicationStateToCurrencyIds[(ApplicationStateEnum)state]);
					break;
				case ApplicationStateEnum.SOLDIER_SHEET:
					_root.SetActive(true);
					RefreshButtonState(HeaderButtonStatuts.DEFAULT);
					InitCurrencyTiles(_applicationStateToCurrencyIds[(ApplicationStateEnum)state]);
					break;
				case ApplicationStateEnum.SOLDIER_SHEET_ACTIVATE_POPUP:
					_root.SetActive(true);
					RefreshButtonState(HeaderButtonStatuts.DEFAULT);
					InitCurrencyTiles(_applicationStateToCurrencyIds[(ApplicationStateEnum)state]);
					break;
				case ApplicationStateEnum.PICK_TEAM_ORDER_CAMPAIGN:
				case ApplicationStateEnum.PICK_TEAM_ORDER_EVENT:
					_root.SetActive(true);
					RefreshButtonState(HeaderButtonStatuts.DEFAULT);
					InitCurrencyTiles(_applicationStateToCurrencyIds[(ApplicationStateEnum)state]);
					break;
				case ApplicationStateEnum.HUB:
					_root.SetActive(true);
					// Only the HUB state uses HUB mode, which changes what the back button does.
					RefreshButtonState(HeaderButtonStatuts.HUB);
					InitCurrencyTiles(_applicationStateToCurrencyIds[(ApplicationStateEnum)state]);
					break;
				case ApplicationStateEnum.FIND_ITEM:
					_root.SetActive(true);
					RefreshButtonState(HeaderButtonStatuts.DEFAULT);
					InitCurrencyTiles(_applicationStateToCurrencyIds[(ApplicationStateEnum)state]);
					break;
				case ApplicationStateEnum.ITEM_DETAIL:
					_root.SetActive(true);
					RefreshButtonState(HeaderButtonStatuts.DEFAULT);
					InitCurrencyTiles(_applicationStateToCurrencyIds[(ApplicationStateEnum)state]);
					break;
				case ApplicationStateEnum.SETTINGS:
					_root.SetActive(true);
					RefreshButtonState(HeaderButtonStatuts.DEFAULT);
					InitCurrencyTiles(_applicationStateToCurrencyIds[(ApplicationStateEnum)state]);
					break;
				case ApplicationStateEnum.STORE:
					_root.SetActive(true);
					RefreshButtonState(HeaderButtonStatuts.DEFAULT);
					InitCurrencyTiles(_applicationStateToCurrencyIds[(ApplicationStateEnum)state]);
					break;
				case ApplicationStateEnum.STORE_CONTENT:
					_root.SetActive(true);
					RefreshButtonState(HeaderButtonStatuts.DEFAULT);
                    InitCurrencyTiles(_applicationStateToCurrencyIds[(ApplicationStateEnum)state]);
                    break;
				case ApplicationStateEnum.EVENT_CHOICE:
				case ApplicationStateEnum.EVENT_MISSION_CHOICE:
					_root.SetActive(true);
					RefreshButtonState(HeaderButtonStatuts.DEFAULT);
					InitCurrencyTiles(_applicationStateToCurrencyIds[(ApplicationStateEnum)state]);
					break;
				case ApplicationStateEnum.OBJECTIVE:
					_root.SetActive(true);
					RefreshButtonState(HeaderButtonStatuts.DEFAULT);
					InitCurrencyTiles(_applicationStateToCurrencyIds[(ApplicationStateEnum)state]);
					break;
				// Any unlisted state, for example NONE, hides the whole header and both buttons.
				default:
					_root.SetActive(false);
					RefreshButtonState(HeaderButtonStatuts.HIDEN);
					break;
			}
		}

		private void InitCurrencyTiles(uint[] currencyItemIds)
		{
			var nbTotalTileToDisplay = currencyItemIds.Length;
			for (int i = 0; i < nbTotalTileToDisplay; i++)
			{
				_headerTileInModification = _tilePool.GetTile(i);
                // Copied into a per-iteration local so each click lambda captures its own id
                // rather than the shared loop counter.
                int id = (int)currencyItemIds[i];
				// Tiles are reused across states, so old listeners must go, or a tile would open
				// popups for earlier ids too.
				_headerTileInModification.button.onClick.RemoveAllListeners();
				//Is it a refillable currency
				if (ItemIdHelper.IsItemRefillable(currencyItemIds[i]) == true)
				{
					// Refillable currencies show a cap from ItemHelper and are clickable to open
					// the quick-buy popup.
					_headerTileInModification.SetCurrencyTile(
						currencyItemIds[i], 
						_loadAssetService.LoadAsset(
							AssetBundlesHelper.UI_ASSETS, 
							_itemsModel.itemIdToItemConfig[currencyItemIds[i]].iconPath
						) as Sprite, 
						_playerModel.GetItemQuantity(currencyItemIds[i]),
						ItemHelper.GetItemCap(_playerModel, _constantModel, currencyItemIds[i])
						);
					_headerTileInModification.button.interactable = true;
					_headerTileInModification.button.onClick.AddListener(_ => OnClickCurrencyTiles(id));
				}
				else
				{
					// Non-refillable currencies use int.MaxValue as the cap and are not clickable.
					_headerTileInModification.SetCurrencyTile(
						currencyItemIds[i], 
						_loadAssetService.LoadAsset(
							AssetBundlesHelper.UI_ASSETS,
							_itemsModel.itemIdToItemConfig[currencyItemIds[i]].iconPath
						) as Sprite, 
						_playerModel.GetItemQuantity(currencyItemIds[i]),
						int.MaxValue
						);
					_headerTileInModification.button.interactable = false;
				}
			}
			// Tells the pool how many tiles this state uses.
			_tilePool.EndOfRefresh(nbTotalTileToDisplay);
		}

		/// <summary>
		/// delta is ignored; the tile is set from the current quantity. For example, in HUB the ids
		/// are energy, red key, blue key and soft currency, so a blue key change updates tile 2.
		/// States without an entry are ignored.
		/// </summary>
		private void RefreshCurrencyTiles(uint id, float delta)
		{
			if (_applicationStateToCurrencyIds.ContainsKey((ApplicationStateEnum)_applicationStateHistoryModel.currentStateId))
			{
				for (int i = 0; i < _applicationStateToCurrencyIds[(ApplicationStateEnum)_applicationStateHistoryModel.currentStateId].Length; i++)
				{
					if (_applicationStateToCurrencyIds[(ApplicationStateEnum)_applicationStateHistoryModel.currentStateId][i] == id)
					{
						_tilePool.GetTile(i).UpdateCurrencyAmount(
							_playerModel.GetItemQuantity(id),
							ItemHelper.GetItemCap(_playerModel, _constantModel, id)
							);
					}
				}
                _tilePool.EndOfRefresh(_applicationStateToCurrencyIds[(ApplicationStateEnum)_applicationStateHistoryModel.currentStateId].Length);
			}			
		}

		private void RefreshButtonState(HeaderButtonStatuts status)
		{
			// Remembered for OnBackButtonClick, which picks its action from it.
			_currentStatus = status;

			switch (status)
			{
				case HeaderButtonStatuts.DEFAULT:
					_backButton.gameObject.SetActive(true);
					_hubButton.gameObject.SetActive(true);
					_backButton.RefreshIcon(_backIcon);
					_hubButton.ChangeState(0);
					// The hub button gets a badge when any objective is completed, except on the
					// objective screen itself; HUB mode leaves the badge alone.
					if (_applicationStateHistoryModel.currentStateId != (int)ApplicationStateEnum.OBJECTIVE)
					{
						_badgeNotificationService.DisplayBadgeNotification(_hubButton, _playerModel.completedObjectiveQuantity > 0);
					}
					break;
				case HeaderButtonStatuts.HUB:
					_backButton.gameObject.SetActive(true);
					_hubButton.gameObject.SetActive(true);
					_backButton.RefreshIcon(_settingsIcon);
					_hubButton.ChangeState(2);
					break;
				case HeaderButtonStatuts.HIDEN:
					_backButton.gameObject.SetActive(false);
					_hubButton.gameObject.SetActive(false);
					break;
			}
		}

		private void OnClickCurrencyTiles( int currencyItemId )
		{
			_selectedCurrencyItemId = (uint)currencyItemId;

			PopupManager.instance.PushSequence(
					(int)PopupEnum.BUY_ITEM_POPUP,
					5,
					1,
					7,
					OnQuickBuyPopupStarted
			);
		}

		private void OnQuickBuyPopupStarted( AbstractPopupView popup )
		{
			// Relies on BUY_ITEM_POPUP producing a BuyQuickItemPopup; any other type makes the
			// cast null and SetPopup throws.
			var typedPopup = popup as BuyQuickItemPopup;
			typedPopup.SetPopup( _selectedCurrencyItemId );
		}

		private void OnBackButtonClick(int a)
		{
			// Outside the hub, back restores the previous state; in the hub, the same button opens
			// settings.
			if (_currentStatus != HeaderButtonStatuts.HUB)
			{
				Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.RESTORE_STATE, (int)ApplicationStateEnum.NONE));
			}
			else
			{
				Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SETTINGS));
			}
		}

		private void OnHubButtonClick(int a)
		{
			Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.HUB));
		}

		/// <summary>
		/// Unity calls this and OnApplicationFocus; both forward to the meta clock, so losing focus
		/// counts as a pause.
		/// </summary>
		private void OnApplicationPause(bool isPaused)
		{
			_metaClockService.ChangePauseState(isPaused);
		}

		private void OnApplicationFocus(bool hasFocus)
		{
			_metaClockService.ChangePauseState(!hasFocus);
		}
	}
}
