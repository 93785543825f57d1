/*
 * Sends an agent toward a destination taken from the second parameter, which may be another agent,
 * a fixed point or a smart object. Start gets the destination from GetDestination. It then either
 * stops locomotion, when the agent is already within its body's bounding radius of that point, or
 * resumes locomotion and sends a path request or a straight move. Complete returns true at once,
 * so the node finishes in the same pass and the modules carry on the movement.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    public class GuideActionNode : AbstractGenericActionNode<NavigationModule, LocomotionModule, BodyModule>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GuideActionNode"/> class.
        /// </summary>
        public GuideActionNode() : base()
        {
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        public override AbstractBehaviourNode Clone()
        {
            return new GuideActionNode();
        }

        /// <summary>
        /// Start and initializes the logic.
        /// </summary>
        public override void Start()
        {
            Agent currentAgent = AccessData<Agent>(GetParametersSymbol(0));
            LocomotionModule locomotionModule;
            NavigationModule navigationModule;
            BodyModule bodyModule;

            GetModuleFromAgent(currentAgent, out locomotionModule);
            GetModuleFromAgent(currentAgent, out navigationModule);
            GetModuleFromAgent(currentAgent, out bodyModule);

            Vector3 targetPosition = GetDestination(currentAgent);

            // Comparing squared values avoids a square root: with a radius of 0.5 the threshold is
            // 0.25, so an agent 0.4 away (0.16) is stopped rather than moved.
            if (Vector3.SqrMagnitude(currentAgent.actor.position - targetPosition) < Mathf.Pow(bodyModule.body.boundingBoxRadius, 2))
            {
                locomotionModule.Stop();
            }
            else
            {
                // Locomotion is restored before any move order, the counterpart of the Stop in the
                // other branch.
                locomotionModule.Restore();
                if (navigationModule != null && navigationModule.navigationSupport != null)
                {
                    // Path finding is used only when both the navigation module and its navigation
                    // support exist; otherwise the agent is moved straight to the point.
                    navigationModule.FindPathTo(targetPosition, true);
                } else
                {
                    locomotionModule.MoveTo(targetPosition);
                }
            }
        }

        /// <summary>
        /// Gets the destination.
        /// </summary>
        protected Vector3 GetDestination(Agent targetAgent)
        {
            Vector3 destination = new Vector3();

            // The parameter's stored type selects the branch, and an agent is checked first. A
            // null agent or smart object falls back to the moving agent's own position, which for
            // any positive radius makes Start take the stop branch.
            if (HasData<Agent>(GetParametersSymbol(1)))
            {
                Agent target = AccessData<Agent>(GetParametersSymbol(1));

                destination = (target == null ? targetAgent.actor.position : target.actor.position);
            }
            else if (HasData<Vector3>(GetParametersSymbol(1)))
            {
                destination = AccessData<Vector3>(GetParametersSymbol(1));
            }
            else
            {
                SmartObject smartObjet = AccessData<SmartObject>(GetParametersSymbol(1));
                
                destination = (smartObjet == null ? targetAgent.actor.position : smartObjet.position);
            }

            return destination;
        }

        /// <summary>
        /// Updates the logic as long as Complete returns false.
        /// </summary>
        public override void Step()
        {
        }

        /// <summary>
        /// Updates the logic after the Step function has been called.
        /// </summary>
        public override bool Complete()
        {
            return true;
        }
    }
}
