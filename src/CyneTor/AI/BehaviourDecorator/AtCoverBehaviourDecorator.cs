/*
 * Reports an interrupt while the current agent occupies a smart object under the "Cover" key, the
 * same string as CoverSmartObjectComponent.COVER. Initialize caches the agent's SmartObjectModule
 * by agent id, and IsInterrupt reads that cache. Initialize must therefore have run for the
 * current agent first, or the lookup throws.
 */
using System.Collections.Generic;
using UnityEngine;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using FentanorCore.AI.Core.Msa.Module.Behaviour.BehaviourDecorator;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AiModule;
using CyneTor.AiSmartObject;
using CyneTor.Enum;
using CyneTor.SymbolEnum;
using CyneTor.Type;

namespace CyneTor.AI.BehaviourDecorator
{
    public class AtCoverBehaviourDecorator : AbstractBehaviourNodeDecorator
    {
        private Dictionary<uint, SmartObjectModule> _agentIdToSmartObject = new Dictionary<uint, SmartObjectModule>();

        public AtCoverBehaviourDecorator()
            : base()
        {

        }

        /// <summary>
        /// Returns a fresh instance, so the clone starts with an empty module cache.
        /// </summary>
        public override AbstractBehaviourNodeDecorator Clone()
        {
            return new AtCoverBehaviourDecorator();
        }

        public override void Initialize()
        {
            if (_agentIdToSmartObject.ContainsKey(currentAgent.id) == false)
            {
                _agentIdToSmartObject[currentAgent.id] = currentAgent.GetModule<SmartObjectModule>();
            }     
        }

        public override bool IsInterrupt()
        {
            return _agentIdToSmartObject[currentAgent.id].GetCurrentSmartObject("Cover") != null;
        }
    }
}
