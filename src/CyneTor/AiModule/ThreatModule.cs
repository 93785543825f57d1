/*
 * Ranks opposing agents by how dangerous they are to the owning agent and announces whichever one
 * leads. Initialize subscribes to the modules of every soldier agent. From then on, health
 * changes, shield grants, enemy movement and stat modules feed per-agent Threat objects held in
 * one dictionary keyed by agent id. Two looping timers periodically ask every Threat to recompute
 * its rolling damage and heal share. Each Threat change reruns a selection that honours forced and
 * ignored threats and only switches target past a configured margin. The owner's death unbinds all
 * agents, its resurrection binds them again, and Reset tears the whole setup down.
 */
using UnityEngine;
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Signal;
using CyneTor.Type;

namespace CyneTor.AiModule
{
    public class ThreatModule : Fentanor.AI.Core.Msa.Module.AbstractModule
    {
        /// <summary>
        /// Loop period in seconds, shared by both rolling timers; each loop recomputes every
        /// threat, so a smaller value means more frequent recomputation.
        /// </summary>
        private readonly float ROLLING_TIMER_LOOP_DURATION = 0.5f;

        /// <summary>
        /// Holds one Threat per opposing agent id. Whichever handler first sees that agent creates
        /// the entry, and KilledHandler removes it on death.
        /// </summary>
        private Dictionary<uint, Threat> _threats = new Dictionary<uint, Threat>();
        /// <summary>
        /// Holds the stat module of every bound soldier, allies included, so that the hit target's
        /// threatAsTarget can scale the damage threat.
        /// </summary>
        private Dictionary<uint, StatModule> _agentIdToStatModule = new Dictionary<uint, StatModule>();
        private Signal<Agent> _highestThreatAgentChanged = new Signal<Agent>();
        private ThreatConfig _threatConfig;
        private Environment _env;
        private Agent _highestThreatAgent = null;
        private Timer _damageRollingTimer;
        private Timer _healRollingTimer;
        private Team _blueTeam;
        private Team _redTeam;
        /// <summary>
        /// Ids of agents whose threat was removed on death. Health events credited to them are
        /// ignored until they resurrect, so they cannot recreate their own entry meanwhile.
        /// </summary>
        private List<uint> _killedAgentIdRemoved = new List<uint>();
        /// <summary>
        /// Running mean of max health per team, fed one agent at a time by RegisterMaxHealth. It
        /// turns a raw health delta into a percentage.
        /// </summary>
        private float _averageBlueHealth;
        private float _averageRedHealth;
        private float _blueAgentCount;
        private float _redAgentCount;

        /// <summary>
        /// Only stores the config. Timers, teams and bindings are set up later in Initialize, which
        /// must run before any handler can fire.
        /// </summary>
        public ThreatModule(ThreatConfig threatConfig)
        {
            _threatConfig = threatConfig;
        }

        /// <summary>
        /// Fires with the newly chosen agent, which can be null when no eligible threat remains.
        /// </summary>
        public Signal<Agent> highestThreatAgentChanged
        {
            get { return _highestThreatAgentChanged; }
        }

        /// <summary>
        /// Returns the module's own dictionary object, so callers see live entries and any change
        /// they make alters this module's state.
        /// </summary>
        public Dictionary<uint, Threat> threats
        {
            get { return _threats; }
        }

        public Agent highestThreatAgent
        {
            get { return _highestThreatAgent; }
        }

        public override void Initialize(Environment environment)
        {
            _env = environment;
            // Both timers are created and started before any agent is bound, because
            // HealthChangedHandler and ShieldAddedHandler read them as soon as an event arrives.
            _damageRollingTimer = new Timer(ROLLING_TIMER_LOOP_DURATION, true, _env);
            _damageRollingTimer.Start();
            _damageRollingTimer.looped.Bind(DamageRollingTimerLoopedHandler);
            _healRollingTimer = new Timer(ROLLING_TIMER_LOOP_DURATION, true, _env);
            _healRollingTimer.Start();
            _healRollingTimer.looped.Bind(HealRollingTimerLoopedHandler);

            // Binds the agents present now; the team agentAdded signals bound below catch agents
            // that join afterwards.
            BindAgents();

            _blueTeam = _env.GetTeamByName(CyneTor.Helper.TeamHelper.BLUE);
            _redTeam = _env.GetTeamByName(CyneTor.Helper.TeamHelper.RED);

            _blueTeam.agentAdded.Bind(AgentAddedHandler);
            _redTeam.agentAdded.Bind(AgentAddedHandler);

            // Tying unbinding to the owner's death and rebinding to its resurrection keeps new
            // health, movement and shield input out while the owner is dead. Existing threats are
            // not cleared.
            HealthModule ownerHealthModule = _owner.GetModule<HealthModule>();
            ownerHealthModule.killed.Bind(OwnerKilledHandler);
            ownerHealthModule.resurrected.Bind(OwnerResurectedHandler);
        }

