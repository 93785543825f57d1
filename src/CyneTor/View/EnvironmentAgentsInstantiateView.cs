/*
 * Spawns the configured supervisor agent prefabs when the battle enters ARENA_SETUP and removes
 * them at BATTLE_END. Each spawned prefab's AgentController reports its agent through
 * agentCreated. Once as many agents as prefabs have reported, the battle model's
 * supervisorsInstantiated signal fires. At battle end, a coroutine waits a frame, dispatches a
 * destroy event for each spawned agent and clears the list. It then waits another frame and
 * updates environment 0 with the current real time.
 */
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using RenleTia;
using Valmetec.Event;
using Valmetec.View;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Model;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.View
{
    public class EnvironmentAgentsInstantiateView : AbstractView
    {
        #region Editor Fields
        [SerializeField]
        private GameObject[] agents;
        #endregion

        #region Fields
        private BattleModel _battleModel;

        /// <summary>
        /// Filled by AgentCreatedHandler and emptied by CleanSupervisors.
        /// </summary>
        private List<Agent> _spawnedAgents = new List<Agent>();

        #endregion

        #region Public methods
        public override void Initialize()
        {
            _battleModel = WaitModel<BattleModel>();
        }


        public override void InitializationComplete()
        {
            _battleModel.battleStateChanged.Bind(OnBattleStateChange);
            // Applies the state that is already current, since the signal only reports later
            // changes.
            OnBattleStateChange(_battleModel.battleState);
        }
        #endregion

        #region Callback
        private void OnBattleStateChange(BattleStateEnum state)
        {
            if (state == BattleStateEnum.ARENA_SETUP)
            {
                InstanciateSurpevisors();
            } else if (state == BattleStateEnum.BATTLE_END)
            {
                StartCoroutine(CleanSupervisors());
            }
        }
        #endregion

        #region Private methods
        private void InstanciateSurpevisors()
        {
            for (int i = 0; i < agents.Length;i++)
            {
                GameObject agent = Instantiate(agents[i]);
                AgentController agentController = agent.GetComponent<AgentController>();
                // The agent is not available here; it arrives later through this signal.
                agentController.agentCreated.Bind(AgentCreatedHandler);
            }
        }

        private void AgentCreatedHandler(Agent agent)
        {
            _spawnedAgents.Add(agent);
            // Fires on the report that makes the counts equal; with 3 prefabs, that is the third
            // report. An empty prefab array produces no reports, so supervisorsInstantiated never
            // fires.
            if (this.agents.Length == _spawnedAgents.Count)
            { 
                _battleModel.supervisorsInstantiated.Execute();
            }
        }

        private IEnumerator CleanSupervisors()
        {
            // Waits one frame before sending destroy events.
            yield return null;
            for (int i = 0; i < _spawnedAgents.Count; i++)
            {
                Dispatcher.Dispatch(new AgentEvent(AgentEvent.DESTROY_AGENT) { targetAgent = _spawnedAgents[i] });
            }
            _spawnedAgents.Clear();

            yield return null;
            // After another frame, environment 0 is updated with the current real time.
            EnvironmentManager.instance.GetEnvironment(0).Update(Time.realtimeSinceStartup);
        }
        #endregion
    }
}
