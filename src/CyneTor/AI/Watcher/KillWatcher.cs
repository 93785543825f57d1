/*
 * Tags the agent credited with a kill of a watched agent. Each watched agent's HealthModule killed
 * signal runs OnAgentKilled, which looks up the killing agent's id in the watched agent's list of
 * watching agent ids. Kills by agents outside that list are ignored.
 */
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Collection;
using CyneTor.AiModule;

namespace CyneTor.AI.Watcher
{
    public class KillWatcher : AbstractAllSoldierWatcher<HealthModule>
    {
        public KillWatcher() : base() { }

        public override AbstractArchetypePropertyWatcher Clone()
        {
            return new KillWatcher();
        }

        protected override void BindSignals(HealthModule module)
        {
            // The HasCallback guard keeps a module from being bound twice.
            if (module != null && !module.killed.HasCallback(OnAgentKilled))
                module.killed.Bind(OnAgentKilled);
        }

        protected override void UnbindSignals(HealthModule module)
        {
            if (module != null && module.killed.HasCallback(OnAgentKilled))
                module.killed.Unbind(OnAgentKilled);
        }

        void OnAgentKilled(HealthModule module)
        {
            // Kills of agents with no entry in the watched-to-watching map are ignored.
            if (module == null ||
                _watchedAgentIdToWatchingAgentsId == null ||
                _watchedAgentIdToWatchingAgentsId.Count <= 0 ||
                !_watchedAgentIdToWatchingAgentsId.ContainsKey(module.owner.id))
                return;

            // The position of the killer's id within the killed agent's list of watching ids; -1
            // when the killer is not in that list.
            int index = _watchedAgentIdToWatchingAgentsId[module.owner.id].IndexOf(module.lastOriginAgentId);

            if (index < 0)
                return;

            // That position is used as the index into _watchingAgents to pick the agent to tag.
            AddTag(_watchingAgents[index], _tagName);
        }
    }
}