        /// <summary>
        /// Forces the given agent's threat and clears the forced flag on every other one. If the
        /// agent has no entry, every force is cleared. The selection itself is not rerun here.
        /// </summary>
        public void SetAgentAsHighestThreat(Agent agent)
        {
            foreach (Threat t in threats.Values)
            {
                if (t.agent == agent)
                {
                    t.Force(true);
                    continue;
                }

                if(t.forced) t.Force(false);
            }
        }


        // --> PRIVATE METHOD.

        private void DamageRollingTimerLoopedHandler(Timer timer)
        {
            // Each loop passes the shared elapsed time and the configured damage window so every
            // Threat can recompute its rolling damage share.
            foreach (Threat threat in _threats.Values)
            {
                threat.ComputeDamageThreat(
                    GetTimerTotalDuration(timer),
                    _threatConfig.damageRollingDuration
                );
            }
        }

        private void HealRollingTimerLoopedHandler(Timer timer)
        {
            foreach (Threat threat in _threats.Values)
            {
                threat.ComputeHealThreat(
                    GetTimerTotalDuration(timer),
                    _threatConfig.healRollingDuration
                );
            }
        }

        /// <summary>
        /// Adds numLoop times time to totalTime: numLoop 3, time 0.5 and totalTime 0.2 give 1.7.
        /// Added values and recomputations both use this formula, so they share one clock.
        /// </summary>
        private float GetTimerTotalDuration(Timer timer)
        {
            return timer.numLoop * timer.time + timer.totalTime;
        }

        private void OwnerKilledHandler(HealthModule healthModule)
        {
            UnbindAgents();
        }

        private void OwnerResurectedHandler(HealthModule healthModule)
        {
            BindAgents();
        }

        private void BindAgents()
        {
            List<Agent> agents = _env.agents;
            for (int i = 0; i < agents.Count; i++)
            {
                Agent agent = agents[i];

                BindAgent(agent);
            }
        }

        private void AgentAddedHandler(Agent agent)
        {
            BindAgent(agent);
        }

        /// <summary>
        /// Only soldier jobs are tracked. The health, locomotion and stat modules are each handled
        /// at once if present. Otherwise moduleAdded is bound so ModuleAddedHandler catches the
        /// module when it arrives, and the HasCallback checks keep that binding single.
        /// </summary>
        private void BindAgent(Agent agent)
        {
            if (agent.job == null || agent.job.name != CyneTor.Helper.JobHelper.SOLDIER)
            {
                return;
            }


            HealthModule healthModule = agent.GetModule<HealthModule>();
            if (healthModule == null)
            {
                agent.moduleAdded.Bind(ModuleAddedHandler);
            }
            else
            {
                ModuleAddedHandler(agent, healthModule);
            }

            LocomotionModule locomotionModule = agent.GetModule<LocomotionModule>();
            if (locomotionModule == null)
            {
                if (!agent.moduleAdded.HasCallback(ModuleAddedHandler))
                {
                    agent.moduleAdded.Bind(ModuleAddedHandler);
                }
            }
            else
            {
                ModuleAddedHandler(agent, locomotionModule);
            }

            StatModule statModule = agent.GetModule<StatModule>();
            if (statModule == null)
            {
                if (!agent.moduleAdded.HasCallback(ModuleAddedHandler))
                {
                    agent.moduleAdded.Bind(ModuleAddedHandler);
                }
            }
            else
            {
                ModuleAddedHandler(agent, statModule);
            }
        }

