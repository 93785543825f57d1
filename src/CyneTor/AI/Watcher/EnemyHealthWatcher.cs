/*
 * Sets the inherited health watcher's scope to enemies, agents on another team.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.Enum;

namespace CyneTor.AI.Watcher
{
	class EnemyHealthWatcher : AgentSetHealthWatcher
	{
		public EnemyHealthWatcher() { }

		public override AbstractArchetypePropertyWatcher Clone()
		{
			return new EnemyHealthWatcher();
		}

		protected override void SetParams()
		{
			base.SetParams();
			// Assigned after base.SetParams so it replaces any scope set there.
			_teamScopeEnum = TeamScopeEnum.ENEMY;
		}
	}
}
