/*
 * Sets the inherited health watcher's scope to every agent regardless of team. The IncludeSelf
 * data flag decides whether the watching agent counts itself.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Collection;
using CyneTor.Enum;

namespace CyneTor.AI.Watcher
{
	class AllHealthWatcher : AgentSetHealthWatcher
	{
		private Symbol _includeSelfSymbol = new Symbol()// true == include self
		{
			name = "IncludeSelf"
		};

		public AllHealthWatcher() { }

		public override AbstractArchetypePropertyWatcher Clone()
		{
			return new AllHealthWatcher();
		}

		protected override void SetParams()
		{
			base.SetParams();
			// These run after base.SetParams, so they replace any values it set.
			_includeSelf = this.AccessData<bool>(_includeSelfSymbol);

			_teamScopeEnum = TeamScopeEnum.ALL;
		}
	}
}
