/*
 * Applies a status to one agent or a set of agents, and takes it off again when the behaviour tree
 * interrupts or terminates this node. Parameter 0 holds the status symbol, parameter 1 the
 * duration, and parameter 2 either a single Agent or an AgentSet. Complete collects the targets
 * into a reused list. Each target that has a status module and does not resist through
 * TenacityCheck receives the status, with the running agent as its source. Start binds
 * interruption and termination, so Interrupt and Terminate both reach RemoveStatus, which collects
 * the targets the same way.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Collection;
using Valmetec;
using CyneTor.AI.BehaviourNode;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.SymbolEnum;
using CyneTor.Type;
using UnityEngine;


public class AddStatusTargetActionNode : AbstractGenericActionNode<StatusModule, StatModule> {
    /// <summary>
    /// Scratch list that is refilled by every Complete and RemoveStatus call. It is cleared first
    /// so targets from an earlier call never carry over.
    /// </summary>
    private List<Agent> _targetAgents = new List<Agent>();

    public AddStatusTargetActionNode() : base() {
    }

    public override AbstractBehaviourNode Clone() {
        return new AddStatusTargetActionNode();
    }

    public override void Start() {
        BindTreeInteruption(currentAgent);
        BindTreeTerminate(currentAgent);
    }

    public override void Step() {
    }

    public override bool Complete() {
        _targetAgents.Clear();
        // A single Agent in parameter 2 takes precedence. Otherwise the parameter is read as an
        // AgentSet and all of its agents become targets.
        if (HasData<Agent>(GetParametersSymbol(2))) {
            _targetAgents.Add(AccessData<Agent>(GetParametersSymbol(2)));
        }
        else {
            _targetAgents.AddRange(AccessData<AgentSet>(GetParametersSymbol(2)).agents);
        }

        Symbol symbolEnum = GetParametersSymbol(0);
        StatusEnum statusToAdd = (AccessData<AbstractEnumSymbol>(symbolEnum) as StatusSymbolEnum).CurrentEnum;
        float statusDuration = AccessData<float>(GetParametersSymbol(1));

        StatusModule statusModule = null;
        for (int i = 0; i < _targetAgents.Count; i++) {
            GetModuleFromAgent(_targetAgents[i], out statusModule);
            if (statusModule != null && !TenacityCheck(_targetAgents[i], statusToAdd)) {
                statusModule.AddStatus(statusToAdd, statusDuration, currentAgent);
            }
        }
        return true;
    }

    /// <summary>
    /// Returns true when the target resists, so a true result means the status is not applied;
    /// INVINCIBLE and STEALTH are never resisted. The roll is the log of the target's tenacity in
    /// base the running agent's potency, capped at 2 and scaled by the AVOID_EFFECTS_MOD constant.
    /// For example, tenacity 100 with potency 10 gives 2 before scaling, and tenacity 10 with
    /// potency 100 gives 0.5.
    /// </summary>
    public bool TenacityCheck(Agent target, StatusEnum status) {
        if(status == StatusEnum.INVINCIBLE || status == StatusEnum.STEALTH){
            return false;
        }
        StatModule iStat_TargetModule;
        GetModuleFromAgent(target, out iStat_TargetModule);

        StatModule iStat_AgentModule;
        GetModuleFromAgent(currentAgent, out iStat_AgentModule);

        ConstantModel iConstModel = EnvironmentManager.instance.GetEnvironment(0).GetModel<ConstantModel>();

        float valeurDeBase_AppliqueJetDe = Mathf.Log(iStat_TargetModule.stat.stats[(int)StatEnum.BS_TENACITY], iStat_AgentModule.stat.stats[(int)StatEnum.BS_POTENCY]);
        float valeurMax_AppliqueJetDe = Mathf.Min(valeurDeBase_AppliqueJetDe, 2f);
        float statusResistance = valeurMax_AppliqueJetDe * iConstModel.idToConstant[ConstantIdHelper.AVOID_EFFECTS_MOD];
        float randomValue = Random.Range(0f, 1f);
        
        // The draw lies in [0, 1], so a scaled value of 1 or more always resists.
        return statusResistance >= randomValue;
    }

    public override void Interrupt() {
        RemoveStatus();
    }

    public override void Terminate() {
        RemoveStatus();
    }

    /// <summary>
    /// Removes the status from every current target that has a status module, whether or not that
    /// target resisted when the status was applied.
    /// </summary>
    public void RemoveStatus() {
        _targetAgents.Clear();
        if (HasData<Agent>(GetParametersSymbol(2))) {
            _targetAgents.Add(AccessData<Agent>(GetParametersSymbol(2)));
        }
        else {
            _targetAgents.AddRange(AccessData<AgentSet>(GetParametersSymbol(2)).agents);
        }

        Symbol symbolEnum = GetParametersSymbol(0);
        StatusEnum statusToAdd = (AccessData<AbstractEnumSymbol>(symbolEnum) as StatusSymbolEnum).CurrentEnum;

        StatusModule statusModule = null;
        for (int i = 0; i < _targetAgents.Count; i++) {
            GetModuleFromAgent(_targetAgents[i], out statusModule);
            if (statusModule != null) {
                statusModule.RemoveStatus(statusToAdd);
            }
        }
    }
}
