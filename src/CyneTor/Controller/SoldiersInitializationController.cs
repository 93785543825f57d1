/*
 * Loads the soldier game data once, while the soldiers model is not yet READY. It reads the config
 * and data text assets, fills the model's collections through the parsers, and builds the sorting.
 * It then sets each non-NPC soldier's overview values and derives every weapon's shooting rate
 * from a per-weapon-family constant. The constant model must already be filled, because the rates
 * come from it.
 */
using ZalroZa;
using RenleTia;
using Valmetec.Controller;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Parser;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.Controller
{
	public class SoldiersInitializationController : AbstractController
	{
		private LoadAssetService _loadAssetService;
		private SoldiersModel _soldiersModel;
		private ConstantModel _constantModel;

		public SoldiersInitializationController ()
		{
		}

		public override void CreationComplete ()
		{
			_loadAssetService = AbstractContextAccessor.GetService<LoadAssetService> (this);
			_soldiersModel = AbstractContextAccessor.GetModel<SoldiersModel> (this);
			_constantModel = AbstractContextAccessor.GetModel<ConstantModel> (this);
		}

		public override void Reset ()
		{
		}

		public override void Execute ()
		{
			// The READY check makes later calls do nothing, so the data is parsed at most once.
			if (_soldiersModel.state != Valmetec.Model.ModelState.READY) {
				TextAsset soldierAsset = _loadAssetService.LoadTextAsset (AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Config/SoldiersConfig");
				TextAsset weaponFxAsset = _loadAssetService.LoadTextAsset (AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Config/WeaponFxsConfig");
				TextAsset ecoInfoAsset = _loadAssetService.LoadTextAsset (AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Data/Soldier_Eco_Info");
				TextAsset soldierInfoAsset = _loadAssetService.LoadTextAsset (AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Data/Soldier_Info");
				TextAsset combatStatAsset = _loadAssetService.LoadTextAsset (AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Data/Combat_Stat");

				string soldierConfigContent = soldierAsset.text;
				string weaponFxConfigContent = weaponFxAsset.text;
				string ecoInfoContent = ecoInfoAsset.text;
				string soldierInfoContent = soldierInfoAsset.text;
				// The soldier info text is parsed twice: once for layer data and once, below, for
				// overview values.
				SoldierConfigParser.Parse (soldierConfigContent, _soldiersModel.soldierConfigs);
				SoldierLayerParser.Parse (soldierInfoContent, _soldiersModel.layerConfigs, _soldiersModel.subRoleIDToRoleID, _soldiersModel.roleLayerIds, _soldiersModel.subRoleLayerIds,
					_soldiersModel.factionLayerIds, _soldiersModel.expertiseLayerIds, _soldiersModel.alignmentLayerIds, _soldiersModel.genderLayerIds);
				WeaponFxConfigParser.Parse (weaponFxConfigContent, _soldiersModel.weaponFxConfigs);
				SoldierEcoParser.ParseLevels (ecoInfoContent, _soldiersModel.levelThresholds);
				// The tier parser also writes the highest rank through soldierRankMax, passed by
				// reference.
				SoldierEcoParser.ParseTiers (ecoInfoContent, _soldiersModel.tierIdToTierConfig, ref _soldiersModel.soldierRankMax);

				// The returned table is indexed by soldier id and is used further down for the
				// overview values.
				var tbl = SoldierOverviewConfigParser.Parse (soldierInfoContent, _soldiersModel.overviewConfigs);
				_soldiersModel.statIdToStatDescription = StatDefineParser.Parse (combatStatAsset.text);

				// Runs after all the parsers so the sorting sees the complete soldier data.
				_soldiersModel.InitSorting ();

				foreach (SoldierConfig item in _soldiersModel.soldierConfigs.Values) {
					if (!item.isNpc) {
						// NPC soldiers get no overview values.
						item.overviewValues = tbl [item.id];
					}

					// A weapon family that matches none of the ids below keeps 1, so its shooting
					// rate equals its shootPerSecond.
					float shootConstantInMin = 1f;

					// Each known weapon family id selects the shooting-rate constant named in its
					// branch.
					if (item.weaponFamilyId == 3218560014u) {
						shootConstantInMin = _constantModel.idToConstant [ConstantIdHelper.SHOOTING_RATE_AR];
					} else if (item.weaponFamilyId == 1779200635u) {
						shootConstantInMin = _constantModel.idToConstant [ConstantIdHelper.SHOOTING_RATE_GUN];
					} else if (item.weaponFamilyId == 755285052u) {
						shootConstantInMin = _constantModel.idToConstant [ConstantIdHelper.SHOOTING_RATE_LMG];
					} else if (item.weaponFamilyId == 1920085262u) {
						shootConstantInMin = _constantModel.idToConstant [ConstantIdHelper.SHOOTING_RATE_SG];
					} else if (item.weaponFamilyId == 3749973106u) {
						shootConstantInMin = _constantModel.idToConstant [ConstantIdHelper.SHOOTING_RATE_SMG];
					} else if (item.weaponFamilyId == 844630972u) {
						shootConstantInMin = _constantModel.idToConstant [ConstantIdHelper.SHOOTING_RATE_SNIPER];
					}

					for (int i = 0; i < item.weapons.Count; i++) {
						// This works out to shootPerSecond divided by the constant: with a
						// constant of 60 and 2 shots per second, 1 / (60 / 2) gives about 0.033.
						item.weapons [i].shootingRate = 1 / (shootConstantInMin / item.weapons [i].shootPerSecond);
					}
				}

				// Set only after every soldier has been processed.
				_soldiersModel.state = Valmetec.Model.ModelState.READY;
			}
		}
	}
}
