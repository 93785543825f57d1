/*
 * Loads the render settings config from the game data bundle and parses one RenderSettings for the
 * HUB state and one for SOLDIER_SHEET. It stores both in the lighting model under those states and
 * then marks the model initialized, so listeners waiting on that state find both entries present.
 */
using ZalroZa;
using Valmetec.Controller;
using RenleTia;
using Valmetec.Model;
using Json.Parser;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Parser;
using CyneTor.Type.Enum;
using CyneTor.Type.Rendering;

namespace CyneTor.Controller
{
	public class RenderSettingsInitializationController : AbstractController
	{
		LoadAssetService _loadAssetService;
		LightingModel _lightingModel;

		public RenderSettingsInitializationController() : base()
		{
		}

		public override void CreationComplete()
		{
			_loadAssetService = this.GetService<LoadAssetService>();
			_lightingModel = this.GetModel<LightingModel>();
		}

		public override void Reset()
		{
		}

		public override void Execute()
		{
			UnityEngine.TextAsset renderSettings = _loadAssetService.LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Config/RenderSettingsConfig");
			JSON renderSettingsJSON = JSON.CreateFromText(renderSettings.text);

			// nameof gives the enum member name, such as "HUB", so the config's section names must
			// match the member names exactly.
			RenderSettings hubRenderSettings =  RenderSettingsParser.Parse(renderSettingsJSON, nameof(ApplicationStateEnum.HUB));
			_lightingModel.applicationStateToRenderSettings.Add(ApplicationStateEnum.HUB, hubRenderSettings);

			RenderSettings soldierSheetRenderSettings = RenderSettingsParser.Parse(renderSettingsJSON, nameof(ApplicationStateEnum.SOLDIER_SHEET));
			_lightingModel.applicationStateToRenderSettings.Add(ApplicationStateEnum.SOLDIER_SHEET, soldierSheetRenderSettings);

			_lightingModel.state = ModelState.INITIALIZED;
		}
	}
}