        private void ModuleAddedHandler(Agent agent, AbstractModule module)
        {
            // Health modules of every soldier, allies included, are watched, because damage an
            // enemy deals to an ally also counts as threat from that enemy.
            if (module is HealthModule)
            {
                ((HealthModule)module).healthChanged.Bind(HealthChangedHandler);
                ((HealthModule)module).killed.Bind(KilledHandler);
                RegisterMaxHealth(agent, module);
            }

            // Only enemy movement is watched, since the enemy's distance to the owner feeds the
            // distance threat.
            if (module is LocomotionModule && module.owner.team != this.owner.team)
            {
                ((LocomotionModule)module).moved.Bind(LocomotionModuleMovedHandler);
            }

            if (module is StatModule)
            {
                if (module.owner.team != this.owner.team)
                {
                    // An enemy stat module creates the entry if needed, then sets its base threat
                    // from the stat.
                    if (!_threats.ContainsKey(agent.id))
                    {
                        CreateThreat(agent);
                    }

                    _threats[agent.id].SetBaseThreat(((StatModule)module).stat.threat);
                }

                // Stored for both teams, because HealthChangedHandler reads threatAsTarget from
                // whichever agent was hit.
                _agentIdToStatModule[agent.id] = ((StatModule)module);
            }

            if (module is ShieldModule && module.owner.team != this.owner.team)
            {
                ((ShieldModule)module).shieldAdded.Bind(ShieldAddedHandler);
            }
        }

        /// <summary>
        /// Incremental mean: one blue agent with 100 gives 100, and a second with 200 gives (100 ×
        /// 1 + 200) / 2 = 150. Any team name other than blue counts as red.
        /// </summary>
        private void RegisterMaxHealth(Agent agent, AbstractModule module)
        {
            if (agent.team.name == CyneTor.Helper.TeamHelper.BLUE)
            {
                _blueAgentCount++;
                _averageBlueHealth = ((_averageBlueHealth * (_blueAgentCount - 1f)) + ((HealthModule)module).maxHealth) / _blueAgentCount;
            }
            else
            {
                _redAgentCount++;
                _averageRedHealth = ((_averageRedHealth * (_redAgentCount - 1f)) + ((HealthModule)module).maxHealth) / _redAgentCount;
            }
        }

        private void HealthChangedHandler(HealthModule healthModule)
        {
            // Events whose origin id is uint.MaxValue, or whose origin was removed on death, add
            // no threat.
            if (healthModule.lastOriginAgentId == uint.MaxValue || _killedAgentIdRemoved.Contains(healthModule.lastOriginAgentId))
            {
                return;
            }

            Agent originAgent = _owner.environment.GetAgentById(healthModule.lastOriginAgentId);
            if (originAgent == null || originAgent.team.name == _owner.team.name || originAgent.job == null || originAgent.job.name != CyneTor.Helper.JobHelper.SOLDIER)
            {
                // No threat if the origin agent is from the same team as us or is not a soldier!
                return;
            }

            if (!_threats.ContainsKey(healthModule.lastOriginAgentId))
            {
                CreateThreat(originAgent);
            }

            // The average comes from the team of the agent whose health changed, not from the
            // origin's team.
            float averageHealth = healthModule.owner.team.name == CyneTor.Helper.TeamHelper.BLUE ? _averageBlueHealth : _averageRedHealth;

            // A negative delta is damage; a zero or positive delta takes the heal branch.
            if (healthModule.lastDamageDelta < 0f)
            {
                // A delta of −25 against an average of 100 gives 25 percent; a delta of −300 is
                // clamped to 100 before the curve.
                float damagePercent = Mathf.Clamp(Mathf.Abs((healthModule.lastDamageDelta / averageHealth) * 100f), 0f, 100f);
                float damageThreat = _threatConfig.threatPerDamagePercent.Evaluate(damagePercent);

                // If the curve gives 10 and the target's threatAsTarget is 0.5, this adds 5, for a
                // total of 15. A target without a stat module adds nothing.
                float damageThreatFromStat = _agentIdToStatModule.ContainsKey(healthModule.owner.id) ? (damageThreat * _agentIdToStatModule[healthModule.owner.id].stat.threatAsTarget) : 0;
                damageThreat += damageThreatFromStat;

                _threats[healthModule.lastOriginAgentId].AddDamageValue(GetTimerTotalDuration(_damageRollingTimer), damageThreat);
            }
            else
            {
                float healPercent = Mathf.Clamp(Mathf.Abs((healthModule.lastDamageDelta / averageHealth) * 100f), 0f, 100f);
                float healThreat = _threatConfig.threatPerHealPercent.Evaluate(healPercent);

                _threats[healthModule.lastOriginAgentId].AddHealValue(GetTimerTotalDuration(_healRollingTimer), healThreat);
            }
        }

