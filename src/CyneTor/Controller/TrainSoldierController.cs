/*
 * Levels up a soldier through the server. Execute reads the target level from a
 * SoldierTrainingEvent, looks up the training expense for that level, and caches the soft currency
 * cost, per-material quantities and resulting xp in fields before sending a "soldier.levelup"
 * activity. The cached amounts are removed from the player's items, and the new level and xp
 * applied, only when NetworkActivitySuccess runs; after that the fields are zeroed.
 */
using CyneTor.Type;
using CyneTor.Event;
using RenleTia;
using Valmetec.Network;
using CyneTor.Helper;
using CyneTor.Model;

namespace CyneTor.Controller
{
    public class TrainSoldierController : NetworkAbstractCommonController
    {
        ItemsModel _itemModel;
        SoldiersModel _soldiersModel;

        uint _soldierId;
        int _cost;
        int _updatedLevel;
        int _updatedXp;
        /// <summary>
        /// Slot i holds the quantity of the material whose id is
        /// ItemIdHelper.TRAINING_MATERIAL_IDS[i], so both arrays share one length and one order.
        /// </summary>
        int[] _trainingMaterials = new int[ItemIdHelper.TRAINING_MATERIAL_IDS.Length];

        public TrainSoldierController()
        {

        }

        public override void CreationComplete()
        {
            base.CreationComplete();
            _itemModel = GetModel<ItemsModel>();
            _soldiersModel = GetModel<SoldiersModel>();
        }

        public override void Execute()
        {
            SoldierTrainingEvent soldierEvent = GetEvent<SoldierTrainingEvent>();

            _soldierId = soldierEvent.soldierId;
            _updatedLevel = soldierEvent.level;

            TrainingExpense expense = _playerModel.soldierIdToTrainingSolution[_soldierId].GetTrainingExpenseAtLevel(_updatedLevel);

            // Copies by index, so expense.materialQuantities must have at least as many entries as
            // TRAINING_MATERIAL_IDS.
            for (int i = 0; i < _trainingMaterials.Length; i++)
            {
                _trainingMaterials[i] = expense.materialQuantities[i];
            }

            _cost = expense.softCurrencyCost;

            // The expense's modulo becomes the soldier's xp once the server confirms.
            _updatedXp = expense.modulo;

            SoldierProgression soldierData = _playerModel.soldierIdToSoldierProgression[_soldierId];

            _params["reference"] = _soldierId;
            _params["level"] = _updatedLevel;

            PushActivity(new Activity("soldier.levelup", _params, _networkCommonReponseModel, false));
        }

        override public void NetworkActivitySuccess()
        {
            base.NetworkActivitySuccess();

            SoldierProgression soldierData = _playerModel.soldierIdToSoldierProgression[_soldierId];

            _playerModel.RemoveItems(ItemIdHelper.SOFT_CURRENCY_ID, _cost);

            // Example: with cached quantities [5, 0, 2], this removes 5, 0 and 2 of the first,
            // second and third training material ids.
            for (int i = 0; i < _trainingMaterials.Length; i++)
            {
                uint id = ItemIdHelper.TRAINING_MATERIAL_IDS[i];
                _playerModel.RemoveItems(id, _trainingMaterials[i]);
            }

            soldierData.xp = _updatedXp;
            soldierData.soldierLevel = _updatedLevel;

            soldierData.UpdateStat(_playerModel.soldierIdToCalculatedStat[_soldierId], _soldiersModel.soldierConfigs[_soldierId]);
            _playerModel.SortSoldierProgression();

            _playerModel.soldierTrained.Execute(_soldierId);

            ClearData();
        }

        void ClearData()
        {
            _soldierId = 0;
            _cost = 0;
            _updatedLevel = 0;
            _updatedXp = 0;

            for (int i = 0; i < _trainingMaterials.Length; i++)
            {
                _trainingMaterials[i] = 0;
            }
        }

        public override void Reset()
        {
            ClearData();
        }
    }
}
