/*
 * Parses achievement and daily objective data from the game data asset bundle into the objective
 * model once. It fills the config map and the two sorted id lists, then marks the model as
 * initialised.
 */
namespace CyneTor.Controller
{
    using ZalroZa;
    using Helper;
    using Model;
    using Valmetec.Controller;
    using Parser;
    using UnityEngine;

    public class ObjectiveInitializationController : AbstractController
    {
        private LoadAssetService _loadAssetService;
        private ObjectiveModel _objectiveModel;

        public ObjectiveInitializationController() : base()
        {
        }

        public override void CreationComplete()
        {
            _loadAssetService = GetService<LoadAssetService>();
            _objectiveModel = GetModel<ObjectiveModel>();
        }

        public override void Reset()
        {
        }

        public override void Execute()
        {
            // Only load once
            if (_objectiveModel.state != Valmetec.Model.ModelState.INITED)
            {
                // Load achievements and daily objectives
                TextAsset achievementJson = _loadAssetService.LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Data/Achievement_Info");
                string achievementJsonString = achievementJson.text;
                // One parse fills all three collections, with daily objective ids and achievement
                // ids going to separate sorted lists.
                ObjectiveConfigParser.Parse(achievementJsonString, _objectiveModel.idToObjectiveConfig, _objectiveModel.sortedDailyObjectiveIds, _objectiveModel.sortedAchievementIds);
                // The state is set only after parsing, so a parse that throws leaves the model
                // uninitialised and the next run tries again.
                _objectiveModel.state = Valmetec.Model.ModelState.INITED;
            }

        }
    }
}
