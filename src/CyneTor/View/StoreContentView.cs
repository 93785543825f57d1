/*
 * Shows the detail screen for the store item currently selected in StoreModel. The root is visible
 * only in the STORE_CONTENT application state and is refreshed each time that state is entered.
 * The refresh branches on the selected store's type. For bundles it fills a recap tile with icon,
 * name, price and buy button, then spreads the bundle's items over a big and a medium tile pool.
 * Clicking the recap tile dispatches a buy for that store and index, then asks to restore the
 * previous application state.
 */
using ZalroZa;
using RenleTia;
using Valmetec.View;
using UnityEngine;
using CyneTor.Widget;
using ValmetecHistory.Model;
using ValmetecHistory.Event;
using CyneTor.Enum;
using CyneTor.Type;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Helper;
using CyneTor.Type.Enum;

namespace CyneTor.View
{
    public class StoreContentView : AbstractView
    {
        [SerializeField]
        private GameObject _root;

        [SerializeField]
        private StoreTileWidget _recapStoreTile;

        [SerializeField]
        private BasicItemPoolWidget _bigItemPool;

        [SerializeField]
        private BasicItemPoolWidget _mediumItemPool;


        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        private LoadAssetService _loadAssetService;

        private StoreModel _storeModel;
        private ItemsModel _itemsModel;
        private PlayerModel _playerModel;

        /// <summary>
        /// The first four bundle entries fill the big pool; any further entries go to the medium
        /// pool.
        /// </summary>
        private const int NB_BIG_ITEM_DISPLAYED = 4;

        public StoreContentView()
        {
        }

        public override void Initialize()
        {
            _applicationStateHistoryModel = AbstractContextAccessor.GetModel<ApplicationStateHistoryModel>(this);
            _loadAssetService = AbstractContextAccessor.GetService<LoadAssetService>(this);

            _storeModel = WaitModel<StoreModel>();
            _itemsModel = WaitModel<ItemsModel>();
            _playerModel = WaitModel<PlayerModel>();

            // The widgets are set up once here, before any refresh can call GetTile or
            // EndOfRefresh on them.
            _recapStoreTile.Init();
            _bigItemPool.Init();
            _mediumItemPool.Init();
        }

        public override void InitializationComplete()
        {
            _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
            // This call applies the current state at once, so the root is shown or hidden
            // correctly before the first state change.
            ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
        }

        private void ApplicationStateChangedHandler(int state)
        {
            if(state == (int)ApplicationStateEnum.STORE_CONTENT) 
            {
                _root.SetActive(true);
                RefreshAll();
            }
            else 
            {
                _root.SetActive(false);
            }
        }

        private void RefreshAll () 
        {
            // The store type decides which recap to build; any type not listed in the switch
            // leaves the tile untouched.
            RefreshRecapTile(_storeModel.selectedStore.storeTypeEnum);
        }

        private void RefreshRecapTile(StoreTypeEnum itemType) 
        {
            switch(itemType) 
            {
                case StoreTypeEnum.BUNDLE:
                    RefreshBundleRecap();
                    RefreshBundleContent();
                    break;

                case StoreTypeEnum.ENERGY:
                    RefreshEnergyRecap();
                    break;

                case StoreTypeEnum.CURRENCY:
                    RefreshCurrencyRecap();
                    break;

                case StoreTypeEnum.BONUS:
                    RefreshBonusRecap();
                    break;
                
                case StoreTypeEnum.ITEM:
                    RefreshItemRecap();
                    break;
            }
        }

        private void RefreshBundleRecap() 
        {
            // Stock, currencies and prices are parallel lists indexed by the selected item index.
            bool stockAvailable = _storeModel.selectedStore.stock[_storeModel.selectedItemIndex] > 0;
            // A currency type is mapped to its item id to read the player's balance. For example,
            // price 50 with a balance of 40 gives false, and with a balance of 50 gives true.
            bool isPurchasable = stockAvailable && _playerModel.GetItemQuantity(ItemIdHelper.itemTypeToItemId[_storeModel.selectedStore.currencies[_storeModel.selectedItemIndex]]) >= _storeModel.selectedStore.prices[_storeModel.selectedItemIndex];

            // Icon and name come from the config of the selected item id, loaded from the UI asset
            // bundle.
            _recapStoreTile.SetCommon(_storeModel.selectedStoreId, _storeModel.selectedItemIndex, _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[_storeModel.selectedItemID].iconPath, AssetType.SPRITE) as Sprite, _itemsModel.itemIdToItemConfig[_storeModel.selectedItemID].name, "#Special Tag");
        
            _recapStoreTile.SetTileButton(isPurchasable,new Price(_storeModel.selectedStore.currencies[_storeModel.selectedItemIndex], _storeModel.selectedStore.prices[_storeModel.selectedItemIndex]));

            _recapStoreTile.SetBundleTile("#Timer");

            // Dispose is called before Bind on every refresh, so the Buy binding is set up anew
            // each time the tile is rebuilt.
            _recapStoreTile.onTileClicked.Dispose();
            _recapStoreTile.onTileClicked.Bind(Buy);
        }

        private void RefreshCurrencyRecap() 
        {

        }

        private void RefreshEnergyRecap() 
        {

        }

        private void RefreshBonusRecap() 
        {

        }
        private void RefreshItemRecap() 
        {

        }

        private void RefreshBundleContent() 
        {
            // The selected item must be a BundleItemConfig. Otherwise `as` gives null and the loop
            // throws when it reads itemIds.
            BundleItemConfig bundle = _itemsModel.itemIdToItemConfig[_storeModel.selectedItemID] as BundleItemConfig;
            // itemIds and quantities are read with the same index. With six items, indices 0–3
            // fill big tiles 0–3 and indices 4–5 fill medium tiles 0–1.
            for(int i = 0; i < bundle.itemIds.Count; ++i) 
            {
                if(i < NB_BIG_ITEM_DISPLAYED) 
                {
                    _bigItemPool.GetTile(i).SetItemTile(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[bundle.itemIds[i]].iconPath, AssetType.SPRITE) as Sprite, bundle.quantities[i].ToString(), bundle.itemIds[i]);
                }

                else 
                {
                    _mediumItemPool.GetTile(i - NB_BIG_ITEM_DISPLAYED).SetItemTile(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[bundle.itemIds[i]].iconPath, AssetType.SPRITE) as Sprite, bundle.quantities[i].ToString(), bundle.itemIds[i]);
                }
            }

            // With four items or fewer, the big pool is closed at the item count and the medium
            // pool is closed with no count. With more items, the big pool is already full and only
            // the medium pool is closed, at count minus four. For example, 6 items give
            // EndOfRefresh(2).
            if(bundle.itemIds.Count <= NB_BIG_ITEM_DISPLAYED) 
            {
                _bigItemPool.EndOfRefresh(bundle.itemIds.Count);
                _mediumItemPool.EndOfRefresh();
            }

            else 
            { 
                _mediumItemPool.EndOfRefresh(bundle.itemIds.Count - NB_BIG_ITEM_DISPLAYED);
            }

        }

        private void Buy(uint storeID, int itemIndex) 
        {
            Dispatcher.Dispatch(new StoreEvent(StoreEvent.BUY_ITEM, storeID, itemIndex));
            // Exit runs right after the buy is dispatched, so a purchase always leaves this
            // screen.
            Exit();
        }

        private void Exit() 
        {
            // The previous state is restored instead of a fixed state being chosen.
            Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.RESTORE_STATE, 0));
        }
    }
}
