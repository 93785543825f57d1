/*
 * Turns ability module signals into AbilityLog entries and keeps a queue per team so that only one
 * active ability at a time begins channeling. A cooldown end logs an active ability and enqueues
 * it. A wait-for-queue signal tries to start the next queued ability. A channel that starts holds
 * the team's cast-delay timer, and when that timer stops the current entry is dropped and the next
 * one is tried. The three dictionaries, keyed by team name, share this state. Interruptions and
 * agent unbinding clear the current entry and prune the queue.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using AiModuleAbilityModule = CyneTor.AiModule.AbilityModule;
using AiModuleTimer = Fentanor.AI.Core.Msa.Timer;

namespace CyneTor.Type
{
    public class AbilityLogger : AbstractLogger<AiModuleAbilityModule>
    {
        private ConstantModel _constantModel;
        /// <summary>
        /// Pending abilities per team in arrival order; PlayNextAbility scans this list front to
        /// back, so earlier entries get the first chance to channel.
        /// </summary>
        private Dictionary<string, List<AbilityLog>> _teamQueues = new Dictionary<string, List<AbilityLog>>();
        /// <summary>
        /// One cast-delay timer per team, created together with that team's queue; while it runs,
        /// PlayNextAbility starts nothing for the team.
        /// </summary>
        private Dictionary<string, AiModuleTimer> _teamTimer = new Dictionary<string, AiModuleTimer>();
        /// <summary>
        /// Entry of the ability currently channeling for each team, or null once it has been
        /// consumed or invalidated.
        /// </summary>
        private Dictionary<string, AbilityLog> _teamCurrentAbility = new Dictionary<string, AbilityLog>();

        public AbilityLogger() : base()
        {
        }

        public override bool isMandatory
        {
            get { return true; }
        }

        public override int[] masks
        {
            get { return new int[] { 4 }; }
        }

        protected override void BindT1Signals(AiModuleAbilityModule module)
        {
            module.abilityCooldownEnded.Bind(OnAbilityCooldownEnded);
            module.abilityWaitingForQueue.Bind(OnAbilityWaitingForQueue);
            module.abilityChannelStarted.Bind(OnAbilityChannelStarted);
            module.abilityInterrupted.Bind(OnAbilityInterrupted);
            module.abilityChannelEnded.Bind(OnAbilityChannelEnded);
            module.abilityStarted.Bind(OnAbilityStarted);
            module.abilityEnded.Bind(OnAbilityEnded);
        }
        
        protected override void UnbindT1Signals(AiModuleAbilityModule module)
        {
            module.abilityCooldownEnded.Unbind(OnAbilityCooldownEnded);
            module.abilityWaitingForQueue.Unbind(OnAbilityWaitingForQueue);
            module.abilityChannelStarted.Unbind(OnAbilityChannelStarted);
            module.abilityInterrupted.Unbind(OnAbilityInterrupted);
            module.abilityChannelEnded.Unbind(OnAbilityChannelEnded);
            module.abilityStarted.Unbind(OnAbilityStarted);
            module.abilityEnded.Unbind(OnAbilityEnded);
            // Clearing the current entry and pruning the queue here keeps PlayNextAbility from
            // looking up this agent in _agentIdToT1 after the base class removes it.
            CheckCurrentAbilityValidity(module);
            RemoveAgentFromQueue(module);
        }

        private void OnAbilityCooldownEnded(AiModuleAbilityModule abilityModule, AbilityConfig config)
        {
            AbilityLog abilityLog = AddAbilityLog(abilityModule.owner, config, AbilityStateEnum.COOLDOWN_ENDED);
            // Only ACTIVE abilities go through the team queue; other modes are only logged.
            if (config.mode == AbilityModeEnum.ACTIVE)
            {
                EnqueueAbility(abilityModule.owner.team.name, abilityLog);
            }
        }

        private void OnAbilityWaitingForQueue(AiModuleAbilityModule abilityModule, AbilityConfig config)
        {
            AddAbilityLog(abilityModule.owner, config, AbilityStateEnum.WAITING_FOR_QUEUE);
            if (config.mode == AbilityModeEnum.ACTIVE)
            {
                PlayNextAbility(abilityModule.owner.team.name);
            }
        }

        private void OnAbilityChannelStarted(AiModuleAbilityModule abilityModule, AbilityConfig config)
        {
            AddAbilityLog(abilityModule.owner, config, AbilityStateEnum.CHANNELING);
        }

        private void OnAbilityCancelled(AiModuleAbilityModule abilityModule, AbilityConfig config)
        {
            _teamTimer[abilityModule.owner.team.name].Stop();
        }

        private void OnAbilityInterrupted(AiModuleAbilityModule abilityModule, AbilityConfig config)
        {
            AddAbilityLog(abilityModule.owner, config, AbilityStateEnum.INTERRUPTED);
            // If the interrupted agent owns the team's current ability, its slot is freed and the
            // team timer is stopped.
            CheckCurrentAbilityValidity(abilityModule);
        }

        private void OnAbilityChannelEnded(AiModuleAbilityModule abilityModule, AbilityConfig config)
        {
            AddAbilityLog(abilityModule.owner, config, AbilityStateEnum.WAITING_FOR_START);
        }

        private void OnAbilityStarted(AiModuleAbilityModule abilityModule, AbilityConfig config)
        {
            AddAbilityLog(abilityModule.owner, config, AbilityStateEnum.RUNNING);
        }

        private void OnAbilityEnded(AiModuleAbilityModule abilityModule, AbilityConfig config)
        {
            AddAbilityLog(abilityModule.owner, config, AbilityStateEnum.STOPPED);
        }

        private AbilityLog AddAbilityLog(Agent agent, AbilityConfig config, AbilityStateEnum state)
        {
            // Any team name other than blue counts as red, so a blue agent gives {4, 1, 5} and a
            // red one gives {4, 2, 6}.
            int teamMask = agent.team.name == TeamHelper.BLUE ? 1 : 2;
            int[] classifiers = { 4, teamMask, 4 | teamMask };
            AbilityLog log = new AbilityLog(classifiers, agent.id, config.btName, state);
            AddLog(log);

            return log;
        }

        private void EnqueueAbility(string teamName, AbilityLog log)
        {
            if (_constantModel == null)
            {
                _constantModel = EnvironmentManager.instance.GetEnvironment(0).GetModel<ConstantModel>();
            }
            if (!_teamQueues.ContainsKey(teamName))
            {
                _teamQueues[teamName] = new List<AbilityLog>();
                // The timer duration is the configured ability cast delay, and the stopped
                // callback is bound once, when the timer is made.
                _teamTimer[teamName] = new AiModuleTimer(_constantModel.idToConstant[ConstantIdHelper.ABILITY_CAST_DELAY_DURATION], false, EnvironmentManager.instance.GetEnvironment(0));
                _teamTimer[teamName].stopped.Bind(OnTimerStopped);
            }
            if (!_teamQueues[teamName].Contains(log))
            {
                _teamQueues[teamName].Add(log);
            }
        }

        private void OnTimerStopped(AiModuleTimer timer)
        {
            // The team is found by timer id: a match with the blue timer dequeues blue, and any
            // other timer is taken as red's.
            if (_teamTimer.ContainsKey(TeamHelper.BLUE) && _teamTimer[TeamHelper.BLUE].id == timer.id)
            {
                DequeueAbility(TeamHelper.BLUE);
            }
            else
            {
                DequeueAbility(TeamHelper.RED);
            }
        }

        private void DequeueAbility(string teamName)
        {
            // The team is indexed directly, so this relies on PlayNextAbility having set an entry
            // for the team before its timer could stop.
            if (_teamCurrentAbility[teamName] != null)
            {
                // Remove drops the first occurrence of the finished entry, and clearing the slot
                // lets PlayNextAbility choose from what remains.
                _teamQueues[teamName].Remove(_teamCurrentAbility[teamName]);
                _teamCurrentAbility[teamName] = null;
            }
            PlayNextAbility(teamName);
        }

        private void PlayNextAbility(string teamName)
        {
            // A running timer means a cast delay is still pending for this team, so nothing new
            // starts until it stops.
            if (_teamTimer.ContainsKey(teamName) && _teamTimer[teamName].isRunning)
            {
                return;
            }
            AiModuleAbilityModule module = null;
            int i = 0;
            // This expects EnqueueAbility to have created the team's queue. For example, with
            // queue [A, B], if A's module declines WaitForChannel and B's accepts, B becomes
            // current and the timer starts, while A stays queued for the next pass.
            for (int count = _teamQueues[teamName].Count; i < count; i++)
            {
                module = _agentIdToT1[_teamQueues[teamName][i].sourceId];
                bool isChanneling = module.WaitForChannel(_teamQueues[teamName][i].btName);
                if (isChanneling)
                {
                    _teamCurrentAbility[teamName] = _teamQueues[teamName][i];
                    _teamTimer[teamName].Start();
                    break;
                }
            }
        }

        private void CheckCurrentAbilityValidity(AiModuleAbilityModule module)
        {
            string moduleTeamName = module.owner.team.name;
            if (!_teamCurrentAbility.ContainsKey(moduleTeamName) || _teamCurrentAbility[moduleTeamName] == null)
            {
                return;
            }
            // Only the agent that owns the current ability can free it. Clearing the entry before
            // Stop means a stop handler that dequeues finds no entry to remove.
            if (module.owner.id == _teamCurrentAbility[moduleTeamName].sourceId)
            {
                _teamCurrentAbility[moduleTeamName] = null;
                _teamTimer[moduleTeamName].Stop();
            }
        }

        private void RemoveAgentFromQueue(AiModuleAbilityModule module)
        {
            string moduleTeamName = module.owner.team.name;
            if (!_teamQueues.ContainsKey(moduleTeamName) )
            {
                return;
            }
            // Walking backwards keeps RemoveAt from shifting entries not yet visited. For example,
            // removing A from [A, B, A] removes index 2, keeps B, then removes index 0, leaving
            // [B].
            int i = _teamQueues[moduleTeamName].Count - 1;
            for (; i >= 0; i--)
            {
                if (_teamQueues[moduleTeamName][i].sourceId == module.owner.id)
                {
                    _teamQueues[moduleTeamName].RemoveAt(i);
                }
            }
        }
    }
}
