/*
 * Marks the event model ready on Execute if it is not ready already. No data is loaded here, so a
 * second run changes nothing.
 */
using RenleTia;
using Valmetec.Controller;
using Valmetec.Model;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class EventInitializationController : AbstractController
	{
		private EventModel _eventModel;

		public EventInitializationController() : base() { }

		public override void CreationComplete()
		{
			_eventModel = this.GetModel<EventModel>();
		}

		public override void Reset() { }

		public override void Execute()
		{
			if (_eventModel.state != ModelState.READY)
			{
				_eventModel.state = ModelState.READY;
			}
		}
	}
}
