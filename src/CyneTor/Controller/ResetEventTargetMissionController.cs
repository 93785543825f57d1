/*
 * Clears the event model's target mission by setting it to 0, the value that
 * EventTargetMissionController overwrites with a selected mission id.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class ResetEventTargetMissionController : AbstractController
	{
		private EventModel _eventModel;

		public ResetEventTargetMissionController() : base() { }

		public override void CreationComplete()
		{
			_eventModel = this.GetModel<EventModel>();
		}

		public override void Reset() { }

		public override void Execute()
		{
			_eventModel.targetMissionId = 0;
		}
	}
}
