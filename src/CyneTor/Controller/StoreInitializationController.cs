/*
 * Loads the store definitions: reads the Store_Info JSON text from the game-data asset bundle,
 * parses it into the store-id map, builds a second index by store type, and marks StoreModel as
 * initialized.
 */
using ZalroZa;
using UnityEngine;
using CyneTor.Event;
using CyneTor.Helper;
using RenleTia;
using Valmetec.Controller;
using Valmetec.Model;
using Valmetec.Network;
using CyneTor.Parser;
using CyneTor.Model;
using System.Collections.Generic;

namespace CyneTor.Controller
{
    public class StoreInitializationController : AbstractController
    {
        LoadAssetService _loadAssetService;

        StoreModel _storeModel;

        public StoreInitializationController() { }

        public override void CreationComplete()
        {
            _loadAssetService = GetService<LoadAssetService>();

            _storeModel = GetModel<StoreModel>();
        }

        public override void Execute()
        {
            string storeRawData = _loadAssetService.LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Data/Store_Info").text;
            _storeModel.storeIdToStore = StoreParser.ParseStores(storeRawData);
            foreach (KeyValuePair<uint, CyneTor.Type.Store> kvp in _storeModel.storeIdToStore)
            {
                // This index keeps one store per type; if two stores share a type, the one
                // enumerated later replaces the earlier one.
                _storeModel.storeTypeEnumToStore[kvp.Value.storeTypeEnum] = kvp.Value;
            }

            _storeModel.state = ModelState.INITIALIZED;
        }

        public override void Reset() { }
    }
}
