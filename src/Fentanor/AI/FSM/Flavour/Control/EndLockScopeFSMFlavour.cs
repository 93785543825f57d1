/*
 * Flavour that closes the current lock scope and terminates in the same evaluation. It pairs with
 * the start-lock-scope flavour that opens the scope, and it needs no per-agent setup.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;

namespace Fentanor.AI.FSM.Flavour.Control
{
    public class EndLockScopeFSMFlavour : AbstractFSMFlavour
    {
        public override void Initialize()
        {
        }
        public override void Evaluate()
        {
            CloseLockScope();
            Terminate();
        }
        public override AbstractFSMFlavour Clone()
        {
            return (new EndLockScopeFSMFlavour());
        }
    }
}
