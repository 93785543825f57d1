/*
 * Constant condition whose Evaluate always returns 1.0, whatever the agent or parameters; Clone
 * returns a fresh instance.
 */
using Fentanor.AI.Core.Msa.Module.FSM;

namespace Fentanor.AI.FSM.Connection
{
    public class TrueFSMConnection : AbstractFSMConnection
    {
        public override AbstractFSMConnection Clone()
        {
            return (new TrueFSMConnection());
        }
        public override float Evaluate()
        {
            return (1.0f);
        }
    }
}