        private void KilledHandler(HealthModule healthModule)
        {
            // Only agents with an entry are affected, that is agents met as enemies. Passing null
            // to ThreatUpdatedHandler is harmless because that handler ignores its argument.
            if (_threats.ContainsKey(healthModule.owner.id))
            {
                _threats.Remove(healthModule.owner.id);
                _killedAgentIdRemoved.Add(healthModule.owner.id);
                UnbindAgent(healthModule.owner);
                // This must follow UnbindAgent, which removes ResurectedHandler. On resurrection
                // the agent is then rebound through BindAgent.
                if (!healthModule.resurrected.HasCallback(ResurectedHandler)) healthModule.resurrected.Bind(ResurectedHandler);
                ThreatUpdatedHandler(null);
            }
        }

        private void ResurectedHandler(HealthModule healthModule)
        {
            // The ignore entry is cleared before rebinding, so the agent's health events count
            // again.
            _killedAgentIdRemoved.Remove(healthModule.owner.id);
            BindAgent(healthModule.owner);
        }

        private void UnbindAgents()
        {
            List<Agent> agents = _env.agents;
            for (int i = 0; i < agents.Count; i++)
            {
                Agent agent = agents[i];
                if (agent.job != null && agent.job.name == CyneTor.Helper.JobHelper.SOLDIER)
                {
                    UnbindAgent(agent);
                }
            }
        }

        /// <summary>
        /// Removes every handler this module may have placed on the agent. Each removal is guarded
        /// by HasCallback, so the method can be called on an agent that was never bound.
        /// </summary>
        private void UnbindAgent(Agent agent)
        {
            HealthModule healthModule = agent.GetModule<HealthModule>();
            if (healthModule != null)
            {
                if (healthModule.healthChanged.HasCallback(HealthChangedHandler))
                {
                    healthModule.healthChanged.Unbind(HealthChangedHandler);
                }
                if (healthModule.resurrected.HasCallback(ResurectedHandler))
                {
                    healthModule.resurrected.Unbind(ResurectedHandler);
                }
                if (healthModule.killed.HasCallback(KilledHandler))
                {
                    healthModule.killed.Unbind(KilledHandler);
                }
            }

            LocomotionModule locomotionModule = agent.GetModule<LocomotionModule>();
            if (locomotionModule != null && locomotionModule.moved.HasCallback(LocomotionModuleMovedHandler))
            {
                locomotionModule.moved.Unbind(LocomotionModuleMovedHandler);
            }

            ShieldModule shieldModule = agent.GetModule<ShieldModule>();
            if (shieldModule != null && shieldModule.shieldAdded.HasCallback(ShieldAddedHandler))
            {
                shieldModule.shieldAdded.Unbind(ShieldAddedHandler);
            }

            if (agent.moduleAdded.HasCallback(ModuleAddedHandler))
            {
                agent.moduleAdded.Unbind(ModuleAddedHandler);
            }
        }

        private void LocomotionModuleMovedHandler(LocomotionModule locomotionModule)
        {
            // The distance is clamped to 0..100 before the curve, so an enemy 150 units away
            // scores as 100.
            float distance = Mathf.Clamp((locomotionModule.owner.actor.transform.position - this.owner.actor.transform.position).magnitude, 0f, 100f);
            float distanceThreat = _threatConfig.threatPerDistance.Evaluate(distance);

            if (!_threats.ContainsKey(locomotionModule.owner.id))
            {
                CreateThreat(locomotionModule.owner);
            }

            _threats[locomotionModule.owner.id].SetDistanceThreat(distanceThreat);
        }

