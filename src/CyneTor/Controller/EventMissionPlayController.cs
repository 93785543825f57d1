/*
 * Reports the result of a played event mission. After the base play controller runs, Execute adds
 * the event and mission ids, the outcome, the dead-soldier count and the elapsed time, then pushes
 * an event.play request.
 */
using RenleTia;
using Valmetec.Network;
using CyneTor.Helper;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class EventMissionPlayController : AbstractMissionPlayController
	{
		private EventModel _eventModel;

		public EventMissionPlayController() : base() { }

		public override void CreationComplete()
		{
			base.CreationComplete();

			_eventModel = this.GetModel<EventModel>();
		}

		public override void Execute()
		{
			base.Execute();

			_params["eventId"] = _eventModel.currentConfig.eventId;
			_params["missionId"] = _eventModel.currentMissionConfig.missionId;
			// Bit 0 of the objective mask is sent as completed. For example, mask 5 gives true and
			// mask 4 gives false.
			_params["completed"] = (_battleModel.missionObjective & 1) != 0;
			_params["soldierDead"] = _countOfSoldierDead;
			_params["secondSpent"] = _battleModel.timer.totalTime;

			Activity playMissionActivity = new Activity("event.play", _params, _networkCommonReponseModel);

			PushActivity(playMissionActivity);
		}

		public override void Reset() { }
	}
}
