/*
 * Constant condition whose Evaluate always returns 0.0, whatever the agent or parameters; Clone
 * returns a fresh instance.
 */
using Fentanor.AI.Core.Msa.Module.FSM;

namespace Fentanor.AI.FSM.Connection
{
    public class FalseFSMConnection : AbstractFSMConnection
    {
        public override AbstractFSMConnection Clone()
        {
            return (new FalseFSMConnection());
        }
        public override float Evaluate()
        {
            return (0.0f);
        }
    }
}
