/*
 * Stores the soldier id from the event as the selected soldier and then sends
 * currentSoldierChanged with it; the id is not checked against known soldiers.
 */
using Valmetec.Controller;
using RenleTia;
using CyneTor.Event;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class SelectSoldierController : AbstractController
	{
		PlayerModel _playerModel;

		public SelectSoldierController() : base()
		{
		}

		public override void CreationComplete()
		{
			_playerModel = this.GetModel<PlayerModel>();
		}

		public override void Reset()
		{
		}

		public override void Execute()
		{
			_playerModel.selectedSoldierId = GetEvent<SoldierEvent>().soldierId;

			_playerModel.currentSoldierChanged.Execute(_playerModel.selectedSoldierId);
		}
	}
}
