/*
 * Loads order configs once from the game data bundle, attaches each config's sprite from the UI
 * bundle, and stores the configs by id on the orders model.
 */
namespace CyneTor.Controller
{
    using Model;
    using Helper;
    using Valmetec.Controller;
    using System.Collections.Generic;
    using Parser;
    using Type;
    using ZalroZa;
    using UnityEngine;

	public class OrdersInitializationController : AbstractController
    {
        private LoadAssetService _loadAssetService;
        private OrdersModel _ordersModel;

        public OrdersInitializationController() : base()
        {
        }

        public override void CreationComplete()
        {
            _loadAssetService = GetService<LoadAssetService>();
            _ordersModel = GetModel<OrdersModel>();
        }

        public override void Reset()
        {
        }

        public override void Execute()
        {
            // Only load once
            if (_ordersModel.state != Valmetec.Model.ModelState.INITED)
            {
                TextAsset ordersTextAsset = _loadAssetService.LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Config/OrdersConfig");
                List<OrderConfig> configList = new List<OrderConfig>();
                // The parser fills a local list and writes the cooldown boost value straight into
                // the model through the ref argument.
                OrderParser.Parse(ordersTextAsset.text, configList, ref _ordersModel.cooldownBoost);

                int length = configList.Count;
                for (int i = 0; i < length; ++i)
                {
                    // The as cast gives null when the loaded asset is not a Sprite, so a config
                    // can end up with no sprite.
                    configList[i].sprite = _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, configList[i].spritePath, AssetType.Sprite) as Sprite;
                    // Each config is stored under its own id after its sprite is set.
                    _ordersModel.idToConfig.Add(configList[i].id, configList[i]);
                }
                _ordersModel.state = Valmetec.Model.ModelState.INITED;
            }
        }
    }
}
