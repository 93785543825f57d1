/*
 * Tags the attacker when a watched agent takes critical damage. The inherited watcher binds each
 * HealthModule's healthChanged signal through BindSignals and UnbindSignals. OnHealthChanged
 * ignores any damage type other than NORMAL_CRITICAL. It then finds the damage origin among the
 * agents watching the damaged one.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AiModule;
using CyneTor.Enum;

namespace CyneTor.AI.Watcher
{
	public class CriticalDamageWatcher : AbstractAllSoldierWatcher<HealthModule>
	{
		public CriticalDamageWatcher() { }

		public override AbstractArchetypePropertyWatcher Clone()
		{
			return new CriticalDamageWatcher();
		}

		protected override void BindSignals(HealthModule module)
		{
			if (module != null && !module.healthChanged.HasCallback(OnHealthChanged))
			{
				module.healthChanged.Bind(OnHealthChanged);
			}
		}

		protected override void UnbindSignals(HealthModule module)
		{
			if (module != null && module.healthChanged.HasCallback(OnHealthChanged))
			{
				module.healthChanged.Unbind(OnHealthChanged);
			}
		}

		private void OnHealthChanged(HealthModule module)
		{
			if(module.lastDamageType != DamageTypeEnum.NORMAL_CRITICAL)
			{
				return;
			}

			// The origin id is looked up in the damaged agent's watcher list, and its position
			// picks the agent from _watchingAgents.
			int adversaryAgentIndex = _watchedAgentIdToWatchingAgentsId[module.owner.id].IndexOf(module.lastOriginAgentId);

			// -1 means the damage origin is not among this agent's watchers, so no tag is added.
			if (adversaryAgentIndex < 0)
			{
				return;
			}

			AddTag(_watchingAgents[adversaryAgentIndex], _tagName);
		}
	}
}
