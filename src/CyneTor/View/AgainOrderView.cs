/*
 * Shows a gauge and a channel UI above one soldier while that soldier's "again" order runs. On
 * battle ready the view subscribes to every soldier's OrderFxModule. An activation moves the two
 * UI objects, hidden, under that agent's soldier canvas, creating them if needed. It then waits
 * for the agent's ability channel to start, or starts at once if the agent has no AbilityModule.
 * Channel start runs a timer whose length comes from ConstantModel. Timer stop, the agent's death,
 * battle end and destroy all go through ClearOrderUI. Only one agent at a time is tracked, in
 * _mainAgent.
 */
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;
using UnityEngine;
using Timer = Fentanor.AI.Core.Msa.Timer;

namespace CyneTor.View
{
    public class AgainOrderView : SF_AbstractFxView
    {
        //----------------------------------------------------------------------
        // Fields
        //----------------------------------------------------------------------
        [SerializeField] [Space] 
        private GameObject _gaugePrefab;
        
        [SerializeField]
        private GameObject _channelPrefab;

        /// <summary>
        /// Both UI objects are made on the first activation and reused after that; ClearOrderUI
        /// detaches and hides them rather than destroying them.
        /// </summary>
        private GameObject _gaugeGO;
        private GameObject _channelGO;

        /// <summary>
        /// The agent whose UI is shown, or null when nothing is shown; ClearOrderUI reads it to
        /// unbind that agent's death and channel handlers.
        /// </summary>
        private Agent _mainAgent;

        ConstantModel _constantModel;

        /// <summary>
        /// Created on the first channel start and reused for later runs.
        /// </summary>
        private Timer _timer;

        //----------------------------------------------------------------------
        // Public methods
        //----------------------------------------------------------------------
        public override void Initialize()
        {
            base.Initialize();
            // Supplies the channel duration used when the timer is created.
            _constantModel = WaitModel<ConstantModel>();
        }

        //----------------------------------------------------------------------
        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // Soldiers are null-checked here, unlike in OnBattleReady, because destroy can come
            // before or without a battle.
            AgentSet soldiers = GetSoldiers();
            if (soldiers != null)
            {
                foreach (Agent soldier in soldiers)
                {
                    OrderFxModule module = soldier.GetModule<OrderFxModule>();
                    if (module != null)
                    {
                        if (module.againActivated.HasCallback(OnAgainActivated))
                        {
                            module.againActivated.Unbind(OnAgainActivated);
                        }
                    }
                }
            }
            
            // Releases the timer, the tracked agent's subscriptions and the UI, in case a display
            // was still running.
            ClearOrderUI();
        }

        //----------------------------------------------------------------------
        protected override void OnBattleReady()
        {
            AgentSet soldiers = GetSoldiers();
            // Expects every soldier to carry an OrderFxModule; the module is used without a null
            // check.
            foreach (Agent soldier in soldiers)
            {
                OrderFxModule module = soldier.GetModule<OrderFxModule>();
                module.againActivated.Bind(OnAgainActivated);
            }
        }

        //----------------------------------------------------------------------
        protected override void OnBattleEnded()
        {
            ClearOrderUI();
        }

