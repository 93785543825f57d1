/*
 * Stores the mission id from the triggering EventMissionSelectEvent as the event model's target
 * mission; ResetEventTargetMissionController sets it back to 0.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Event;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class EventTargetMissionController : AbstractController
	{
		private EventModel _eventModel;

		public EventTargetMissionController() : base() { }

		public override void CreationComplete()
		{
			_eventModel = this.GetModel<EventModel>();
		}

		public override void Reset() { }

		public override void Execute()
		{
			_eventModel.targetMissionId = this.GetEvent<EventMissionSelectEvent>().missionId;
		}
	}
}
