/*
 * Shows status effect icons above a soldier. Initialize maps each of the ten listed StatusEnum
 * values to a sprite set in the inspector. SetAgent spawns the status prefab and binds the status
 * module's added and ended events. An added status starts the behaviour's AddStatus coroutine with
 * its mapped sprite, and an ended one calls RemoveStatus. Initialize must run before any status is
 * added, because the handler reads the map.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.UnityComponent.InGame;
using UnityEngine;

namespace CyneTor.View.InGame
{
	public class SoldierStatusView : AbstractSoldierView
	{
		[SerializeField]
		private Sprite _blindTexture;
		[SerializeField]
		private Sprite _burnTexture;
		[SerializeField]
		private Sprite _hackTexture;
		[SerializeField]
		private Sprite _hemorrhageTexture;
		[SerializeField]
		private Sprite _invincibleTexture;
		[SerializeField]
		private Sprite _rootTexture;
		[SerializeField]
		private Sprite _silenceTexture;
		[SerializeField]
		private Sprite _stealthTexture;
		[SerializeField]
		private Sprite _stunTexture;
		[SerializeField]
		private Sprite _tauntTexture;
		[Space]
		private Dictionary<StatusEnum, Sprite> _statusSprites;
		[SerializeField]
		private GameObject _statusPrefab;

		private StatusModule _statusModule;

		private SoldierStatusBehaviour _statusBehaviour;

		public override void Initialize()
		{
			// The lookup table is built at runtime from the serialized sprite fields, one entry
			// per status shown here.
			_statusSprites = new Dictionary<StatusEnum, Sprite>
			{
				{ StatusEnum.BLIND, _blindTexture },
				{ StatusEnum.BURN, _burnTexture },
				{ StatusEnum.HACK, _hackTexture },
				{ StatusEnum.HEMORRHAGE, _hemorrhageTexture },
				{ StatusEnum.INVINCIBLE, _invincibleTexture },
				{ StatusEnum.ROOT, _rootTexture },
				{ StatusEnum.SILENCE, _silenceTexture },
				{ StatusEnum.STEALTH, _stealthTexture },
				{ StatusEnum.STUN, _stunTexture },
				{ StatusEnum.TAUNT, _tauntTexture }
			};
		}

		public override void SetAgent(Environment environment, Agent agent)
		{
			// Only the first non-null agent is accepted, so the status events are bound once.
			if (agent != null && _agent == null)
			{
				_environment = environment;
				_agent = agent;

				GameObject status = Instantiate(_statusPrefab, transform);
				_statusBehaviour = status.GetComponent<SoldierStatusBehaviour>();

				_statusModule = _agent.GetModule<StatusModule>();
				_statusModule.statusAdded.Bind(OnStatusAdded);
				_statusModule.statusEnded.Bind(OnStatusEnded);
			}
		}

		private void OnDestroy()
		{
			if (_statusModule != null)
			{
				if (_statusModule.statusAdded.HasCallback(OnStatusAdded))
				{
					_statusModule.statusAdded.Unbind(OnStatusAdded);
				}

				if (_statusModule.statusEnded.HasCallback(OnStatusEnded))
				{
					_statusModule.statusEnded.Unbind(OnStatusEnded);
				}
			}
		}

		private void OnStatusAdded(StatusModule statusModule, StatusEnum statusType, float __)
		{
			if (_statusBehaviour != null)
			{
				// The dictionary indexer throws KeyNotFoundException for a status missing from the
				// table. The coroutine runs on this view, so Unity stops it if this object is
				// destroyed or deactivated.
				StartCoroutine(_statusBehaviour.AddStatus(statusType, _statusSprites[statusType]));
			}
		}

		private void OnStatusEnded(StatusModule statusModule, StatusEnum statusType)
		{
			if (_statusBehaviour != null)
			{
				_statusBehaviour.RemoveStatus(statusType);
			}
		}
	}
}
