/*
 * Loads the shared constants on every Execute. The constant JSON asset is parsed into the model's
 * id-to-value map, the model builds its lists from that map, and only then is the model marked
 * ready.
 */
using ZalroZa;
using RenleTia;
using Valmetec.Controller;
using Valmetec.Model;
using CyneTor.Helper;
using CyneTor.Parser;
using CyneTor.Model;
using UnityEngine;

namespace CyneTor.Controller
{
	public class ConstantInitializationController : AbstractController
	{
		#region Private Members
		private LoadAssetService _loadAssetService;
		private ConstantModel _constantModel;
		#endregion

		public ConstantInitializationController() : base() { }

		#region Initialization
		public override void CreationComplete()
		{
			_loadAssetService = this.GetService<LoadAssetService>();
			_constantModel = this.GetModel<ConstantModel>();
		}
		#endregion

		#region Core
		public override void Reset() { }

		public override void Execute()
		{
			TextAsset asset = _loadAssetService.LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Data/Common_Constant");
			// The map is passed by ref, so the parser may replace the dictionary itself and not
			// only fill it.
			ConstantParser.Parse(asset.text, ref _constantModel.idToConstant);

			_constantModel.FillLists();

			_constantModel.state = ModelState.READY;
		}
		#endregion
	}
}
