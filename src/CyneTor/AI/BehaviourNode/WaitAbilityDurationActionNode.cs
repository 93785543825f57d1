/*
 * Waits for the duration of the ability named by parameter 0, using one Timer per agent that is
 * kept and reused across runs. Start sets the timer to the ability's duration and binds to its
 * stopped event. When the timer stops, the handler finds which agent owns that timer, marks that
 * agent complete and unbinds. Complete reads that flag.
 */
using System.Collections.Generic;

namespace CyneTor.AI.BehaviourNode
{
    public class WaitAbilityDurationActionNode : AbstractGenericActionNode<CyneTor.AiModule.AbilityModule>
    {
        private Dictionary<uint, bool> _agentIdToCompletion = new Dictionary<uint, bool>();
        private Dictionary<uint, Fentanor.AI.Core.Msa.Timer> _agentIdToTimer = new Dictionary<uint, Fentanor.AI.Core.Msa.Timer>();

        public override Fentanor.AI.Core.Msa.Module.AbstractBehaviourNode Clone()
        {
            return new WaitAbilityDurationActionNode();
        }

        public override void Start()
        {
            BindTreeInteruption();

            CyneTor.AiModule.AbilityModule abilityModule;
            GetModuleFromAgent(currentAgent, out abilityModule);
            float abilityDuration = abilityModule.GetAbilityDuration(AccessData<string>(GetParametersSymbol(0)));

            // The timer is built only on an agent's first run. Later runs restart the existing
            // timer, then set its time to the current duration.
            if (!_agentIdToTimer.ContainsKey(currentAgent.id))
            {
                _agentIdToTimer[currentAgent.id] = new Fentanor.AI.Core.Msa.Timer(abilityDuration, false, currentAgent.environment);
                _agentIdToTimer[currentAgent.id].Start();
            }
            else
            {
                _agentIdToTimer[currentAgent.id].Start();
                _agentIdToTimer[currentAgent.id].SetTime(abilityDuration);
            }

            // Rebinding on every Start does not stack, because the handler unbinds itself when the
            // timer stops and Interrupt unbinds it too.
            _agentIdToTimer[currentAgent.id].stopped.Bind(OnAbilityDurationEnded);
            // The flag is reset after binding. Complete returns false until the handler runs for
            // this agent.
            _agentIdToCompletion[currentAgent.id] = false;
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            return _agentIdToCompletion[currentAgent.id];
        }

        /// <summary>
        /// Unbinds the handler without stopping the timer, so a later stop marks nothing complete.
        /// </summary>
        public override void Interrupt()
        {
            if (_agentIdToTimer[currentAgent.id].stopped.HasCallback(OnAbilityDurationEnded))
            {
                _agentIdToTimer[currentAgent.id].stopped.Unbind(OnAbilityDurationEnded);
            }
        }

        /// <summary>
        /// The stopped event passes only the timer, so the owning agent is found by comparing timer
        /// references across all entries.
        /// </summary>
        private void OnAbilityDurationEnded(Fentanor.AI.Core.Msa.Timer timer)
        {
            foreach (KeyValuePair<uint, Fentanor.AI.Core.Msa.Timer> pair in _agentIdToTimer)
            {
                if (ReferenceEquals(pair.Value, timer))
                {
                    pair.Value.stopped.Unbind(OnAbilityDurationEnded);
                    _agentIdToCompletion[pair.Key] = true;
                    break;
                }
            }
        }
    }
}
