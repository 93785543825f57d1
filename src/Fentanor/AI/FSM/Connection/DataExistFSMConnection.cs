/*
 * Transition condition that scores 1.0 when the first parameter's symbol holds a non-null value of
 * type T, and 0.0 otherwise.
 */
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.Collection;

namespace Fentanor.AI.FSM.Connection
{
    public class DataExistFSMConnection<T> : AbstractFSMConnection
    {
        public override AbstractFSMConnection Clone()
        {
            return (new DataExistFSMConnection<T>());
        }
        public override float Evaluate()
        {
            Symbol data = GetParametersSymbol(0);
            // For value types such as int or Vector3 the null comparison never fails, so HasData
            // alone decides the score.
            if (HasData<T>(data) && AccessData<T>(data) != null)
                return 1.0f;
            else
                return 0.0f;
        }
    }
}
