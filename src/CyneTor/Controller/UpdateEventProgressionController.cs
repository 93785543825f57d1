/*
 * Passes the current event and mission configs, the mission objectives from the triggering event
 * and a fixed 1 to the player model's progression update.
 */
namespace CyneTor.Controller
{
	using Event;
    using Model;
    using Valmetec.Controller;

    public class UpdateEventProgressionController : AbstractController
    {
		private PlayerModel _playerModel;
		private EventModel _eventModel;

		public UpdateEventProgressionController()
		{
		}

		public override void CreationComplete()
		{
			_playerModel = GetModel<PlayerModel>();
			_eventModel = GetModel<EventModel>();
		}

		public override void Reset()
		{
		}

        public override void Execute()
        {
			// evt must be an EventProgressionEvent. Any other type makes the as cast return null,
			// and the member access then throws.
			_playerModel.UpdateProgression(_eventModel.currentConfig, _eventModel.currentMissionConfig, (evt as EventProgressionEvent).missionObjectives, 1);
        }
    }
}
