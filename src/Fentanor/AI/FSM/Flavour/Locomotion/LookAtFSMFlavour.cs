/*
 * Flavour that turns an agent toward a target and stays active until its locomotion module reports
 * that the look is done. Initialize caches each agent's locomotion module by id. Evaluate binds
 * CompleteLookAtHandler to lookedAt and starts the look without terminating. The handler then
 * unbinds itself and ends the flavour for the module's owner.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.Collection;
using System.Collections.Generic;
using UnityEngine;

namespace Fentanor.AI.FSM.Flavour.Locomotion
{
    public class LookAtFSMFlavour : AbstractFSMFlavour
    {
        public override void Initialize()
        {
            // Agent
            if (!_agentIdToLocomotion.ContainsKey(currentAgent.id))
            {
                _agentIdToLocomotion[currentAgent.id] = currentAgent.GetModule<LocomotionModule>();
            }
        }
        public override void Evaluate()
        {
            // The HasCallback check stops repeated evaluations from binding the handler a second
            // time.
            if(!_agentIdToLocomotion[currentAgent.id].lookedAt.HasCallback(CompleteLookAtHandler))
                _agentIdToLocomotion[currentAgent.id].lookedAt.Bind(CompleteLookAtHandler);

            // The parameter may hold an Agent, whose actor position becomes the target; otherwise
            // the parameter is read as a Vector3 point.
            if (HasData<Agent>(GetParametersSymbol(0)))
                _agentIdToLocomotion[currentAgent.id].LookAt((AccessData<Agent>(GetParametersSymbol(0))).actor.position);
            else
                _agentIdToLocomotion[currentAgent.id].LookAt(AccessData<Vector3>(GetParametersSymbol(0)));
        }
        public void CompleteLookAtHandler (LocomotionModule locomotion)
        {
            // Unbinding first means a later look for this agent starts with no leftover handler.
            locomotion.lookedAt.Unbind(CompleteLookAtHandler);

            TerminateFor(locomotion.owner);
        }
        public override AbstractFSMFlavour Clone()
        {
            return (new LookAtFSMFlavour());
        }
        protected Dictionary<uint, LocomotionModule> _agentIdToLocomotion = new Dictionary<uint, LocomotionModule>();
    }
}
