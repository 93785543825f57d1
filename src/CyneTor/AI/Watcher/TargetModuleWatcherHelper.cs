/*
 * Follows an agent's target and watches a module of type T on whichever agent is currently
 * targeted. The constructor attaches to the agent's TargetModule, waiting on moduleAdded if it is
 * not there yet. Each targetAgentChanged then unbinds the previous target and binds the new one,
 * again waiting for T to be added when the target lacks it. Dispose undoes these bindings.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;

namespace CyneTor.AI.Watcher
{
    public class TargetModuleWatcherHelper<T> : ModuleWatcherHelper<T> where T : AbstractModule
    {
        /// <summary>
        /// The agent currently followed; null when there is no target.
        /// </summary>
        private Agent _target;

        public TargetModuleWatcherHelper(Agent agent)
        {
            _agent = agent;

            TargetModule targetModule = agent.GetModule<TargetModule>();
            if (targetModule == null)
            {
                agent.moduleAdded.Bind(TargetModuleAddedHandler);
            }
            else
            {
                // Only targetAgentChanged is bound here, so a target that is already set is picked
                // up at the next change.
                TargetModuleAddedHandler(agent, targetModule);
            }
        }

        public Signal.Signal<AbstractModule, Agent> moduleDataChanged
        {
            get
            {
                return _moduleDataChanged;
            }
        }

        private void TargetModuleAddedHandler(Agent agent, AbstractModule module)
        {
            if (module is TargetModule)
            {
                if (agent.moduleAdded.HasCallback(TargetModuleAddedHandler))
                {
                    agent.moduleAdded.Unbind(TargetModuleAddedHandler);
                }

                ((TargetModule)module).targetAgentChanged.Bind(TargetAgentChangedHandler);
            }
        }

        private void TargetAgentChangedHandler(TargetModule targetModule)
        {
            // The old target is released before _target is overwritten, since afterwards no
            // reference is left to unbind it.
            UnbindSavedTarget(_target);
            _target = targetModule.targetAgent;
            if (_target == null)
            {
                return;
            }

            T module = _target.GetModule<T>();
            if (module == null)
            {
                _target.moduleAdded.Bind(ModuleAddedHandler);
            }
            else
            {
                ModuleAddedHandler(_target, module);
            }
        }

        /// <summary>
        /// A null agent means nothing was targeted, so there is nothing to release.
        /// </summary>
        private void UnbindSavedTarget(Agent agent)
        {
            if (agent == null)
            {
                return;
            }

            if (agent.moduleAdded.HasCallback(ModuleAddedHandler))
            {
                agent.moduleAdded.Unbind(ModuleAddedHandler);
            }

            T module = agent.GetModule<T>();
            if (module != null)
            {
                UnbindModule(module);
            }
        }

        public void Dispose()
        {
            TargetModule targetModule = _agent.GetModule<TargetModule>();
            if (targetModule != null)
            {
                // Releases the agent targeted right now, read from the module rather than from
                // _target.
                UnbindSavedTarget(targetModule.targetAgent);

                if (targetModule.targetAgentChanged.HasCallback(TargetAgentChangedHandler))
                {
                    targetModule.targetAgentChanged.Unbind(TargetAgentChangedHandler);
                }
            }

            if (_agent.moduleAdded.HasCallback(TargetModuleAddedHandler))
            {
                _agent.moduleAdded.Unbind(TargetModuleAddedHandler);
            }
        }
    }
}
