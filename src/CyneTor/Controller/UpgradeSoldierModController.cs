/*
 * Levels up a soldier's gear slot through the server. Execute sends a "gearslot.levelup" activity
 * for the soldier named in a SoldierEvent. NetworkActivitySuccess then resets slotEquipped to 0,
 * increments gearLevel, recomputes stats from the soldier config, re-sorts progression and raises
 * soldierModLevelUpgraded. No items are removed from the player here.
 */
using CyneTor.Type;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Helper;
using RenleTia;
using Valmetec.Network;

namespace CyneTor.Controller
{
    public class UpgradeSoldierModController : NetworkAbstractCommonController
    {
        SoldiersModel _soldiersModel;

        uint _soldierId;

        public UpgradeSoldierModController()
            : base()
        {

        }

        public override void CreationComplete()
        {
            base.CreationComplete();
            _soldiersModel = GetModel<SoldiersModel>();
        }

        public override void Execute()
        {
            // The id is kept in a field because NetworkActivitySuccess runs later and reads it to
            // find the same soldier.
            _soldierId = GetEvent<SoldierEvent>().soldierId;
            SoldierProgression soldierData = _playerModel.soldierIdToSoldierProgression[_soldierId];
            SoldierConfig soldierConfig = _soldiersModel.soldierConfigs[_soldierId];

            _params["reference"] = _soldierId;

            PushActivity(new Activity("gearslot.levelup", _params, _networkCommonReponseModel, false));
        }

        override public void NetworkActivitySuccess()
        {
            base.NetworkActivitySuccess();

            SoldierProgression soldierData = _playerModel.soldierIdToSoldierProgression[_soldierId];
            SoldierConfig soldierConfig = _soldiersModel.soldierConfigs[_soldierId];

            // Example: a soldier at gear level 2 with slotEquipped 3 ends at gear level 3 with
            // slotEquipped 0.
            soldierData.slotEquipped = 0;
            soldierData.gearLevel++;

            soldierData.UpdateStat(_playerModel.soldierIdToCalculatedStat[_soldierId], soldierConfig);
            _playerModel.SortSoldierProgression();

            _playerModel.soldierModLevelUpgraded.Execute(_soldierId);
        }

        void ClearData()
        {
            _soldierId = 0;
        }
    }
}
