/*
 * Holds a soldier's battle stats as a base value and a current value. Buffs change only the
 * current value: each adds a flat amount plus a percentage of the base, and is reverted by
 * subtracting the same amount. Pre-battle buffs are folded into the base when it is built. A copy
 * constructor duplicates an existing module's stats and buff table. Buffs are added, edited and
 * removed by id; timed ones remove themselves when they end, and each change fires a signal.
 */
using System.Collections.Generic;
using System.Linq;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Signal;
using CyneTor.Enum;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.AiModule
{
    public class StatModule : AbstractModule
    {
        private const float STAT_MULTIPLIER = 0.1f;

        /// <summary>
        /// Fires only when the targeted flag actually changes, with the new value.
        /// </summary>
        private Signal<bool> _targetedChanged = new Signal<bool>();
        private Type.Stat _baseStat;
        private Signal<StatModule, Buff> _buffAdded = new Signal<StatModule, Buff>();
        /// <summary>
        /// Active buffs by id; the buff and debuff counters below must stay in step with its
        /// contents.
        /// </summary>
        private Dictionary<int, Buff> _buffIdToBuff = new Dictionary<int, Buff>();
        private Signal<StatModule, Buff> _buffEdited = new Signal<StatModule, Buff>();
        private Signal<StatModule, Buff> _buffRemoved = new Signal<StatModule, Buff>();
        private Type.Stat _stat;
        private Type.SoldierProgression _soldierProgression;
        private bool _targeted;
        private Environment _environment;
        private int _buffCount;
        private int _debuffCount;
        
        public bool coverBuffActivated = false;

        /// <summary>
        /// The caller's percentage table is modified in place. A stat's first pre-battle buff
        /// stores 1 plus its percent, and later ones only add their percent: buffs of 0.1 and 0.2
        /// on one stat give 1.3. If the caller already supplied an entry for that stat, the percent
        /// is added to it.
        /// </summary>
        public StatModule(SoldierConfig soldierConfig, SoldierProgression soldierProgression, Type.Stat calculatedStat, List<Type.Buff> preBattleBuffs, Dictionary<uint, float> statIdToPercentage)
        {
            _soldierProgression = soldierProgression;

            Type.Stat preBattleStat = new Type.Stat(calculatedStat);

            if (statIdToPercentage is null) statIdToPercentage = new Dictionary<uint, float>();

            for (int i = 0, n = preBattleBuffs is null ? 0 : preBattleBuffs.Count; i < n; i++)
            {
                if (!statIdToPercentage.ContainsKey((uint) preBattleBuffs[i].statIndex))
                    statIdToPercentage.Add((uint) preBattleBuffs[i].statIndex, preBattleBuffs[i].statPercentValue + 1f);
                else
                    statIdToPercentage[(uint) preBattleBuffs[i].statIndex] += preBattleBuffs[i].statPercentValue;
            }

            soldierProgression.UpdateStatWithoutUpdatingPower(preBattleStat, soldierConfig, statIdToPercentage);

            // Base and current stat start as separate copies of the same values, so later buffs
            // can change the current stat while the base stays as the reference for percent
            // bonuses.
            _baseStat = new Type.Stat(preBattleStat);
            _stat = new Type.Stat(_baseStat);
        }

        /// <summary>
        /// Takes stats, flags and buffs from another module but creates its own signals. The buff
        /// objects themselves are shared between the two tables.
        /// </summary>
        public StatModule(StatModule statModule)
        {
            _baseStat = new Type.Stat(statModule._baseStat);
            _stat = new Type.Stat(statModule.stat);
            _soldierProgression = statModule.soldierProgression;
            _targeted = statModule.targeted;
            _environment = statModule._environment;

            coverBuffActivated = statModule.coverBuffActivated;

            _buffIdToBuff = new Dictionary<int, Buff>();

            // Rebuilds the counters from the copied buffs, since isBuffed and isDebuffed read
            // them.
            foreach (Buff tuple in statModule.buffIdToBuff.Values)
            {
                _buffIdToBuff.Add(tuple.id, tuple);
                if (!tuple.isDebuff)
                    _buffCount++;
                else
                    _debuffCount++;
            }
        }

        public Signal<bool> targetedChanged => _targetedChanged;

        public Signal<StatModule, Buff> buffAdded => _buffAdded;

        public Signal<StatModule, Buff> buffEdited => _buffEdited;

        public Signal<StatModule, Buff> buffRemoved => _buffRemoved;

        public Type.Stat stat => _stat;

        public SoldierProgression soldierProgression => _soldierProgression;

        public bool isBuffed => _buffCount > 0;

        public bool isDebuffed => _debuffCount > 0;

        public Dictionary<int, Buff> buffIdToBuff => _buffIdToBuff;

        public bool targeted
        {
            get => _targeted;
            set
            {
                if (value == _targeted) return;

                _targeted = value;
                _targetedChanged.Execute(value);
            }
        }

        public void AddBuff(int buffId, int buffStatIndex, float statFlatValue, float statPercentValue, float duration,
            bool isRemovable, bool isDuplicable)
        {
            // Dictionary.Add throws if a buff with this id is already present.
            Buff buff = new Buff(buffId, buffStatIndex, statFlatValue, statPercentValue, duration, isRemovable, isDuplicable);

            _buffIdToBuff.Add(buff.id, buff);

            if (buff.isDebuff)
                _debuffCount++;
            else _buffCount++;

            // The percent part is taken from the base stat, so stacked percent buffs add up rather
            // than compound.
            ApplyBuff(_stat, buff, _baseStat);
            
            // Only timed buffs are bound, so only they remove themselves; other buffs stay until
            // RemoveBuff is called.
            if (buff.hasTimer)
                buff.ended.Bind(BuffEndedHandler);

            _buffAdded.Execute(this, buff);
        }

        private void BuffEndedHandler(AbstractOverTimeEffect abstractOverTimeEffect)
        {
            Buff buff = (Buff) abstractOverTimeEffect;

            RemoveBuff(buff.id);
        }

        public void EditBuff(int buffId, float statValue, float percentValue)
        {
            // Throws KeyNotFoundException for an unknown id.
            Buff buff = _buffIdToBuff[buffId];

            // The old contribution is subtracted using the old values before the new ones are
            // stored. Applying without this first step would leave the old bonus in place as well.
            RevertBuff(_stat, buff, _baseStat);
            buff.statFlatValue = statValue;
            buff.statPercentValue = percentValue;
            ApplyBuff(_stat, buff, _baseStat);
            
            _buffEdited.Execute(this, buff);
        }

        public void ApplyBuff(Type.Stat targetStat, Buff buff, Type.Stat baseStat)
        {
            // With a base of 100, a flat value of 5 and a percent of 0.2, the stat rises by 5 +
            // 100 × 0.2 = 25.
            targetStat.stats[buff.statIndex] +=
                buff.statFlatValue + (baseStat.stats[buff.statIndex] * buff.statPercentValue);
        }

        public void RevertBuff(Type.Stat targetStat, Buff buff, Type.Stat baseStat)
        {
            // Subtracts from the module's current stat the same amount that ApplyBuff added, so
            // base values and buff values must be unchanged since the buff was applied.
            stat.stats[buff.statIndex] -=
                buff.statFlatValue + (baseStat.stats[buff.statIndex] * buff.statPercentValue);
        }

        /// <summary>
        /// An unknown id is ignored, which also covers a timed buff that was already removed.
        /// </summary>
        public void RemoveBuff(int buffId)
        {
            if (_buffIdToBuff.ContainsKey(buffId))
            {
                Buff buff = _buffIdToBuff[buffId];

                if (buff.isDebuff)
                    _debuffCount--;
                else _buffCount--;

                buff.Dispose();

                RevertBuff(_stat, buff, _baseStat);

                _buffIdToBuff.Remove(buffId);

                _buffRemoved.Execute(this, buff);
            }
        }

        public void RemoveBuffs()
        {
            // A copy of the buffs is taken because RemoveBuff changes the dictionary while the
            // loop runs.
            Buff[] buffs = _buffIdToBuff.Values.ToArray();
            for (int i = 0, n = buffs.Length; i < n; i++)
            {
                // Buffs marked as not removable survive this mass removal.
                if (!buffs[i].isRemovable)
                    continue;
                if (!buffs[i].isDebuff)
                    RemoveBuff(buffs[i].id);
            }
        }

        public void RemoveDebuffs()
        {
            Buff[] buffs = _buffIdToBuff.Values.ToArray();
            for (int i = 0, n = buffs.Length; i < n; i++)
            {
                if (!buffs[i].isRemovable)
                    continue;
                if (buffs[i].isDebuff)
                    RemoveBuff(buffs[i].id);
            }
        }

        public bool HasBuff(int buffId)
        {
            return _buffIdToBuff.ContainsKey(buffId);
        }
        
        /// <summary>
        /// The stat array is indexed by the status enum value, so a stat of 1 or more at that index
        /// gives immunity. Immunity to negative effects covers every status except INVINCIBLE and
        /// STEALTH.
        /// </summary>
        public bool IsImmuneToStatus(StatusEnum statusEnum)
        {
            return (_stat.stats[(uint)statusEnum] >= 1 || (_stat.immuneToNegativeEffects >= 1 &&
                                                          (statusEnum != StatusEnum.INVINCIBLE && statusEnum != StatusEnum.STEALTH)));
        }

        public bool RollCritical()
        {
            // Unity's float Range includes both ends, so a crit chance of 0.25 succeeds when the
            // roll is at most 0.25, and a chance of 1 always succeeds.
            float dice = UnityEngine.Random.Range(0, 1f); 
            
            return stat.bsCritChance >= dice;
        }

        // AbstractModule implementation.
        public override void Initialize(Environment environment)
        {
            _environment = environment;
        }

        public override void Pause()
        {
        }

        /// <summary>
        /// Needs Initialize to have run first, since it reads the stored environment.
        /// </summary>
        public override void Reset()
        {
            if (_environment.updated.HasCallback(Update))
                _environment.updated.Unbind(Update);

            _buffAdded.Dispose();
            _buffEdited.Dispose();
            _buffRemoved.Dispose();
        }

        public override void Update(Environment environment)
        {
        }

        public override void Resume()
        {
        }

        public override System.Type Type()
        {
            return typeof(StatModule);
        }
        
        /// <summary>
        /// Looks up a module on the target agent once and caches it by agent id.
        /// </summary>
        private T GetModuleFromAgent<T>(Fentanor.AI.Core.Msa.Agent target, Dictionary<uint, T> dictionary)
            where T : AbstractModule
        {
            if (!dictionary.ContainsKey(target.id))
                dictionary[target.id] = target.GetModule<T>();
            return dictionary[target.id];
        }
    }
}
