/*
 * Lists store offers as tiles under four tabs while the application is in the STORE state.
 * Entering that state, or buying directly, refreshes the tiles with the bundle tab's content.
 * Switching tabs refreshes the tiles for the tab's index. Bundle tiles show icon, name, price with
 * currency icon and whether the player can afford an item in stock. Clicking one selects it and
 * changes to another application state.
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
    public class StoreView : AbstractView
    {

        [SerializeField]
        private GameObject _root;

        [SerializeField]
        private TabPanelWidget _tabWidget;

        [SerializeField]
        private StorePoolWidget _storeTilePool;

        /// <summary>
        /// The values are used as tab indices (0 to 3) and must stay in the same order as the
        /// SetTab calls in Initialize.
        /// </summary>
        public enum StoreTab 
        {
            BUNDLE_TAB,
            ENERGY_TAB,
            BONUS_TAB,
            CURRENCY_TAB
        }

        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        private LoadAssetService _loadAssetService;

        private StoreModel _storeModel;
        private ItemsModel _itemsModel;
        private PlayerModel _playerModel;

        private StoreTileWidget _tileInModification;

        public StoreView()
        {
        }

        public override void Initialize()
        {
            _applicationStateHistoryModel = AbstractContextAccessor.GetModel<ApplicationStateHistoryModel>(this);
            _loadAssetService = AbstractContextAccessor.GetService<LoadAssetService>(this);

            _storeModel = WaitModel<StoreModel>();
            _itemsModel = WaitModel<ItemsModel>();
            _playerModel = WaitModel<PlayerModel>();

            // Tabs are registered in enum order, so the index sent by onTabSwitched matches a
            // StoreTab value.
            _tabWidget.InitTabs();
            _tabWidget.SetTab((int)StoreTab.BUNDLE_TAB);
            _tabWidget.SetTab((int)StoreTab.ENERGY_TAB);
            _tabWidget.SetTab((int)StoreTab.BONUS_TAB);
            _tabWidget.SetTab((int)StoreTab.CURRENCY_TAB);

            _tabWidget.onTabSwitched.Bind(RefreshTiles);

            _storeTilePool.Init();
        }

        public override void InitializationComplete()
        {
            _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
            ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
        }

        private void ApplicationStateChangedHandler(int state)
        {
            // Entering the store always rebuilds tiles from the bundle tab, whatever tab was last
            // open.
            if(state == (int)ApplicationStateEnum.STORE) 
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
            RefreshTiles((int)StoreTab.BUNDLE_TAB);
        }

        /// <summary>
        /// An index outside the four enum values matches no case and leaves the tiles as they are.
        /// </summary>
        private void RefreshTiles(int tabNumber) 
        {
            switch(tabNumber) 
            {
                case (int)StoreTab.BUNDLE_TAB:
                    RefreshBundles();
                    break;

                case (int)StoreTab.ENERGY_TAB:
                    RefreshEnergies();
                    break;

                case (int)StoreTab.CURRENCY_TAB:
                    RefreshCurrencies();
                    break;

                case (int)StoreTab.BONUS_TAB:
                    RefreshBonuses();
                    break;
            }
        }

        private void RefreshBundles() 
        {
            uint itemId = 0;
            bool stockAvailable;
            int price;

            // itemIds, prices, stock and currencies are parallel lists, read with the same index
            // i.
            for(int i = 0; i < _storeModel.bundleStore.itemIds.Count; ++i) 
            {
                price = _storeModel.bundleStore.prices[i];
                stockAvailable = _storeModel.bundleStore.stock[i] > 0;

                // A tile is purchasable only if stock is above zero and the player holds enough of
                // the currency item. For example, stock 3, price 100 and a balance of 80 give
                // false.
                bool isPurchasable = stockAvailable && _playerModel.GetItemQuantity(ItemIdHelper.itemTypeToItemId[_storeModel.bundleStore.currencies[i]]) >= price;

                itemId = _storeModel.bundleStore.itemIds[i];

                // Pool tile i is reused for entry i; the field holds only the tile being filled.
                _tileInModification = _storeTilePool.GetTile(i);

                _tileInModification.SetCommon(_storeModel.bundleStore.id, i, _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[itemId].iconPath, AssetType.SPRITE) as Sprite, _itemsModel.itemIdToItemConfig[itemId].name, "#Special Tag");
                _tileInModification.SetTileFull(isPurchasable, price, _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[ItemIdHelper.itemTypeToItemId[ _storeModel.bundleStore.currencies[i]]].iconPath, AssetType.SPRITE) as Sprite);

                _tileInModification.SetBundleTile("#Timer");

                // The click binding is rebuilt on every refresh, as in the content view.
                _tileInModification.onTileClicked.Dispose();
                _tileInModification.onTileClicked.Bind(GoToContentPreview);
            }


            // The pool is told how many tiles were filled in this pass.
            _storeTilePool.EndOfRefresh(_storeModel.bundleStore.itemIds.Count);
        }

        private void RefreshCurrencies() 
        {
            // These tabs fill no tiles and only call EndOfRefresh with no count.
            _storeTilePool.EndOfRefresh();
        }

        private void RefreshEnergies() 
        {
            _storeTilePool.EndOfRefresh();
        }

        private void RefreshBonuses() 
        {
            _storeTilePool.EndOfRefresh();
        }

        public void OnBuyDirectly(uint storeID, int itemIndex) 
        {

            Dispatcher.Dispatch(new StoreEvent(StoreEvent.BUY_ITEM, storeID, itemIndex));
            // The refresh rebuilds the bundle tab, as RefreshAll does.
            RefreshAll();
        }

        public void GoToContentPreview(uint storeID, int itemIndex) 
        {
            // The selection event goes out before the state change, so the chosen store and index
            // are dispatched ahead of the new screen.
            Dispatcher.Dispatch(new StoreEvent(StoreEvent.SELECT_ITEM, storeID, itemIndex));
            Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, 17));
        }
    }
}
