/*
 * Counts pause requests so the battle environment and BattleModel are paused only by the first
 * request and resumed only when the count falls back to zero. An optional duration starts a
 * countdown, and Update runs it only while exactly one request is held. When the countdown
 * expires, Update calls ResumeBattle itself. For example, PauseBattle(3) then PauseBattle() gives
 * a count of 2 and freezes the timer. One ResumeBattle lowers the count to 1 and lets the
 * countdown continue, and three seconds later the automatic ResumeBattle reaches 0 and resumes the
 * environment.
 */
using Fentanor.AI.Core.Msa;

using Valmetec.Service;

using UnityEngine;

namespace CyneTor.Service
{
	public class BattlePauseService : AbstractService
	{
		private Environment _environment;
		private Model.BattleModel _battleModel;

		private float _timeLeft;
		public int _pauseSourceCount;

		public override void Start()
		{
			_battleModel = WaitModel<Model.BattleModel>();

			EnvironmentManager.instance.environmentAdded.Bind(OnEnvironmentAdded);
			EnvironmentManager.instance.environmentRemoved.Bind(OnEnvironmentRemoved);

			// in case service is restarted (eg: restart battle)
			if (EnvironmentManager.instance.GetEnvironment(0) != null)
			{
				OnEnvironmentAdded(0);
			}
		}

		private void OnEnvironmentAdded(int index)
		{
			_environment = EnvironmentManager.instance.GetEnvironment(index);
		}

		private void OnEnvironmentRemoved(int index)
		{
			_environment = null;
		}

		public void PauseBattle(float duration = 0)
		{
			// The count rises even when no environment or model is bound, so each call still needs
			// its own matching ResumeBattle.
			_pauseSourceCount++;

			if (duration > 0 && _timeLeft <= 0)
			{
				_timeLeft = duration;
			}

			if (_environment == null || _battleModel == null || _pauseSourceCount > 1)
			{
				return;
			}

			_environment.Pause(Time.realtimeSinceStartup);
			_battleModel.isPaused = true;
		}

		public override void Update()
		{
			if (_timeLeft <= 0 || _pauseSourceCount != 1)
			{
				return;
			}

			_timeLeft -= Time.deltaTime;

			if (_timeLeft <= 0)
			{
				ResumeBattle();
			}
		}

		public void ResumeBattle()
		{
			_pauseSourceCount--;

			if (_environment == null || _battleModel == null || _pauseSourceCount > 0 || !_battleModel.isPaused)
			{
				return;
			}

			_pauseSourceCount = 0; // if count was < 0, reset it
			// MinValue keeps the timer at or below zero, so a later PauseBattle with a duration
			// can start a fresh countdown.
			_timeLeft = float.MinValue; // reset timer
			_environment.Resume(Time.realtimeSinceStartup);
			_battleModel.isPaused = false;
		}

		public override void Destroy()
		{
		}
	}
}
