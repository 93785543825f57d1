/*
 * Complete fetches the value of type T from parameter symbol 0 and logs its ToString result to the
 * Unity console through Debug.Log. Every other lifecycle method is empty, and Complete returns
 * true.
 */
using Fentanor.AI.Core.Msa.Module;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    public class PrintSymbolActionNode<T> : ActionBehaviourNode
    {
        public PrintSymbolActionNode() : base() 
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new PrintSymbolActionNode<T>();
        }

        public override void Start()
        {
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            Debug.Log(AccessData<T>(GetParametersSymbol(0)).ToString());
            return true;
        }

        public override void Interrupt()
        {
        }

        public override void Terminate()
        {
        }
    }
}
