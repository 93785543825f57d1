/*
 * Fetches a soldier's training costs from the server and stores them as a TrainingSolution on the
 * player model. Execute records the soldier id and pulls a NetworkSoldierResponseModel for it.
 * NetworkActivitySuccess reuses or creates the soldier's TrainingSolution and fills one
 * TrainingExpense for each level from the next level up to maxLevel. It then fires
 * trainingInfoUpdated with the soldier id.
 */
using Valmetec.Controller;
using RenleTia;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;

namespace CyneTor.Controller
{
	public class GetSoldierTrainingInfoController : NetworkAbstractController
	{
		uint _soldierId;

		PlayerModel _playerModel;
		NetworkSoldierResponseModel _networkSoldierModel;

		public GetSoldierTrainingInfoController() : base()
		{
		}

		public override void CreationComplete()
		{
			base.CreationComplete();

			_networkSoldierModel = new NetworkSoldierResponseModel();
			_playerModel = this.GetModel<PlayerModel>();
		}

		public override void Execute()
		{
			_soldierId = GetEvent<SoldierEvent>().soldierId;

			_networkSoldierModel.soldierReference = _soldierId;
			PullModel(_networkSoldierModel, null, true);
		}

		public override void NetworkActivitySuccess()
		{
			TrainingSolution latestTrainingSolution;
			// An existing solution is reused and overwritten level by level; a new one is
			// registered only the first time a soldier is fetched.
			if (!_playerModel.soldierIdToTrainingSolution.TryGetValue(_soldierId, out latestTrainingSolution))
			{ 
				latestTrainingSolution = new TrainingSolution();
				_playerModel.soldierIdToTrainingSolution.Add(_soldierId, latestTrainingSolution);
			}

			// Training starts at the level after the current one, so a level 4 soldier gets
			// startLevel 5; if that is already above maxLevel, the loop below does nothing.
			int progressionSoldierId = _playerModel.soldierIdToSoldierProgression[_soldierId].soldierLevel + 1;
			latestTrainingSolution.startLevel = progressionSoldierId;
			latestTrainingSolution.stopLevel = _networkSoldierModel.maxLevel;

			// maxLevel is inclusive, and levels is indexed directly by level number.
			for(int i = progressionSoldierId; i <= _networkSoldierModel.maxLevel; i++)
			{
				
				TrainingExpense expenseLevel = latestTrainingSolution.GetTrainingExpenseAtLevel(i);
				// Each entry maps an item id to a quantity: training material ids go into
				// materialQuantities at their material level, soft currency goes into
				// softCurrencyCost, and any other id is ignored.
				foreach (var levels in _networkSoldierModel.levels[i].list) 
				{
					if (ItemIdHelper.TRAINING_MATERIAL_IDS_TO_LEVEL.ContainsKey(levels.Key)) 
					{
						int materialLevel = ItemIdHelper.TRAINING_MATERIAL_IDS_TO_LEVEL[levels.Key];
						expenseLevel.materialQuantities[materialLevel] = levels.Value;
					}else if(ItemIdHelper.SOFT_CURRENCY_ID == levels.Key)
					{
						expenseLevel.softCurrencyCost = levels.Value;
					}
				}

				expenseLevel.modulo = _networkSoldierModel.levels[i].modulo;
			}

			_playerModel.trainingInfoUpdated.Execute(_soldierId);
		}
	}
}
