/*
 * Starts or resumes the battle timer when the wave screen finishes, stashes the logger data, and
 * signals waveScreenEnded. The first wave builds a new timer from the current mission's time-out.
 * Later waves resume the timer that the end of the previous wave paused.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class WaveScreenEndedController : AbstractController
	{
		private BattleModel _battleModel;
		private CampaignModel _campaignModel;
		private PlayerModel _playerModel;
		private EventModel _eventModel;
		private GameLoggerModel _gameLoggerModel;

		public WaveScreenEndedController ()
		{
		}

		public override void CreationComplete ()
		{
			_battleModel = AbstractContextAccessor.GetModel<BattleModel> (this);
			_campaignModel = AbstractContextAccessor.GetModel<CampaignModel> (this);
			_playerModel = AbstractContextAccessor.GetModel<PlayerModel> (this);
			_eventModel = AbstractContextAccessor.GetModel<EventModel> (this);
			_gameLoggerModel = AbstractContextAccessor.GetModel<GameLoggerModel> (this);
		}

		public override void Reset ()
		{
		}

		public override void Execute ()
		{
			if (_battleModel.waveIndex == 0) {
				float timeOut = 0;

				// Campaign mode and the enum's default value both take the campaign mission's
				// time-out; every other mode takes the event model's.
				if (_playerModel.selectedGameModeEnum == GameModeEnum.CAMPAIGN || _playerModel.selectedGameModeEnum == default (GameModeEnum)) {
					timeOut = _campaignModel.currentMissionConfig.timeOut;
				} else {
					timeOut = _eventModel.currentMissionConfig.timeOut;
				}

				// A fresh timer is made only at wave index 0, so later waves keep the same total
				// time.
				_battleModel.timer = new Fentanor.AI.Core.Msa.Timer (timeOut, 1, false, Fentanor.AI.Core.Msa.EnvironmentManager.instance.GetEnvironment (0));
				_battleModel.timer.Start ();
			} else {
				_battleModel.timer.Resume ();

			}
			// Runs for every wave, before the waveScreenEnded signal.
			_gameLoggerModel.data.Stash (new int[] { LoggerClassifierMask.ABILITY, LoggerClassifierMask.ANY_BUFF });
			_battleModel.waveScreenEnded.Execute ();
		}
	}
}
