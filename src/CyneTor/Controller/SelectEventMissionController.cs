/*
 * Selects an event mission and its battle. The mission config is looked up by the event's mission
 * id, its battleId picks the battle model's current config, and the wave count comes from that
 * config's wave list. The three steps must run in this order.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Event;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class SelectEventMissionController : AbstractController
	{
		private EventModel _eventModel;
		private BattleModel _battleModel;

		public SelectEventMissionController() : base() { }

		public override void CreationComplete()
		{
			_eventModel = this.GetModel<EventModel>();
			_battleModel = this.GetModel<BattleModel>();
		}

		public override void Reset() { }

		public override void Execute()
		{
			_eventModel.currentMissionConfig = _eventModel.idToMissionConfig[(evt as EventMissionSelectEvent).missionId];
			_battleModel.currentConfig = _battleModel.idToConfig[_eventModel.currentMissionConfig.battleId];
			_battleModel.waveCount = _battleModel.currentConfig.waves.Count;
		}
	}
}
