/*
 * Turns off the player's mission progression animation flag, which UpdateProgressionController
 * sets to true when a mission's objectives change.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class ResetMissionProgressionAnimationController : AbstractController
	{
		#region Private members
		private PlayerModel _playerModel;
		#endregion

		public ResetMissionProgressionAnimationController() : base() { }

		#region Initialization
		public override void CreationComplete()
		{
			_playerModel = this.GetModel<PlayerModel>();
		}
		#endregion

		#region Core
		public override void Reset() { }

		public override void Execute()
		{
			_playerModel.playMissionProgressionAnimation = false;
		}
		#endregion
	}
}
