/*
 * Flavour that opens a lock scope and terminates in the same evaluation. A later end-lock-scope
 * flavour closes that scope, and Initialize has no per-agent setup.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;

namespace Fentanor.AI.FSM.Flavour.Control
{
    public class StartLockScopeFSMFlavour : AbstractFSMFlavour
    {
        public override void Initialize()
        {
        }
        public override void Evaluate()
        {
            OpenLockScope();
            Terminate();
        }
        public override AbstractFSMFlavour Clone()
        {
            return (new StartLockScopeFSMFlavour());
        }
    }
}
