/*
 * Execute changes no model state. It only logs a Unity warning saying that a daily completion
 * reset is not synchronized to the server.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Model;
using UnityEngine;

namespace CyneTor.Controller
{
	public class ResetMissionDailyCompletionController : AbstractController
	{
		#region Private Members
		private PlayerModel _playerModel;
		#endregion

		public ResetMissionDailyCompletionController() : base() { }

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
			Debug.LogWarning("Reset Daily Completion is not synchronized to the server.");
		}
		#endregion
	}
}
