/*
 * Loads tutorial configuration: reads the Tutorial_Info JSON text from the game-data asset bundle,
 * parses it with TutorialInfoParser into the tutorial-id map on TutorialModel, then marks the
 * model initialized.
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
    public class TutorialInitializationController : AbstractController
    {
        TutorialModel _tutorialModel;
        LoadAssetService _loadAssetService;

        public TutorialInitializationController() { }

        public override void CreationComplete()
        {
            _tutorialModel = GetModel<TutorialModel>();
            _loadAssetService = GetService<LoadAssetService>();
        }

        public override void Execute()
        {
            _tutorialModel.tutorialIdToTutorialConfig = TutorialInfoParser.Parse(_loadAssetService.LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Data/Tutorial_Info").text);
            // The state is set only after the map is assigned, so code that checks for INITIALIZED
            // finds the configs already in place.
            _tutorialModel.state = ModelState.INITIALIZED;
        }

        public override void Reset() { }
    }
}
