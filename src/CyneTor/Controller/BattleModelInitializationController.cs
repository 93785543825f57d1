/*
 * Loads the battle and soldier loadout configs into the battle model once. Outside the Sandbox
 * scene it then builds the battle state machine and moves the model into its starting state. The
 * INITIALIZED check makes later runs do nothing, so configs and states are created only on the
 * first call.
 */
using ZalroZa;
using RenleTia;
using Valmetec.Controller;
using Valmetec.Model;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Parser;
using CyneTor.Service;
using CyneTor.Type;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CyneTor.Controller {
    public class BattleModelInitializationController : AbstractController {
        private BattleModel _battleModel;
        private LoadAssetService _loadAssetService;

        public BattleModelInitializationController() {
        }

        public override void CreationComplete() {
            _battleModel = GetModel<BattleModel>();
            _loadAssetService = GetService<LoadAssetService>();
        }

        public override void Reset() {
        }

        public override void Execute() {
            if (!(_battleModel.state == ModelState.INITIALIZED)) {
                TextAsset battleConfigJson = _loadAssetService.LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Config/BattlesConfig");
                BattleParser.Parse(battleConfigJson.text, ref _battleModel.idToConfig);

                TextAsset soldierLoadoutConfigJson = _loadAssetService.LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Config/SoldierLoadoutsConfig");
                SoldierLoadoutParser.Parse(soldierLoadoutConfigJson.text, ref _battleModel.soldierLoadoutIdToConfig);

                // The Sandbox scene gets the parsed configs but no state machine, and the model's
                // battle state is left unchanged.
                if (SceneManager.GetActiveScene().name != "Sandbox") {
                    var outOfBattleState = new OutOfBattleBattleState();
                    var arenaSetupState = new ArenaSetupBattleState();
                    var soldierSetupState = new SoldierSetupBattleState();
                    var startWaveState = new StartWaveBattleState();
                    var battleRunningState = new BattleRunningBattleState();
                    var endWaveState = new EndWaveBattleState();
                    var cleanWaveState = new CleanWaveBattleState();
                    var battleEndState = new BattleEndBattleState();

                    // The links form a loop: out of battle, arena setup, soldier setup, start
                    // wave, running, end wave, clean wave. From clean wave the machine either
                    // returns to soldier setup for another wave or goes to battle end, which leads
                    // back to out of battle.
                    outOfBattleState.successors.Add(arenaSetupState);
                    arenaSetupState.successors.Add(soldierSetupState);
                    soldierSetupState.successors.Add(startWaveState);
                    startWaveState.successors.Add(battleRunningState);
                    battleRunningState.successors.Add(endWaveState);
                    endWaveState.successors.Add(cleanWaveState);
                    cleanWaveState.successors.Add(soldierSetupState);
                    cleanWaveState.successors.Add(battleEndState);
                    battleEndState.successors.Add(outOfBattleState);

                    // The state is started before it is handed to the model, the same order
                    // ChangeBattleStateController uses.
                    outOfBattleState.Start();
                    _battleModel.ChangeBattleState(outOfBattleState);
                }

                // Set after both configs are parsed, whether or not the state machine was built.
                _battleModel.state = ModelState.INITIALIZED;

            }
        }
    }
}
