/*
 * Flavour that plays a named sound effect and finishes in the same evaluation. Initialize caches
 * the agent's audition module by agent id, so one instance serves many agents. Evaluate resolves
 * the first parameter's string to an effect and plays it.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using System.Collections.Generic;

namespace Fentanor.AI.FSM.Flavour.Audition
{
    public class PlaySoundFSMFlavour : AbstractFSMFlavour
    {
        public override void Initialize()
        {
            if (!_agentIdToAudition.ContainsKey(currentAgent.id))
                _agentIdToAudition[currentAgent.id] = currentAgent.GetModule<AuditionModule>();
        }
        public override void Evaluate()
        {
            // If the cached module is null, playback is skipped but Terminate still runs. An agent
            // that was never initialized would fail this dictionary lookup.
            if (_agentIdToAudition[currentAgent.id] != null)
                _agentIdToAudition[currentAgent.id].Play(_agentIdToAudition[currentAgent.id].GetSFXFromName(AccessData<string>(GetParametersSymbol(0))));

            Terminate();
        }
        public override AbstractFSMFlavour Clone()
        {
            return (new PlaySoundFSMFlavour());
        }
        private Dictionary<uint, AuditionModule> _agentIdToAudition = new Dictionary<uint, AuditionModule>();
    }
}
