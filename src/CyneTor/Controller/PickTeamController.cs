/*
 * Replaces the selected team for one game mode and keeps its leader valid. It copies the selected
 * ids into that mode's PlayerTactic. If the leader is no longer selected, it clears the leader and
 * picks the first selected soldier whose config allows leading. It then sends the selection and
 * leader change notifications.
 */
using Valmetec.Controller;
using RenleTia;
using Valmetec.Model;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Type;

namespace CyneTor.Controller
{
	public class PickTeamController : AbstractController
	{
		PlayerModel _playerModel;
		SoldiersModel _soldiersModel;

		public PickTeamController() : base()
		{
		}

		public override void CreationComplete()
		{
			_playerModel = this.GetModel<PlayerModel>();
			_soldiersModel = this.GetModel<SoldiersModel>();
		}

		public override void Execute()
		{
			var e = GetEvent<PickTeamEvent>();
			var selectedSoldierIds = e.selectedSoldierIds;

			var playerTactic = _playerModel.gameModeToPlayerTactic[e.gameModeEnum];
			playerTactic.selectedSoldierIds.Clear();
			for (int i = 0; i < selectedSoldierIds.Count; ++i)
			{
				playerTactic.selectedSoldierIds.Add(selectedSoldierIds[i]);
			}

			// A leader id of 0 means no leader, so only a real leader that is missing from the new
			// team is cleared.
			if (playerTactic.leaderSoldierId > 0 && !playerTactic.selectedSoldierIds.Contains(playerTactic.leaderSoldierId))
			{
				playerTactic.leaderSoldierId = 0;
			}

			if (playerTactic.leaderSoldierId == 0)
			{
				// For example, with selection [5, 8, 2] where only 8 and 2 can lead and the old
				// leader 4 was dropped, soldier 8 becomes leader; if none can lead, the leader
				// stays 0.
				for (int i = 0; i < playerTactic.selectedSoldierIds.Count; ++i)
				{
					if (_soldiersModel.GetSoldierConfigById(playerTactic.selectedSoldierIds[i]).isLeader)
					{
						playerTactic.leaderSoldierId = (uint)playerTactic.selectedSoldierIds[i];
						break;
					}
				}
			}

			// Both notifications fire after the selection and leader are final, so listeners see a
			// consistent pair.
			_playerModel.selectedSoldiersChanged.Execute(e.gameModeEnum, playerTactic.selectedSoldierIds);
			_playerModel.selectedLeaderIdChanged.Execute(e.gameModeEnum, playerTactic.leaderSoldierId);
		}

		public override void Reset()
		{
		}
	}
}
