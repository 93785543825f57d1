/*
 * Loads arena data once from the game data asset bundle and parses it into the arena model. The
 * arena config text goes to two parsers and the cover template text to a third. The model is then
 * marked as initialised so later runs skip all loading.
 */
namespace CyneTor.Controller
{
    using Model;
    using ZalroZa;
    using Helper;
    using Valmetec.Controller;
    using UnityEngine;
    using Parser;

    public class ArenaInitializationController : AbstractController
    {
        private ArenaModel _arenaModel;
        private LoadAssetService _loadAssetService;

        public ArenaInitializationController() : base()
        {
        }

        public override void CreationComplete()
        {
            _arenaModel = GetModel<ArenaModel>();
            _loadAssetService = GetService<LoadAssetService>();
        }

        public override void Reset()
        {
        }

        public override void Execute()
        {
            // Any state other than INITED starts a full load, so running this again after
            // initialisation does nothing.
            if (_arenaModel.state != Valmetec.Model.ModelState.INITED)
            {
                var arenaJson = _loadAssetService.LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Config/ArenaConfig");
                var templateJson = _loadAssetService.LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Config/CoverTemplateConfig");

                ArenaParser.Parse(arenaJson.text, _arenaModel.arenaConfigs);
                // The same arena JSON text is read a second time here, this time to fill the spawn
                // positions.
                SpawnParser.Parse(arenaJson.text, _arenaModel.spawnPositions);
                CoverTemplateConfigParser.Parse(templateJson.text, _arenaModel.templateNameToCoverTemplateConfig);
                _arenaModel.state = Valmetec.Model.ModelState.INITED;
            }
        }
    }
}
