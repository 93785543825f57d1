/*
 * Looks up a mission's enemy power through its battle config, trying campaign missions first and
 * event missions second. Values that are found are cached by mission id. Unknown ids return
 * int.MinValue and are not cached, so later calls look them up again.
 */
using System.Collections.Generic;

using Valmetec.Service;

using CyneTor.Model;
using CyneTor.Type;

namespace CyneTor.Service
{
	public class ComputeEnemyPowerService : AbstractService
	{
		private BattleModel _battleModel;
		private CampaignModel _campaignModel;
		private EventModel _eventModel;

		private Dictionary<uint, int> _missionIdToEnemyPower = new Dictionary<uint, int>();

		public override void Start()
		{
			updateMode = ServiceUpdateMode.NONE;

			_battleModel = GetModel<BattleModel>();
			_campaignModel = GetModel<CampaignModel>();
			_eventModel = GetModel<EventModel>();
		}

		public int GetEnemyPower(uint missionId)
		{
			if (_missionIdToEnemyPower.ContainsKey(missionId))
			{
				return _missionIdToEnemyPower[missionId];
			}

			BattleConfig battleConfig = null;

			if (_campaignModel.missionIdToMissionConfig.ContainsKey(missionId))
			{
				// The battle id must exist in BattleModel's idToConfig, because the indexer throws
				// otherwise.
				battleConfig = _battleModel.idToConfig[_campaignModel.missionIdToMissionConfig[missionId].battleId];
			}
			else if (_eventModel.idToMissionConfig.ContainsKey(missionId))
			{
				battleConfig = _battleModel.idToConfig[_eventModel.idToMissionConfig[missionId].battleId];
			}
			else
			{
				return int.MinValue;
			}

			_missionIdToEnemyPower[missionId] = battleConfig.power;

			return battleConfig.power;
		}

		public override void Update()
		{
		}

		public override void Destroy()
		{
		}
	}
}
