/*
 * Keeps the battle model's map from agent id to soldier canvas GameObject in step with
 * canvas-added and canvas-removed events.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Event;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class SoldierCanvasController : AbstractController
	{
		private BattleModel _battleModel;

		public SoldierCanvasController ()
		{
		}

		public override void CreationComplete ()
		{
			_battleModel = AbstractContextAccessor.GetModel<BattleModel> (this);
		}

		public override void Reset ()
		{
		}

		public override void Execute ()
		{
			CanvasEvent ce = GetEvent<CanvasEvent> ();

			// Event ids other than the two canvas ids leave the map unchanged.
			if (evt.id == CanvasEvent.CANVAS_ADDED) {
				_battleModel.agentIdToSoldierCanvasGameObject.Add (ce.agentId, ce.go);
			} else if (evt.id == CanvasEvent.CANVAS_REMOVED) {
				// Removal needs only the agent id; the event's GameObject is not used.
				_battleModel.agentIdToSoldierCanvasGameObject.Remove (ce.agentId);
			}
		}
	}
}