        //----------------------------------------------------------------------
        private void OnAgainActivated(OrderFxModule orderFxModule, bool active)
        {
            // A deactivation (active false) is ignored; the UI stays until the timer ends, the
            // agent dies or the battle ends.
            if (active == true)
            {
                _mainAgent = orderFxModule.owner;
                // The soldier canvas is looked up by agent id, so this agent must have a canvas
                // registered in the battle model.
                GameObject _soldierCanvasGO = _battleModel.agentIdToSoldierCanvasGameObject[_mainAgent.id];
                
                if (_gaugeGO == null)
                {
                    _gaugeGO = Instantiate(_gaugePrefab);
                }
                if (_channelGO == null)
                {
                    _channelGO = Instantiate(_channelPrefab);
                }

                _gaugeGO.transform.SetParent(_soldierCanvasGO.transform);
                // The gauge sits at local y 17 and the channel at y 57, which puts the channel 40
                // units above the gauge on the soldier canvas.
                _gaugeGO.transform.localPosition = new Vector3(0,17,0);
                // As first sibling, each object is drawn before the canvas's other children, so it
                // appears behind them.
                _gaugeGO.transform.SetAsFirstSibling();
                // Both objects stay hidden until the ability channel starts.
                _gaugeGO.SetActive(false);

                _channelGO.transform.SetParent(_soldierCanvasGO.transform);
                _channelGO.transform.localPosition = new Vector3(0,57,0);
                _channelGO.transform.SetAsFirstSibling();
                _channelGO.SetActive(false);

                HealthModule healthModule = _mainAgent.GetModule<HealthModule>();
                if (healthModule != null)
                {
                    // Death ends the display early through OnKilled.
                    healthModule.killed.Bind(OnKilled);
                }
                
                AbilityModule abilityModule = _mainAgent.GetModule<AbilityModule>();
                if (abilityModule != null)
                {
                    abilityModule.abilityChannelStarted.Bind(OnAbilityChannelStarted);
                }
                else
                {
                    // With no AbilityModule there is no channel to wait for, so the UI and timer
                    // start right away; the null module skips the unbind.
                    OnAbilityChannelStarted(null, null);
                }
            }
        }

        //----------------------------------------------------------------------
        private void OnKilled(HealthModule healthModule)
        {
            healthModule.killed.Unbind(OnKilled);
            ClearOrderUI();
        }
        //----------------------------------------------------------------------
        private void OnAbilityChannelStarted(AbilityModule abilityModule, AbilityConfig minRangeRecord)
        {
            // Unbinding after the first channel start makes each activation react to one channel
            // only.
            if (abilityModule != null)
            {
                if (abilityModule.abilityChannelStarted.HasCallback(OnAbilityChannelStarted))
                {
                    abilityModule.abilityChannelStarted.Unbind(OnAbilityChannelStarted);
                }
            }
            if (_timer == null)
            {
                // The timer length is the ability channel value from the ability module constants,
                // and the timer runs on the fx environment.
                _timer = new Timer(_constantModel.idToAbilityModuleConstants[ConstantIdHelper.ABILITY_CHANNEL_VALUE],false,_environment);
            }
            
            _timer.stopped.Bind(OnTimerStopped);
            _timer.Start();

            // The UI becomes visible only once channelling has begun.
            _gaugeGO.SetActive(true);
            _channelGO.SetActive(true);
        }
        
        //----------------------------------------------------------------------
        private void OnTimerStopped(Timer timer)
        {
            // When the channel time runs out, the display is cleared.
            ClearOrderUI();
        }
        
        //----------------------------------------------------------------------
        private void ClearOrderUI()
        {
            // Every step is guarded, so this can run many times, or before any activation, as it
            // does from OnDestroy and OnBattleEnded.
            if (_timer != null)
            {
                if (_timer.stopped.HasCallback(OnTimerStopped))
                {
                    _timer.stopped.Unbind(OnTimerStopped);
                }

                _timer.Dispose();
                _timer.Stop();
            }

            if (_mainAgent != null)
            {
                HealthModule healthModule = _mainAgent.GetModule<HealthModule>();
                if (healthModule != null)
                {
                    if (healthModule.killed.HasCallback(OnKilled))
                    {
                        healthModule.killed.Unbind(OnKilled);
                    }
                }

                AbilityModule abilityModule = _mainAgent.GetModule<AbilityModule>();
                if (abilityModule != null)
                {
                    if (abilityModule.abilityChannelStarted.HasCallback(OnAbilityChannelStarted))
                    {
                        abilityModule.abilityChannelStarted.Unbind(OnAbilityChannelStarted);
                    }
                }

                // Clearing the agent lets the next activation bind to a new agent.
                _mainAgent = null;
            }

            if (_gaugeGO != null)
            {
                // Detaching from the soldier canvas lets the objects outlive that canvas and be
                // moved under another one next time.
                _gaugeGO.transform.SetParent(null);
                _gaugeGO.SetActive(false);
            }
            if (_channelGO != null)
            {
                _channelGO.transform.SetParent(null);
                _channelGO.SetActive(false);
            }
        }
    }
}
