/*
 * Loads the animator configuration text asset, parses it into the animator info model and only
 * then marks the model INITIALIZED, so that state is never set before the parsed data is stored.
 */
using ZalroZa;
using RenleTia;
using Valmetec.Controller;
using Valmetec.Model;
using CyneTor.Model;
using UnityEngine;

namespace CyneTor.Controller {
    public class AnimatorInfoInitializationController : AbstractController {
        private AnimatorInfoModel _animatorInfoModel;
        private LoadAssetService _loadAssetService;

        public AnimatorInfoInitializationController() {
        }

        public override void CreationComplete() {
            _animatorInfoModel = GetModel<AnimatorInfoModel>();
            _loadAssetService = GetService<LoadAssetService>();
        }

        public override void Execute() {
            TextAsset animatorConfigJSON = _loadAssetService.LoadTextAsset(string.Empty, "JSON/Config/AnimatorConfig");
            // If the asset loads as null, reading its text throws and the model state is left
            // unchanged.
            _animatorInfoModel.manStdArdAnimatorInfo = Parser.AnimatorInfoParser.Parse(animatorConfigJSON.text);

            _animatorInfoModel.state = ModelState.INITIALIZED;
        }

        public override void Reset() {
        }
    }
}
