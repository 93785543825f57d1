/*
 * Queues an event for later. Execute takes the event carried by the StartingApplicationEvent and
 * adds it to the starting-application model's queue, which DequeueStartEventController reads back
 * and dispatches.
 */
using RenleTia;
using Valmetec.Controller;
using Valmetec.Event;
using CyneTor.Event;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class EnqueueStartEventController : AbstractController
	{
		private StartingApplicationModel _startingApplicationModel;

		public EnqueueStartEventController() : base() { }

		public override void CreationComplete()
		{
			_startingApplicationModel = this.GetModel<StartingApplicationModel>();
		}

		public override void Reset() { }

		public override void Execute()
		{
			StartingApplicationEvent startingApplicationEvent = this.GetEvent<StartingApplicationEvent>();
			_startingApplicationModel.Enqueue(startingApplicationEvent.registeredEvent);
		}
	}
}
