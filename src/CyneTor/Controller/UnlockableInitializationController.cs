/*
 * Loads unlockable configurations from the Player_Eco_Info and Soldier_Eco_Info JSON texts in the
 * game-data asset bundle. Both parsers fill the same unlockableTypeToUnlockableConfigs dictionary.
 * Every config is then also grouped into a list keyed by its upgrade metric, and UnlockableModel
 * is marked initialized.
 */
using ZalroZa;
using UnityEngine;
using CyneTor.Event;
using CyneTor.Helper;
using RenleTia;
using Valmetec.Controller;
using Valmetec.Model;
using CyneTor.Parser;
using CyneTor.Model;
using Fentanor;

namespace CyneTor.Controller
{
    public class UnlockableInitializationController : AbstractController
    {
        UnlockableModel _unlockableModel;
        LoadAssetService _loadAssetService;

        public UnlockableInitializationController() { }

        public override void CreationComplete()
        {
            _unlockableModel = GetModel<UnlockableModel>();
            _loadAssetService = GetService<LoadAssetService>();
        }

        public override void Reset()
        {
        }

        public override void Execute()
        {
            TextAsset playerEcoTextAsset = _loadAssetService.LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Data/Player_Eco_Info");
            TextAsset soldierEcoTextAsset = _loadAssetService.LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Data/Soldier_Eco_Info");

            // The parsers fill the model's dictionary that is passed in, rather than returning a
            // new one.
            UnlockableConfigParser.ParsePlayerUnlockables(playerEcoTextAsset.text, _unlockableModel.unlockableTypeToUnlockableConfigs);
            UnlockableConfigParser.ParseSoldierUnlockables(soldierEcoTextAsset.text, _unlockableModel.unlockableTypeToUnlockableConfigs);

            // Builds a one-to-many index: a list is created the first time a metric is seen, then
            // each config is appended. Example: three configs, two with metric A and one with
            // metric B, give A mapped to two configs and B mapped to one.
            foreach (var unlockableInfo in _unlockableModel.unlockableTypeToUnlockableConfigs.Values) {
                if (!_unlockableModel.upgradeMetricToUnlockableConfigs.ContainsKey(unlockableInfo.metric)) {
                    _unlockableModel.upgradeMetricToUnlockableConfigs[unlockableInfo.metric] = new System.Collections.Generic.List<CyneTor.Type.UnlockableConfig>();
                }
                _unlockableModel.upgradeMetricToUnlockableConfigs[unlockableInfo.metric].Add(unlockableInfo);
            }

            _unlockableModel.state = ModelState.INITIALIZED;
        }
    }
}
