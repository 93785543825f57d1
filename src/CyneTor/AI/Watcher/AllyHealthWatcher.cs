/*
 * Narrows AllHealthWatcher to same-team agents, keeping its IncludeSelf handling.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.Enum;

namespace CyneTor.AI.Watcher
{
	class AllyHealthWatcher : AllHealthWatcher
	{
		public AllyHealthWatcher()	{ }

		public override AbstractArchetypePropertyWatcher Clone()
		{
			return new AllyHealthWatcher();
		}

		protected override void SetParams()
		{
			base.SetParams();
			// Assigned after the base call, so ALLY replaces the ALL scope set there.
			_teamScopeEnum = TeamScopeEnum.ALLY;
		}
	}
}
