/*
 * Complete removes one status from a single agent or from every agent of a set. Parameter 0 holds
 * the status symbol and parameter 1 either an Agent or an AgentSet. StatusModules are cached by
 * agent id.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using System.Collections.Generic;

public class RemoveStatusTargetActionNode : ActionBehaviourNode
{
    Dictionary<uint, CyneTor.AiModule.StatusModule> _agentIdToStatusModule;
    /// <summary>
    /// Scratch list, cleared at the start of each Complete so that agents from an earlier run are
    /// not processed again.
    /// </summary>
    List<Agent> _targetAgents;

    public RemoveStatusTargetActionNode() : base() 
    {
        _agentIdToStatusModule = new Dictionary<uint, CyneTor.AiModule.StatusModule>();
        _targetAgents = new List<Agent>();
    }

    public override AbstractBehaviourNode Clone()
    {
        return new RemoveStatusTargetActionNode();
    }

    public override void Start()
    {
    }

    public override void Step()
    {
    }

    public override bool Complete()
    {
        _targetAgents.Clear();
        // HasData decides the form; anything that is not an Agent is read as an AgentSet and its
        // agents are copied in.
        if (HasData<Agent>(GetParametersSymbol(1)))
        {
            _targetAgents.Add(AccessData<Agent>(GetParametersSymbol(1)));
        }
        else
        {
            _targetAgents.AddRange(AccessData<AgentSet>(GetParametersSymbol(1)).agents);
        }
        // The as cast gives null for a symbol that is not a StatusSymbolEnum, and reading
        // CurrentEnum then throws a NullReferenceException.
        CyneTor.Enum.StatusEnum status = (AccessData<AbstractEnumSymbol>(GetParametersSymbol(0)) as CyneTor.SymbolEnum.StatusSymbolEnum).CurrentEnum;
        for (int i = 0; i < _targetAgents.Count; ++i)
        {
            GetModuleFromAgent(_targetAgents[i], _agentIdToStatusModule).RemoveStatus(status);
        }
        return true;
    }

    /// <summary>
    /// Stores the result of GetModule, null included, the first time an id is seen, and returns the
    /// cached entry after that.
    /// </summary>
    T GetModuleFromAgent<T>(Agent target, Dictionary<uint, T> dictionary) where T : AbstractModule
    {
        if (!dictionary.ContainsKey(target.id))
        {
            dictionary[target.id] = target.GetModule<T>();
        }
        return dictionary[target.id];
    }
}
