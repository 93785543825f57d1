/*
 * Shows a reload gauge above a soldier. SetAgent spawns the gauge prefab inactive and binds the
 * weapon module's reload start and reload end events. Those events start the gauge with the
 * module's reload timer and stop it, and OnDestroy unbinds both.
 */
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;
using CyneTor.UnityComponent.InGame;
using UnityEngine;

namespace CyneTor.View.InGame
{
	public class SoldierReloadView : AbstractSoldierView
	{
		[SerializeField]
		private GameObject _reloadPrefab;

		private WeaponModule _weaponModule;
		private SoldierReloadBehaviour _reloadBehaviour;

		public override void SetAgent(Environment environment, Agent agent)
		{
			// Only the first non-null agent is accepted, so both weapon events are bound once.
			if (agent != null && _agent == null)
			{
				_environment = environment;
				_agent = agent;

				GameObject reload = Instantiate(_reloadPrefab, transform);
				_reloadBehaviour = reload.GetComponent<SoldierReloadBehaviour>();
				_reloadBehaviour.SetActive(false);

				_weaponModule = _agent.GetModule<WeaponModule>();
				_weaponModule.startReload.Bind(OnReloadStarted);
				_weaponModule.reloaded.Bind(OnReloadEnded);
			}
		}

		private void OnDestroy()
		{
			if (_weaponModule != null)
			{
				if (_weaponModule.startReload.HasCallback(OnReloadStarted))
				{
					_weaponModule.startReload.Unbind(OnReloadStarted);
				}

				if (_weaponModule.reloaded.HasCallback(OnReloadEnded))
				{
					_weaponModule.reloaded.Unbind(OnReloadEnded);
				}
			}
		}

		private void OnReloadStarted(WeaponModule weaponModule)
		{
			if (_reloadBehaviour != null)
			{
				// The gauge reads reloadTimer from the module that raised the event at the moment
				// the reload starts.
				_reloadBehaviour.StartGauge(weaponModule.reloadTimer);
			}
		}

		private void OnReloadEnded(WeaponModule weaponModule)
		{
			if (_reloadBehaviour != null)
			{
				_reloadBehaviour.StopGauge();
			}
		}
	}
}
