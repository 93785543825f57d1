using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AI.BehaviourNode;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.SymbolEnum;
using UnityEngine;

namespace CyneTor.AiScripts.BehaviourNode
{
    /// <summary>
    /// Plays a rectangular area fx on one agent or on each agent of a set, aimed at a target, and
    /// stops it if the tree is interrupted or terminated.
    /// </summary>
    public class PlayRectangularAreaFxActionNode : AbstractGenericActionNode<AbilityFxModule>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:PlayRectangularAreaFxActionNode"/>
        /// class.
        /// </summary>
        public PlayRectangularAreaFxActionNode() : base()
        {
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns></returns>
        public override AbstractBehaviourNode Clone()
        {
            return new PlayRectangularAreaFxActionNode();
        }

        /// <summary>
        /// Starts and initializes the logic.
        /// </summary>
        public override void Start()
        {
            // These bindings route tree interruption and termination to Interrupt and Terminate.
            // Complete returns true at once, so those two are the only places that stop the fx.
            BindTreeInteruption();
            BindTreeTerminate();

            FxEnum fxType;
            float width;
            float length;
            Vector3 offset;
            bool centered;
            float lifetime;

            GetParameters(out fxType, out width, out length, out offset, out centered, out lifetime);

            // Parameter 1 is an Agent or an AgentSet. An empty set plays nothing.
            if (HasData<Agent>(GetParametersSymbol(1)))
            {
                Agent targetedAgent = AccessData<Agent>(GetParametersSymbol(1));
                Vector2 dir;

                GetAreaDirection(targetedAgent, ref offset, out dir);
                PlayRectangularAreaFx(targetedAgent, ref fxType, ref width, ref length, ref offset, ref dir, ref centered, ref lifetime);
            } else
            {
                AgentSet targetedAgentSet = AccessData<AgentSet>(GetParametersSymbol(1));
                int count = targetedAgentSet.Count;

                for (int i = 0; i < count; i++)
                {
                    Vector2 dir;

                    // The direction is computed per agent, so each rectangle points from that
                    // agent, plus offset, to the same target.
                    GetAreaDirection(targetedAgentSet[i], ref offset, out dir);
                    PlayRectangularAreaFx(targetedAgentSet[i], ref fxType, ref width, ref length, ref offset, ref dir, ref centered, ref lifetime);
                }
            }
        }

        /// <summary>
        /// Updates the logic as long as Complete returns false.
        /// </summary>
        public override void Step()
        {
        }

        /// <summary>
        /// This node has just been interrupted.
        /// </summary>
        public override void Interrupt()
        {
            Stop();
        }

        /// <summary>
        /// This node has just been terminated.
        /// </summary>
        public override void Terminate()
        {
            Stop();
        }

        /// <summary>
        /// Updates the logic after the Step function has been called.
        /// </summary>
        public override bool Complete()
        {
            return true;
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        private void GetParameters(out FxEnum fxType, out float width, out float length, out Vector3 offset, out bool centered, out float lifetime)
        {
            fxType = (AccessData<AbstractEnumSymbol>(GetParametersSymbol(0)) as FxSymbolEnum).CurrentEnum;

            offset = AccessData<Vector3>(GetParametersSymbol(2));
            width = AccessData<float>(GetParametersSymbol(3));
            length = AccessData<float>(GetParametersSymbol(4));
            // Both are optional. centered defaults to false, and lifetime defaults to -1, which is
            // passed on to the module unchanged.
            centered = ParametersExist(6) && HasData<bool>(GetParametersSymbol(6)) ? AccessData<bool>(GetParametersSymbol(6)) : false;
            lifetime = ParametersExist(7) && HasData<float>(GetParametersSymbol(7)) ? AccessData<float>(GetParametersSymbol(7)) : -1.0f;
        }

        /// <summary>
        /// Gets the area direction.
        /// </summary>
        /// <param name="targetedAgent">The targeted agent.</param>
        protected virtual void GetAreaDirection(Agent targetedAgent, ref Vector3 offset, out Vector2 dir)
        {
            Vector3 dirTmp = Vector3.zero;

            // Parameter 5 is an Agent or a Vector3 aim point.
            if (HasData<Agent>(GetParametersSymbol(5)))
            {
                Agent target = AccessData<Agent>(GetParametersSymbol(5));

                dirTmp = target.actor.position - (targetedAgent.actor.transform.position + offset);
            } else
            {
                Vector3 posTarget = AccessData<Vector3>(GetParametersSymbol(5));

                dirTmp = posTarget - (targetedAgent.actor.transform.position + offset);
            }

            // The vector is normalized in 3D before y is dropped, so a height difference shortens
            // dir. Example: (3,0,4) gives dir (0.6,0.8). Coincident points give a zero direction.
            dirTmp = Vector3.Normalize(dirTmp);
            dir.x = dirTmp.x;
            // The 2D direction maps world x and z onto dir x and y.
            dir.y = dirTmp.z;
        }

        /// <summary>
        /// Plays the rectangular area fx.
        /// </summary>
        /// <param name="targetedAgent">The targeted agent.</param>
        /// <param name="fxType">Type of the fx.</param>
        /// <param name="width">The width.</param>
        /// <param name="length">The length.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="dir">The dir.</param>
        /// <param name="centered">If set to <c>true</c> the rectangle has its forward edge centered on player position (two bounds are leftBound and rightBound)</param>
        /// <param name="lifetime">(Optional) The lifetime.</param>
        private void PlayRectangularAreaFx(Agent targetedAgent, ref FxEnum fxType, ref float width, ref float length, ref Vector3 offset, ref Vector2 dir, ref bool centered, ref float lifetime)
        {
            AbilityFxModule module;

            GetModuleFromAgent(targetedAgent, out module);
            // The extra arguments are read by position, so their order and boxed types (float,
            // float, Vector3, Vector2, bool) must stay as they are.
            module.PlayInGameFxBehaviour(fxType, _currentAgent, lifetime, new object[] { width, length, offset, dir, centered });
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        private void Stop()
        {
            // Parameters are read again here rather than cached, so Stop targets whatever
            // parameters 0 and 1 hold when the tree stops.
            FxEnum fxType = (AccessData<AbstractEnumSymbol>(GetParametersSymbol(0)) as FxSymbolEnum).CurrentEnum;

            if (HasData<Agent>(GetParametersSymbol(1)))
            {
                Agent targetedAgent = AccessData<Agent>(GetParametersSymbol(1));

                StopFx(targetedAgent, ref fxType);
            }
            else
            {
                AgentSet targetedAgentSet = AccessData<AgentSet>(GetParametersSymbol(1));
                int count = targetedAgentSet.Count;

                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        StopFx(targetedAgentSet[i], ref fxType);
                    }
                }
            }
        }

        /// <summary>
        /// Stops the fx on the agent in parameter.
        /// </summary>
        /// <param name="targetedAgent">The targeted agent.</param>
        /// <param name="fxType">Type of the fx.</param>
        private void StopFx(Agent targetedAgent, ref FxEnum fxType)
        {
            AbilityFxModule module;

            GetModuleFromAgent(targetedAgent, out module);
            module.StopInGameFxBehaviour(fxType);
        }
    }
}
