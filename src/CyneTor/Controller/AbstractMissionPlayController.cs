/*
 * Base for mission-end controllers that derive from the network loot controller. For tutorial
 * missions Execute fires missionSynchronised on the battle model at once. Otherwise it clears the
 * shared network response model and computes a dead-soldier count for derived controllers. A
 * successful network call then fires the same missionSynchronised signal.
 */
using RenleTia;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type;

namespace CyneTor.Controller {
    public abstract class AbstractMissionPlayController : NetworkAbstractLootController {
        protected BattleModel _battleModel;
        protected ItemLocatorModel _itemLocatorModel;

        /// <summary>
        /// Set by Execute. Example: four ally recaps with one dead gives 1; giving up with five
        /// picked soldiers gives 5.
        /// </summary>
        protected int _countOfSoldierDead;

        protected AbstractMissionPlayController() {
        }

        public override void CreationComplete() {
            base.CreationComplete();
            _battleModel = GetModel<BattleModel>();
            _itemLocatorModel = GetModel<ItemLocatorModel>();
        }

        public override void Execute() {
            // Tutorial missions skip the network reset and counting and report sync straight away.
            if (_playerModel.selectedGameModeEnum == GameModeEnum.TUTORIAL) {
                _battleModel.missionSynchronised.Execute();
                return;
            }

            _networkCommonReponseModel.Clear();

            _countOfSoldierDead = 0;
            if (!_battleModel.giveUp) {
                for (int i = 0; i < _battleModel.alliesCharacterRecaps.Count; i++) {
                    if (_battleModel.alliesCharacterRecaps[i].isDead)
                        _countOfSoldierDead++;
                }
            } else {
                // On give-up, every picked soldier counts as dead and the mission objective is
                // zeroed.
                _countOfSoldierDead = _battleModel.pickedSoldierProgressions.Count;
                _battleModel.missionObjective = 0;
            }
        }

        public override void NetworkActivitySuccess() {
            // Base network handling runs before the sync signal fires.
            base.NetworkActivitySuccess();
            _battleModel.missionSynchronised.Execute();
        }

        public override void Reset() {
        }
    }
}