        private void ShieldAddedHandler(ShieldModule shieldModule, Shield shield)
        {
            // A shield grant counts as heal threat for whoever granted it, sized against the
            // shielded agent's team average. Unlike health changes, the origin's team and job are
            // not checked here.
            Agent originAgent = _owner.environment.GetAgentById(shieldModule.lastOriginAgentId);
            if (originAgent == null)
            {
                return;
            }

            if (!_threats.ContainsKey(shieldModule.lastOriginAgentId))
            {
                CreateThreat(originAgent);
            }

            float averageHealth = shieldModule.owner.team.name == CyneTor.Helper.TeamHelper.BLUE ? _averageBlueHealth : _averageRedHealth;

            float healPercent = Mathf.Clamp(Mathf.Abs((shield.baseValue / averageHealth) * 100f), 0f, 100f);
            float healThreat = _threatConfig.threatPerHealPercent.Evaluate(healPercent);

            _threats[originAgent.id].AddHealValue(GetTimerTotalDuration(_healRollingTimer), healThreat);
        }

        private void CreateThreat(Agent agent)
        {
            _threats[agent.id] = new Threat(agent);
            // Any change to any threat reruns the selection through ThreatUpdatedHandler.
            _threats[agent.id].threatChanged.Bind(ThreatUpdatedHandler);
        }

        private void ThreatUpdatedHandler(Threat threat)
        {
            Agent agentWithMostThreat = ComputeAgentWithMostThreat();

            // The signal fires when the chosen agent changes. It also fires whenever the current
            // agent is null, so a null result can be announced repeatedly.
            if (_highestThreatAgent == null || _highestThreatAgent != agentWithMostThreat)
            {
                _highestThreatAgent = agentWithMostThreat;
                _highestThreatAgentChanged.Execute(agentWithMostThreat);
            }
        }

        /// <summary>
        /// Ignored threats are skipped, and the current pick is cleared if it is one of them. The
        /// first forced threat found is returned at once, bypassing the margin check. Otherwise the
        /// highest threat value wins.
        /// </summary>
        private Agent ComputeAgentWithMostThreat()
        {
            Agent agent = null;
            float mostThreat = float.NegativeInfinity;

            foreach (Threat threat in _threats.Values)
            {
                if (threat.ignored)
                {
                    if (_highestThreatAgent == threat.agent)
                    {
                        _highestThreatAgent = null;
                    }
                    continue;
                }

                if (threat.forced)
                {
                    return threat.agent;
                }

                if (threat.threat > mostThreat)
                {
                    mostThreat = threat.threat;
                    agent = threat.agent;
                }
            }

            // The current pick is kept unless beaten by the margin. With the current at 10 and
            // percentRequiredToSwitchTarget at 0.2, a challenger at 11 stays under 12 and is
            // refused, while 13 switches. This applies only while the current agent still has an
            // entry.
            if (_highestThreatAgent != null && _threats.ContainsKey(_highestThreatAgent.id) && mostThreat <= _threats[_highestThreatAgent.id].threat * (1f + _threatConfig.percentRequiredToSwitchTarget))
            {
                agent = _highestThreatAgent;
            }

            return agent;
        }

        // Module overrides
        public override void Update(Environment environment) { }

        public override void Pause() { }

        public override void Resume() { }

        public override void Reset()
        {
            if (_blueTeam.agentAdded.HasCallback(AgentAddedHandler)) _blueTeam.agentAdded.Unbind(AgentAddedHandler);
            if (_redTeam.agentAdded.HasCallback(AgentAddedHandler)) _redTeam.agentAdded.Unbind(AgentAddedHandler);

            if (!this.owner.moduleAdded.HasCallback(ModuleAddedHandler)) this.owner.moduleAdded.Bind(ModuleAddedHandler);

            HealthModule healthModule = this.owner.GetModule<HealthModule>();

            if (healthModule != null) if (healthModule.killed.HasCallback(OwnerKilledHandler)) healthModule.killed.Unbind(OwnerKilledHandler);

            if(_damageRollingTimer != null) _damageRollingTimer.Dispose();
            if(_healRollingTimer != null) _healRollingTimer.Dispose();

            // Unbinds every soldier still in the environment's agent list.
            UnbindAgents();

            // Also unbinds threat agents that UnbindAgents skips, such as non-soldier shield
            // origins, before the entries are dropped.
            foreach(Threat t in _threats.Values)
            {
              UnbindAgent(t.agent);
            }
            
            _threats.Clear();
        }

        public override System.Type Type()
        {
            return typeof(ThreatModule);
        }
    }
}
