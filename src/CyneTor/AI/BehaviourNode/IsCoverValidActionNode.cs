/*
 * Decides whether the cover in parameter 5 suits the running agent against the target in parameter
 * 0. Start reads two angle limits in degrees, a near-walk distance and a minimum cover-to-target
 * distance once per agent id. It caches them with the agent's weapon module, so later runs reuse
 * the first values. Step fails unless the cover is free or already held by this agent and faces
 * the target. The cover must also either be close to the agent or lie ahead toward the target
 * within the weapon's range band.
 */
using System.Collections.Generic;
using CyneTor.AiModule;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using UnityEngine;
using CyneTor.Helper;

namespace CyneTor.AI.BehaviourNode
{
	public class IsCoverValidActionNode : ActionBehaviourNode
	{
		private Dictionary<uint, WeaponModule> _agentIdToWeapon = new Dictionary<uint, WeaponModule>();


		private Dictionary<uint, float> _agentIdToCoverAngle = new Dictionary<uint, float>();
		private Dictionary<uint, float> _agentIdToMinWalkPriotity = new Dictionary<uint, float>();
		private Dictionary<uint, float> _agentIdToTargetAngle = new Dictionary<uint, float>();
		private Dictionary<uint, float> _agentIdToMinDistTargetCover = new Dictionary<uint, float>();

		public IsCoverValidActionNode()
		{
		}

		public override AbstractBehaviourNode Clone()
		{
			return new IsCoverValidActionNode();
		}

		public override void Start()
		{
			if (_agentIdToWeapon.ContainsKey(this.currentAgent.id) == false)
			{
				_agentIdToWeapon[this.currentAgent.id] = this.currentAgent.GetModule<WeaponModule>();
				// Stored as cosines so Step compares dot products of unit vectors directly: 60
				// degrees becomes 0.5, and a dot of 0.7 (about 45 degrees) passes.
				_agentIdToCoverAngle[this.currentAgent.id] = Mathf.Cos(this.AccessData<float>(this.GetParametersSymbol(1)) * 0.0174532924f);
				_agentIdToTargetAngle[this.currentAgent.id] = Mathf.Cos(this.AccessData<float>(this.GetParametersSymbol(2)) * 0.0174532924f);
				_agentIdToMinWalkPriotity[this.currentAgent.id] = this.AccessData<float>(this.GetParametersSymbol(3));

				_agentIdToMinDistTargetCover[this.currentAgent.id] = this.AccessData<float>(this.GetParametersSymbol(4));
			}
		}

		public override void Step()
		{
			Agent targetAgent = this.AccessData<Agent>(this.GetParametersSymbol(0));

			float maxWeaponValue = 0f;

			SmartObject cover = this.AccessData<SmartObject>(this.GetParametersSymbol(5));
			if (cover == null)
			{
				this.Fail();
				return;
			}

			Vector3 toAgentFromTarget = Vector3.Normalize(this.currentAgent.actor.position - targetAgent.actor.position);

			if (cover.data.Get<Agent>(CoverHelper.DATA_KEY_HIDDEN_AGENT, null) == null ||
				cover.data.Get<Agent>(CoverHelper.DATA_KEY_HIDDEN_AGENT, null) == this.currentAgent)
			{
				// Cosine between the cover's forward axis and the direction from cover to target;
				// 1 means the cover faces the target squarely.
				float covering = Vector3.Dot((cover.actor.gameObject.transform.rotation * Vector3.forward).normalized, Vector3.Normalize(targetAgent.actor.position - cover.position));
				// Both vectors point away from the target, so a value near 1 means the cover lies
				// in the agent's direction as seen from the target.
				float isForward = Vector3.Dot(toAgentFromTarget, Vector3.Normalize(cover.position - targetAgent.actor.position));
				// && binds tighter than ||, so being within the near-walk distance alone satisfies
				// the second part. Otherwise the angle, the minimum distance and the weapon's max
				// range must all hold.
				if (covering >= _agentIdToCoverAngle[this.currentAgent.id] &&
					(Vector3.Distance(cover.position, this.currentAgent.actor.position) < _agentIdToMinWalkPriotity[this.currentAgent.id] ||
						isForward >= _agentIdToTargetAngle[this.currentAgent.id] &&
						Vector3.Distance(cover.position, targetAgent.actor.position) >= _agentIdToMinDistTargetCover[this.currentAgent.id] &&
						Vector3.Distance(cover.position, targetAgent.actor.position) <= _agentIdToWeapon[this.currentAgent.id].weapon.maxRange
					)
				)
				{
					// check weapon
					float distance = Vector3.Distance(this.currentAgent.actor.position, cover.position);
					// Since maxWeaponValue stays 0, the cover passes only when the range curve is
					// positive at the agent-to-cover distance; returning without Fail lets
					// Complete report success.
					float weaponValue = _agentIdToWeapon[this.currentAgent.id].weapon.rangeCurve.Evaluate(distance);


					if (weaponValue > maxWeaponValue)
					{
						return;
					}



				}
			}
			// Reached for a cover held by another agent, a failed geometry test or a non-positive
			// weapon value.
			this.Fail();

		}

		public override bool Complete()
		{
			return true;
		}
	}
}
