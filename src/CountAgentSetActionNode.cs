/*
 * Complete takes the AgentSet under parameter symbol 0 and passes its Count to UpdateData on
 * output symbol 0. Start and Step are empty, so all the work happens in Complete, which always
 * returns true.
 */
using Fentanor.AI.Core.Msa.Module;

public class CountAgentSetActionNode : ActionBehaviourNode
{
    public CountAgentSetActionNode() : base() 
    {
    }

    public override AbstractBehaviourNode Clone()
    {
        return new CountAgentSetActionNode();
    }

    public override void Start()
    {
    }

    public override void Step()
    {
    }

    public override bool Complete()
    {
        Fentanor.AI.Core.Msa.AgentSet list = AccessData<Fentanor.AI.Core.Msa.AgentSet>(GetParametersSymbol(0));
        UpdateData(GetOutputSymbol(0), list.Count);
        return true;
    }
}
