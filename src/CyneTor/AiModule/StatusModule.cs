/*
 * Tracks which crowd-control and state statuses an agent has, allowing at most one of each kind.
 * Adding a new status tags the owner's archetype module with the status name and starts its timer.
 * Adding one that is already present and timed extends it instead. When a timer ends, or the
 * status is removed directly, the tag is removed and a signal fires. Properties derive rooted,
 * silenced and similar states from which statuses are present.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Signal;
using CyneTor.Enum;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.AiModule
{
    public class StatusModule : AbstractModule
    {
        private Dictionary<StatusEnum, Status> _statuses = new Dictionary<StatusEnum, Status>();
        private Signal<StatusModule, StatusEnum, float> _statusAdded = new Signal<StatusModule, StatusEnum, float>();
        private Signal<StatusModule, StatusEnum, float> _statusUpdated = new Signal<StatusModule, StatusEnum, float>();
        private Signal<StatusModule, StatusEnum> _statusEnded = new Signal<StatusModule, StatusEnum>();

        /// <summary>
        /// Archetype modules cached by agent id; only the owner's is looked up here.
        /// </summary>
        private Dictionary<uint, ArchetypeModule> _agentIdToArchetypeModule = new Dictionary<uint, ArchetypeModule>();

        public StatusModule()
        {
        }

        public Dictionary<StatusEnum, Status> statuses => _statuses;

        /// <summary>
        /// A stun also counts as root, silence and blind in the properties below.
        /// </summary>
        public bool rooted => _statuses.ContainsKey(StatusEnum.STUN) || _statuses.ContainsKey(StatusEnum.ROOT)
            ;

        public bool silenced => (_statuses.ContainsKey(StatusEnum.STUN) ||
                                 _statuses.ContainsKey(StatusEnum.SILENCE) == true);

        public bool blinded => (_statuses.ContainsKey(StatusEnum.STUN) ||
                                _statuses.ContainsKey(StatusEnum.BLIND) == true);

        public bool stunned => _statuses.ContainsKey(StatusEnum.STUN) == true;

        public bool stealthed => _statuses.ContainsKey(StatusEnum.STEALTH) == true;
        
        public bool invicible => _statuses.ContainsKey(StatusEnum.INVINCIBLE) == true;
        
        public bool feared => _statuses.ContainsKey(StatusEnum.FEAR) == true;

        public bool isCrowdControlled => stunned || rooted || silenced || blinded || feared;

        public Signal<StatusModule, StatusEnum, float> statusAdded => _statusAdded;

        public Signal<StatusModule, StatusEnum, float> statusUpdated => _statusUpdated;

        public Signal<StatusModule, StatusEnum> statusEnded => _statusEnded;

        // Specific methods
        public void AddStatus(StatusEnum statusEnum, float duration, Fentanor.AI.Core.Msa.Agent originAgent)
        {
            if (!_statuses.ContainsKey(statusEnum))
            {
                // The tag is the enum name as a string; RemoveStatus removes the same string.
                GetModuleFromAgent(owner, _agentIdToArchetypeModule).AddTag(statusEnum.ToString());

                Status status = new Status(statusEnum, duration, originAgent);
                
                // Untimed statuses last until RemoveStatus is called.
                if(status.hasTimer)
                    status.ended.Bind(StatusEndedHandler);

                _statuses.Add(statusEnum, status);
                _statusAdded.Execute(this, statusEnum, duration);
            }
            else if (_statuses[statusEnum].hasTimer)
            {
                _statuses[statusEnum].AddTimeToTimer(duration);

                _statusUpdated.Execute(this, statusEnum, duration);
            }
        }
        
        private void StatusEndedHandler(AbstractOverTimeEffect abstractOverTimeEffect)
        {
            Status status = (Status)abstractOverTimeEffect;
            
            RemoveStatus(status.statusEnum);
        }

        public void RemoveStatus(StatusEnum statuEnum)
        {
            // Unknown statuses are ignored, so a status that was already removed does no harm when
            // its timer ends.
            if (!_statuses.ContainsKey(statuEnum)) return;

            // The status is disposed and removed before its tag is dropped and the end signal
            // fires, so handlers no longer see it in the statuses table.
            _statuses[statuEnum].Dispose();
            _statuses.Remove(statuEnum);
            GetModuleFromAgent(owner, _agentIdToArchetypeModule).RemoveTag(statuEnum.ToString());
            _statusEnded.Execute(this, statuEnum);
        }

        // AbstractModule implementation.

        public override void Initialize(Environment environment)
        {
        }

        public override void Reset()
        {
            _statusAdded.Dispose();
            _statusUpdated.Dispose();
            _statusEnded.Dispose();
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }

        public override void Update(Environment environment)
        {
        }

        public override System.Type Type()
        {
            return typeof(StatusModule);
        }
        
        private T GetModuleFromAgent<T>(Fentanor.AI.Core.Msa.Agent target, Dictionary<uint, T> dictionary)
            where T : AbstractModule
        {
            if (!dictionary.ContainsKey(target.id))
                dictionary[target.id] = target.GetModule<T>();
            return dictionary[target.id];
        }
    }
}
