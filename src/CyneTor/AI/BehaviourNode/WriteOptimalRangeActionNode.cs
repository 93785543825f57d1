/*
 * Complete samples the running agent's weapon rangeCurve upward from 0. It stores on output symbol
 * 0 the range where the most damage was found. Start caches the WeaponModule per agent id and must
 * run first.
 */
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    public class WriteOptimalRangeActionNode : ActionBehaviourNode
    {
        Dictionary<uint, WeaponModule> _agentIdToWeaponModule;

        public WriteOptimalRangeActionNode() : base() 
        {
            _agentIdToWeaponModule = new Dictionary<uint, WeaponModule>();
        }

        public override AbstractBehaviourNode Clone()
        {
            return new WriteOptimalRangeActionNode();
        }

        public override void Start()
        {
            if (!_agentIdToWeaponModule.ContainsKey(currentAgent.id))
            {
                _agentIdToWeaponModule[currentAgent.id] = currentAgent.GetModule<WeaponModule>();
            }
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            AnimationCurve curve = _agentIdToWeaponModule[currentAgent.id].weapon.rangeCurve;
            float optimalRange = 0;
            float optimalDamage = 0;
            int i = 0;
            // Each sample moves 0.2 plus a random 0 to 0.05 further. Sampling stops at maxRange or
            // after three samples in a row without improvement, because every accepted sample
            // resets i. With a maxRange of 0 or less, no sample is taken and 0 is stored.
            for (float range = 0; range <_agentIdToWeaponModule[currentAgent.id].weapon.maxRange && i < 3; range += Random.Range(0f, 0.05f), range += 0.2f)
            {
                float damage = curve.Evaluate(range);
                // The >= moves ties to the farther range. The optimalRange == 0 test accepts the
                // first two samples. Example: with maxRange 1 and a falling curve, ranges 0 and
                // about 0.22 are accepted, the next three are lower, and about 0.22 is stored.
                if (damage >= optimalDamage || optimalRange == 0)
                {
                    optimalRange = range;
                    optimalDamage = damage;
                    i = 0;
                }
                else
                {
                    ++i;
                }
            }
            UpdateData(GetOutputSymbol(0), optimalRange);
            return true;
        }
    }
}
