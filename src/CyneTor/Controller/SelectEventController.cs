/*
 * Switches the player to the event game mode and makes the chosen event's config current. An event
 * id missing from idToEventConfig makes the lookup throw KeyNotFoundException.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class SelectEventController : AbstractController
	{
		private EventModel _eventModel;
		private PlayerModel _playerModel;

		public SelectEventController() : base() { }

		public override void CreationComplete()
		{
			_eventModel = this.GetModel<EventModel>();
			_playerModel = this.GetModel<PlayerModel>();
		}

		public override void Reset() { }

		public override void Execute()
		{
			_playerModel.selectedGameModeEnum = GameModeEnum.EVENT;
			_eventModel.currentConfig = _eventModel.idToEventConfig[(evt as EventSelectEvent).eventId];
		}
	}
}
