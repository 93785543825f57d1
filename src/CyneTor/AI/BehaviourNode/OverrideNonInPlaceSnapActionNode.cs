/*
 * Writes snap overrides into an agent's non-in-place module: a snap position from parameter 1 and
 * a snap look-at target from parameter 2. All the work is done in Complete, which returns true on
 * its first call. Each override is applied only when its parameter exists and holds one of the
 * accepted types. Otherwise the module's current values and flags are left as they were.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    public class OverrideNonInPlaceSnapActionNode : AbstractGenericActionNode<LocomotionModule, NonInPlaceModule>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:OverrideNonInPlaceSnapActionNode"/>
        /// class.
        /// </summary>
        public OverrideNonInPlaceSnapActionNode() : base()
        {
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns></returns>
        public override AbstractBehaviourNode Clone()
        {
            return new OverrideNonInPlaceSnapActionNode();
        }

        /// <summary>
        /// Updates the logic after the Step function has been called.
        /// </summary>
        public override bool Complete()
        {
            NonInPlaceModule module;

            GetModuleFromAgent(AccessData<Agent>(GetParametersSymbol(0)), out module);
            if (ParametersExist(1))
            {
                if (HasData<Vector3>(GetParametersSymbol(1)))
                {
                    // A fixed point, or a smart object's position at this moment, is stored and
                    // its flag is raised; this node never lowers these flags.
                    module.snapPosition = AccessData<Vector3>(GetParametersSymbol(1));
                    module.useSnapPosition = true;
                } else if (HasData<SmartObject>(GetParametersSymbol(1)))
                {
                    module.snapPosition = AccessData<SmartObject>(GetParametersSymbol(1)).position;
                    module.useSnapPosition = true;
                }
            }

            if (ParametersExist(2))
            {
                if (HasData<Vector3>(GetParametersSymbol(2))) {
                    module.snapLookAt = AccessData<Vector3>(GetParametersSymbol(2));
                    module.useSnapLookAt = true;
                } else if (HasData<SmartObject>(GetParametersSymbol(2))) {
                    module.snapLookAt = AccessData<SmartObject>(GetParametersSymbol(2)).position;
                    module.useSnapLookAt = true;
                } else if (HasData<Agent>(GetParametersSymbol(2))) {
                    // An agent target stores its transform rather than a position, so the module
                    // keeps a live reference instead of a snapshot, under a separate pair of
                    // fields and flag.
                    module.syncSnapLookAt = AccessData<Agent>(GetParametersSymbol(2)).actor.gameObject.transform;
                    module.useSyncSnapLookAt = true;
                }
            }

            return true;
        }

        /// <summary>
        /// Starts and initializes the logic.
        /// </summary>
        public override void Start()
        {
        }

        /// <summary>
        /// Updates the logic as long as Complete returns false.
        /// </summary>
        public override void Step()
        {
        }
    }
}
