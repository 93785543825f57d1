/*
 * Waits for a duration given by float parameter 0, using a Timer created in the agent's
 * environment. Start binds the interrupt and terminate hooks, then creates and starts a fresh
 * timer for the running agent, replacing any earlier one. Complete reports done once that timer
 * stops running, and Interrupt stops it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fentanor.AI.Core.Msa.Module
{
    public class WaitActionNode : ActionBehaviourNode
    {
        /// <summary>
        /// Lists of timer per agent running in the environment 
        /// </summary>
        private Dictionary<uint, Timer> _agentToTimer = new Dictionary<uint, Timer>();

        public override void Start()
        {
            // If the tree is interrupted
            base.BindTreeInteruption(_currentAgent);

            // If the agent is supposed to die
            base.BindTreeTerminate(_currentAgent);

            _agentToTimer[_currentAgent.id] = new Timer(base.AccessData<float>(GetParametersSymbol(0)), false, base.currentAgent.environment);
            _agentToTimer[_currentAgent.id].Start();
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            return _agentToTimer[base.currentAgent.id].isRunning == false;
        }

        public override AbstractBehaviourNode Clone()
        {
            return new WaitActionNode();
        }

        public override void Interrupt()
        {
            // These checks cover an interrupt for an agent whose timer was never created.
            if(_agentToTimer.ContainsKey(currentAgent.id) && _agentToTimer[currentAgent.id] != null)
            {
                _agentToTimer[currentAgent.id].Stop();
            }
        }
    }
}
