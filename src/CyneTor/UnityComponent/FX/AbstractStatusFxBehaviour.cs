/*
 * Base for status effects floating above the targeted agent, at a height set by body type and
 * stance. Reset binds to the agent's blackboard and applies the height at once. The height is
 * recomputed whenever the cover entry changes or a change has no key, and Stop unbinds.
 */
using System.Collections.Generic;

using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;

using CyneTor.AiModule;
using CyneTor.Helper;
using CyneTor.Type;

using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public abstract class AbstractStatusFxBehaviour : ParticleSystemFxBehaviour
    {
        /// <summary>
        /// Height above the agent for each morphology while in cover; a morphology missing from
        /// both tables throws on lookup.
        /// </summary>
        protected readonly Dictionary<string, float> CROUCHING_Y_OFFSETS = new Dictionary<string, float>()
        {
            { MorphologyHelper.FEM_STD, 1.3f },
            { MorphologyHelper.MAN_STD, 1.3f },
            { MorphologyHelper.MAN_HVY, 1.3f },
        };

        protected readonly Dictionary<string, float> STANDING_Y_OFFSETS = new Dictionary<string, float>()
        {
            { MorphologyHelper.FEM_STD, 1.6f },
            { MorphologyHelper.MAN_STD, 1.6f },
            { MorphologyHelper.MAN_HVY, 2.2f },
        };

        protected BlackboardModule _blackboardModule;

        protected StatusModule _statusModule;

        public override void Reset()
        {
            base.Reset();

            _blackboardModule = targetedAgent.GetModule<BlackboardModule>();
            _statusModule = targetedAgent.GetModule<StatusModule>();

            _blackboardModule.changed.Bind(OnBlackBoardChanged);
            // A null key makes the handler compute the height right away, before any blackboard
            // change.
            OnBlackBoardChanged(_blackboardModule, null);
        }

        public override void Stop()
        {
            base.Stop();

            if (_blackboardModule != null && _blackboardModule.changed.HasCallback(OnBlackBoardChanged))
            {
                _blackboardModule.changed.Unbind(OnBlackBoardChanged);
            }
        }

        private void OnBlackBoardChanged(BlackboardModule blackboardModule, string key)
        {
            if (string.IsNullOrEmpty(key) || key == BlackboardHelper.COVER)
            {
                SoldierConfig soldierConfig = _blackboardModule.data.Get<SoldierConfig>(BlackboardHelper.SOLDIER);
                // Without a soldier config, the height stays where the object was placed.
                if (soldierConfig != null)
                {
                    SmartObject coverSo = null;
                    
                    // heavy always stand
                    if (soldierConfig.morphology != MorphologyHelper.MAN_HVY)
                    {
                        coverSo = _blackboardModule.data.Get<SmartObject>(BlackboardHelper.COVER);
                    }


                    Vector3 pos = transform.localPosition;
                    // Example: a standard soldier gets 1.3 in cover and 1.6 out of it, while a
                    // heavy one never reads cover and always gets 2.2.
                    pos.y = coverSo != null ? (CROUCHING_Y_OFFSETS[soldierConfig.morphology]) : STANDING_Y_OFFSETS[soldierConfig.morphology];
                    transform.localPosition = pos;
                }
            }
        }
    }
}
