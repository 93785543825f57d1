/*
 * Keeps a stack of timed shields for one agent, together with a running total in _shield.
 * AddShield pushes a Shield whose duration comes from the constants table and subscribes to its
 * end. AbsorbDeltaDamage lets damage eat through the shields from the newest to the oldest. It
 * passes on only the part no shield could hold, and reports whether any shield survived.
 * OnShieldEnded drops a shield when its time runs out and raises vanished.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Type;
using System;
using System.Collections.Generic;
using UnityEngine;
using Signal;

namespace CyneTor.AiModule
{
    public class ShieldModule : AbstractModule
    {
        #region Field Public
        /// <summary>
        /// Must contain ConstantIdHelper.SHIELD_DURATION; without that key, AddShield throws from
        /// the Dictionary indexer.
        /// </summary>
        public Dictionary<uint, float> constants;
        #endregion


        #region Field Private
        /// <summary>
        /// Sum of the base values added, reduced by the damage absorbed and by the remaining value
        /// of expired shields; it is forced to 0 when it drops to zero or below, or when no shield
        /// is left at expiry.
        /// </summary>
        private float _shield;
        #endregion

        #region Shortcut


        public float shield { get{ return _shield; } }

        private Signal<ShieldModule, float> _shieldChanged = new Signal<ShieldModule, float>();
        public Signal<ShieldModule, float> shieldChanged { get { return _shieldChanged; } }

        private Signal<ShieldModule, Shield> _shieldAdded = new Signal<ShieldModule, Shield>();
        public Signal<ShieldModule, Shield> shieldAdded { get { return _shieldAdded; } }

        private Signal<ShieldModule, float> _broken = new Signal<ShieldModule, float>();
        public Signal<ShieldModule, float> broken { get { return _broken; } }

        private Signal<ShieldModule, Shield> _vanished = new Signal<ShieldModule, Shield>();
        public Signal<ShieldModule, Shield> vanished { get { return _vanished; } }

        private List<Shield> _shields = new List<Shield>();
        /// <summary>
        /// Stays at uint.MaxValue until the first AddShield, which acts as the "no origin yet"
        /// marker.
        /// </summary>
        private uint _lastOriginAgentId = uint.MaxValue;

        public uint lastOriginAgentId { get { return _lastOriginAgentId; } }
        public List<Shield> shields { get { return _shields; } }

        #endregion

        #region Event Handler

        private void OnShieldEnded(AbstractOverTimeEffect obj)
        {
            // Subtracts what is left of the expiring shield, not its base value, so damage already
            // absorbed is not counted twice.
            Shield s = obj as Shield;
            _shield -= s.currentValue;
            _shields.Remove(s);
            if (_shield <= 0 || _shields.Count == 0)
                _shield = 0;

            _vanished.Execute(this, s);
            s.Dispose();
        }
        #endregion

        #region Inheritance
        public override void Reset()
        {
            _shieldAdded.Dispose();
            _shieldChanged.Dispose();
            _broken.Dispose();
            _vanished.Dispose();
        }
        public override void Initialize(global::Fentanor.AI.Core.Msa.Environment environment)
        {

        }

        public override void Pause()
        {

        }

        public override void Resume()
        {

        }

        public override void Update(global::Fentanor.AI.Core.Msa.Environment environment)
        {

        }
        public override System.Type Type()
        {
            return typeof(ShieldModule);
        }
        #endregion


        #region Logic
        public ShieldModule(Dictionary<uint, float> consts)
        {
            constants = consts;
        }
        public void AddShield(uint originAgentId, float baseValue)
        {
            _lastOriginAgentId = originAgentId;

            // A new shield goes to the end of the list, which makes it the first one
            // AbsorbDeltaDamage hits.
            Shield s = new Shield(constants[ConstantIdHelper.SHIELD_DURATION], baseValue);
            s.ended.Bind(OnShieldEnded);
            _shield += baseValue;

            _shields.Add(s);

            _shieldAdded.Execute(this, s);
        }

        /// <summary>
        /// deltaValue is a negative health change. Example: shields [A=10, B=5] and deltaValue -8
        /// give remainingDamage 8, which goes to B first. If B ends at -3, B is removed and A takes
        /// 3 and survives. Then delta is -8, deltaValue becomes 0, _shield drops by 8 and
        /// shieldChanged fires. With no shields the value passes through unchanged.
        /// </summary>
        public void AbsorbDeltaDamage(ref float deltaValue)
        {
            int shieldCount = _shields.Count;

            if (shieldCount <= 0)
                return;

            float remainingDamage = -deltaValue;
            for(int i = shieldCount - 1; i >= 0; --i)
            {
                // The current value going to zero or below marks a broken shield, and its negative
                // amount is the overflow that carries on to the next older shield.
                _shields[i].ApplyDamage(remainingDamage);
                if(_shields[i].currentValue > 0)
                {
                    remainingDamage = 0;
                    break;
                }
                else
                {
                    remainingDamage = -_shields[i].currentValue;
                    _shields.RemoveAt(i);
                }
            }

            // delta is the part of the damage that the shields absorbed (negative). deltaValue is
            // rewritten to the unabsorbed remainder. Example: one shield of 5 hit by -7 that ends
            // at -2 gives delta -5, deltaValue -2, and broken fires with -5.
            float delta = deltaValue + remainingDamage;
            deltaValue = -remainingDamage;
            _shield += delta;
            if (_shields.Count == 0)
                _broken.Execute(this, delta);
            else
                _shieldChanged.Execute(this, delta);
        }
        #endregion
    }
}
