/*
 * Handles one queued start event per Execute. It takes the next event from the
 * starting-application model and dispatches it through the service. Only when the dequeue returns
 * null is the model marked ready.
 */
using RenleTia;
using Valmetec.Controller;
using Valmetec.Event;
using Valmetec.Model;
using CyneTor.Model;
using CyneTor.Service;

namespace CyneTor.Controller
{
	public class DequeueStartEventController : AbstractController
	{
		private StartingApplicationModel _startingApplicationModel;
		private StartingApplicationService _startingApplicationService;

		public DequeueStartEventController() : base() { }

		public override void CreationComplete()
		{
			_startingApplicationModel = this.GetModel<StartingApplicationModel>();
			_startingApplicationService = this.GetService<StartingApplicationService>();
		}

		public override void Reset() { }

		public override void Execute()
		{
			IEvent registeredEvent = _startingApplicationModel.Dequeue();

			if (registeredEvent != null)
			{
				_startingApplicationService.Dispatch(registeredEvent);
			}
			else
			{
				_startingApplicationModel.state = ModelState.READY;
			}
		}
	}
}
