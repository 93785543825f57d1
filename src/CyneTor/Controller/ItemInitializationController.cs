/*
 * Loads item and bundle data once from the game data asset bundle into the items model. Items are
 * parsed first, then bundles are parsed into the same item config and type maps. Finally every
 * item id is copied into the id list and the model is marked initialised.
 */
namespace CyneTor.Controller
{
    using Model;
    using ZalroZa;
    using Valmetec.Controller;
    using Helper;
    using UnityEngine;
    using Parser;

    public class ItemInitializationController : AbstractController
    {
        private LoadAssetService _loadAssetService;
        private ItemsModel _itemModel;

        public ItemInitializationController() : base()
        {
        }

        public override void CreationComplete()
        {
            _loadAssetService = GetService<LoadAssetService>();
            _itemModel = GetModel<ItemsModel>();
        }

        public override void Reset()
        {
        }

        public override void Execute()
        {
            // Prevent item initialization if already done.
            if (_itemModel.state == Valmetec.Model.ModelState.INITED)
            {
                return;
            }

            // Load items
            TextAsset itemInfoJson = _loadAssetService.LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Data/Item_Info");
            ItemParser.Parse(itemInfoJson.text,
                            _itemModel.itemIdToItemConfig,
                            _itemModel.soldierIdToTokenId,
                            _itemModel.itemTypeToItemIds,
                            _itemModel.weaponFamilyIdToWeaponFamilyConfig);

            // Load pack item
            TextAsset bundlesInfoJson = _loadAssetService.LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Data/Bundles_Info");
            // This must run after ItemParser, because it receives the maps that parse just filled.
            BundleItemParser.ParseBundles(_itemModel.itemIdToItemConfig, _itemModel.itemTypeToItemIds, bundlesInfoJson.text);

            // The id list is built after both parses, so it reflects whatever keys the bundle
            // parse left in the config map.
            foreach (uint itemId in _itemModel.itemIdToItemConfig.Keys)
            {
                _itemModel.itemIds.Add(itemId);
            }
            _itemModel.state = Valmetec.Model.ModelState.INITED;
        }
    }
}
