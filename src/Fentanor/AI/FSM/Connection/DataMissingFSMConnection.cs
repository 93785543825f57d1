/*
 * Opposite of the data-exists condition. It scores 0.0 when the first parameter's symbol holds a
 * non-null T, and 1.0 otherwise.
 */
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.Collection;

namespace Fentanor.AI.FSM.Connection
{
    public class DataMissingFSMConnection<T> : AbstractFSMConnection
    {
        public override AbstractFSMConnection Clone()
        {
            return (new DataMissingFSMConnection<T>());
        }
        public override float Evaluate()
        {
            Symbol data = GetParametersSymbol(0);
            // A symbol with no T stored and a symbol holding a null reference both count as
            // missing.
            if (HasData<T>(data) && AccessData<T>(data) != null)
                return 0.0f;
            else
                return 1.0f;
        }
    }
}
