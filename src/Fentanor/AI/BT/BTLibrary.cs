/*
 * Registers the behaviour tree actions and decorators listed in Load. Each one is a
 * slash-separated path string plus a single prototype instance, passed to LoadBTAction or
 * LoadBTDecorator. Every node class in this document implements Clone by returning a new instance
 * of its own type, so copies start with empty per-agent dictionaries rather than the prototype's.
 * Entries are grouped by path prefix: structure, locomotion, animation, smart objects, archetype
 * tags, symbols per value type, math, scene and decorators. Making a node available here takes one
 * call with its path.
 */
using System;
using Fentanor.AI.BT.Action;
using Fentanor.AI.BT.Action.Locomotion;
using Fentanor.AI.BT.Action.Math.Calculation;
using Fentanor.AI.BT.Action.Math.Compare;
using Fentanor.AI.BT.Action.Math.Distance;
using Fentanor.AI.BT.Action.SymbolAction;
using Fentanor.AI.BT.Action.Symbol;
using Fentanor.AI.BT.Decorator.Positioning;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.Loader;
using Fentanor.AI.BT.Action.Animation;
using Fentanor.AI.BT.Action.Structure;
using Fentanor.AI.BT.Decorator.Animation;

namespace Fentanor.AI.BT
{
    /// <summary>
    /// As this loader is only called once in the configuration and this configuration cannot be modified
    /// We will consider this loader as part of the engine. 
    /// 
    /// </summary>
    public class BTLibrary : AbstractBTLoader
    {
        /// <summary>
        /// BTLibrary Default Loader
        /// </summary>
        public override void Load()
        {
            /*
			* Load and declare here all actions your framework needs. 
			*/
            /**
			* Structure Nodes
			*/
            LoadBTAction("Structure/Break", new BreakActionNode());
            // Wait starts a timer from float parameter 0 in the agent's environment and completes
            // once that timer stops running; an interrupt stops the timer.
            LoadBTAction("Structure/Wait", new WaitActionNode());
            LoadBTAction("Structure/Pause Evaluation", new PauseEvaluationActionNode());
            // Failure does nothing in Start or Step and calls Fail from Complete while still
            // returning true.
            LoadBTAction("Structure/State/Failure", new FailureActionNode());
            LoadBTAction("Structure/State/Success", new SuccessActionNode());
            LoadBTAction("Structure/Print", new PrintActionNode());

            /**
			 * Locomotion Nodes
			 */
            LoadBTAction("Locomotion/Move To [Static]", new MoveStaticActionNode());
            LoadBTAction("Locomotion/Move To [Dynamic]", new MoveDynamicActionNode());
            LoadBTAction("Locomotion/Stop", new StopActionNode());

            /**
             * Animation Nodes
             */
            LoadBTAction("Animation/Play/Set Trigger [Trigger]", new PlayAnimationTriggerActionNode());
            // The bracketed suffix names the value type or variant, so the four Set Trigger
            // actions differ only in that suffix and in their class.
            LoadBTAction("Animation/Play/Set Trigger [Int]", new PlayAnimationIntTriggerActionNode());
            LoadBTAction("Animation/Play/Set Trigger [Float]", new PlayAnimationFloatTriggerActionNode());
            LoadBTAction("Animation/Play/Set Trigger [Boolean]", new PlayAnimationBoolTriggerActionNode());
            LoadBTAction("Animation/Wait Animation State", new WaitAnimationStateActionNode());
            LoadBTAction("Animation/Wait Animation Clip", new WaitAnimationClipActionNode());

            /**
			 * SmartObject Nodes
			 */
            LoadBTAction("SmartObject/Use", new UseSmartObjectBehaviourNode());
            LoadBTAction("SmartObject/Cease", new CeaseSmartObjectBehaviourNode());
            LoadBTAction("SmartObject/Has Smart Object", new HasSmartObjectBehaviourNode());

            /**
			 * Archetype Nodes
			 */
            LoadBTAction("Archetype/Add Tag", new AddTagActionNode());
            // Add Tag puts its string parameter on the target's archetype module and takes it off
            // again when interrupted or terminated, while Remove Tag removes it with nothing to
            // undo it. Both fall back to the running agent when no target Agent is given.
            LoadBTAction("Archetype/Remove Tag", new RemoveTagActionNode());
            // Is Tag Added takes the Agent first and the tag second, the reverse order of Add Tag
            // and Remove Tag.
            LoadBTAction("Archetype/Is Tag Added [Agent]", new CheckAgentHasTagActionNode());
            LoadBTAction("Archetype/Add Tag To AgentSet", new AddTagAgentSetActionNode());
            // The AgentSet removal reads the set from parameter 1 and the tag from parameter 0. It
            // fails for members that were not in the set when it started.
            LoadBTAction("Archetype/Remove Tag To AgentSet", new RemoveTagAgentSetActionNode());

            /**
			 * Symbol Agent
			 */
            LoadBTAction("Symbol/Agent/Is Symbol Defined [Agent]", new CheckAgentSymbolExistActionNode());
            // Each Write Symbol entry is its own instance of the generic WriteSymbolBehaviourNode,
            // and the type argument chooses which symbol type it writes.
            LoadBTAction("Symbol/Agent/Write Symbol [Agent]", new WriteSymbolBehaviourNode<Agent>());
            LoadBTAction("Symbol/Agent/Compare [Agent]", new CompareAgentActionNode());
            // Find Agent asks the environment for an agent with the tag in parameter 0. It writes
            // that agent to output symbol 0 in Complete, and fails when no agent was found.
            LoadBTAction("Symbol/Agent/Find/Find Agent [Tag]", new FindAgentByTagActionNode());
            LoadBTAction("Symbol/Agent/Find/Pick In AgentSet [First]", new SelectFirstAgentInAgentSetActionNode());
            LoadBTAction("Symbol/Agent/Find/Pick In AgentSet [Last]", new SelectLastAgentInAgentSetActionNode());
            LoadBTAction("Symbol/Agent/Find/Pick In AgentSet [Random]", new SelectRandomAgentInAgentListActionNode());

            /**
			 * Symbol AgentSet
			 */
            LoadBTAction("Symbol/AgentSet/Is Symbol Defined [AgentSet]", new CheckAgentSetSymbolExistActionNode());
            LoadBTAction("Symbol/AgentSet/Write Symbol [AgentSet]", new WriteSymbolBehaviourNode<AgentSet>());
            LoadBTAction("Symbol/AgentSet/Find/Fill AgentSet [All]", new FillAgentSetWithAllActionNode());
            LoadBTAction("Symbol/AgentSet/Find/Fill AgentSet [Enemies]", new FillAgentSetWithEnemyActionNode());
            LoadBTAction("Symbol/AgentSet/Find/Fill AgentSet [Allies]", new FillAgentSetWithAlliesActionNode());
            LoadBTAction("Symbol/AgentSet/Find/Fill AgentSet [Team]", new FillAgentSetWithTeamActionNode());
            LoadBTAction("Symbol/AgentSet/Find/Fill AgentSet [Job]", new FillAgentSetWithJobActionNode());
            LoadBTAction("Symbol/AgentSet/Find/Fill AgentSet [Visible]", new FillAgentSetWithVisibleActionNode());
            LoadBTAction("Symbol/AgentSet/Find/Fill AgentSet [Agent]", new FillAgentSetWithAgentActionNode());
            LoadBTAction("Symbol/AgentSet/Find/Fill AgentSet [Two AgentSet]", new FillAgentSetWithTwoAgentSetNode());
            LoadBTAction("Symbol/AgentSet/Filter/Filter AgentSet [Circle Shape]", new FilterAgentSetByCircleShapeActionNode());
            LoadBTAction("Symbol/AgentSet/Filter/Filter AgentSet [Rectangle Shape]", new FilterAgentSetByRectangleShapeActionNode());
            LoadBTAction("Symbol/AgentSet/Filter/Filter AgentSet [Cone Shape]", new FilterAgentSetByConeShapeActionNode());
            LoadBTAction("Symbol/AgentSet/Filter/Filter AgentSet [Job]", new FilterAgentSetByJobActionNode());
            LoadBTAction("Symbol/AgentSet/Filter/Filter AgentSet [Team]", new FilterAgentSetByTeamActionNode());
            LoadBTAction("Symbol/AgentSet/Order/Order AgentSet [Distance]", new OrderAgentSetByDistanceActionNode());
            LoadBTAction("Symbol/AgentSet/Remove/Remove Agent in AgentSet [First]", new RemoveFirstAgentInAgentSetActionNode());
            LoadBTAction("Symbol/AgentSet/Remove/Remove Agent in AgentSet [Last]", new RemoveLastAgentInAgentSetActionNode());

            /**
			 * Symbol Boolean
			 */
            LoadBTAction("Symbol/Boolean/Write Symbol [bool]", new WriteSymbolBehaviourNode<bool>());

            /**
			* Symbol Float
			*/
            LoadBTAction("Symbol/Float/Write Symbol [Float]", new WriteSymbolBehaviourNode<float>());

            /**
			* Symbol Int
			*/
            LoadBTAction("Symbol/Int/Write Symbol [Int]", new WriteSymbolBehaviourNode<int>());

            /**
			* Symbol String
			*/
            LoadBTAction("Symbol/String/Write Symbol [string]", new WriteSymbolBehaviourNode<string>());

            /**
			* Symbol Vector3
			*/
            LoadBTAction("Symbol/Vector3/Write Symbol [Vector3]", new WriteSymbolBehaviourNode<UnityEngine.Vector3>());

            /**
			* Symbol Vector2
			*/
            LoadBTAction("Symbol/Vector2/Write Symbol [Vector2]", new WriteSymbolBehaviourNode<UnityEngine.Vector2>());

            /**
			* Symbol Quaternion
			*/
            LoadBTAction("Symbol/Quaternion/Write Symbol [Quaternion]", new WriteSymbolBehaviourNode<UnityEngine.Quaternion>());

            /**
            * Symbol SmartObject Nodes
            */
            LoadBTAction("Symbol/SmartObject/Is Symbol Defined [SmartObject]", new CheckSmartObjectSymbolExistActionNode());
            LoadBTAction("Symbol/SmartObject/Write Symbol [SmartObject]", new WriteSymbolBehaviourNode<SmartObject>());


            // These two range pickers are registered after the SmartObject entries, but their
            // paths put them in the Symbol/AgentSet/Find folder beside the other pickers.
            LoadBTAction("Symbol/AgentSet/Find/Pick In AgentSet [Firsts Range]", new SelectFirstsAgentsInAgentSetActionNode());
            LoadBTAction("Symbol/AgentSet/Find/Pick In AgentSet [Lasts Range]", new SelectLastsAgentsInAgentSetActionNode());

            /**
			 * Math Distance
			 */
            LoadBTAction("Math/Distance/Distance [Agent, Agent]", new ComputeDistanceBetweenAgentsActionNode());
            LoadBTAction("Math/Distance/Distance [Agent, SmartObject]", new ComputeDistanceBetweenAgentAndSmartObjectActionNode());
            LoadBTAction("Math/Distance/Distance [SmartObject, SmartObject]", new ComputeDistanceBetweenSmartObjectsActionNode());

            /**
			 * Math Compare
			 */
            LoadBTAction("Math/Compare/Is Less Than [Float]", new IsLessThanFloatActionNode());
            // Compare nodes exist per value type: float and int each get less, greater and equal,
            // while boolean gets only equal.
            LoadBTAction("Math/Compare/Is Greater Than [Float]", new IsGreaterThanFloatActionNode());
            LoadBTAction("Math/Compare/Is Equal [Float]", new IsEqualFloatActionNode());
            LoadBTAction("Math/Compare/Is Less Than [Int]", new IsLessThanIntActionNode());
            LoadBTAction("Math/Compare/Is Greater Than [Int]", new IsGreaterThanIntActionNode());
            LoadBTAction("Math/Compare/Is Equal [Int]", new IsEqualIntActionNode());
            LoadBTAction("Math/Compare/Is Equal [Boolean]", new IsEqualBoolActionNode());

            /**
			* Math Calculation
			*/
            LoadBTAction("Math/Calculation/Addition", new AdditionActionNode());
            LoadBTAction("Math/Calculation/Subtraction", new SubtractionActionNode());
            LoadBTAction("Math/Calculation/Division", new DivisionActionNode());
            LoadBTAction("Math/Calculation/Multiply", new MultiplyActionNode());
            LoadBTAction("Math/Calculation/Clamp", new ClampActionNode());

            /**
			 * Structure Nodes
			 */
            LoadBTAction("Scene/Create Agent [Resources]", new CreateAgentActionNode());
            LoadBTAction("Scene/Remove Agent", new DestroyAgentActionNode());

            /**
			 * Decorators List
			 */
            LoadBTDecorator("Positioning/Target In Range", new TargetInRangeNodeDecorator());
            // Target Out Range inherits Target In Range and negates its IsInterrupt result. In
            // Range stores the squared range, so a range of 5 becomes 25. A target 3 away gives 9
            // < 25, so In interrupts and Out does not. A target exactly 5 away gives 25 < 25,
            // which is false, so only Out interrupts. Out also interrupts for a null target and
            // never when the target is the agent itself.
            LoadBTDecorator("Positioning/Target Out Range", new TargetOutRangeNodeDecorator());

            /**
             * Animation Decorators List
             */
            LoadBTDecorator("Animation/Set Trigger [Trigger]", new PlayTriggerAnimationNodeDecorator());
            // These decorator paths start with Animation like the action paths but go to
            // LoadBTDecorator. Each variant sets a trigger, integer, float or boolean on the
            // running agent's animation module once, in Initialize, and never interrupts.
            LoadBTDecorator("Animation/Set Trigger [Int]", new PlayTriggerIntAnimationNodeDecorator());
            LoadBTDecorator("Animation/Set Trigger [Float]", new PlayTriggerFloatAnimationNodeDecorator());
            LoadBTDecorator("Animation/Set Trigger [Boolean]", new PlayTriggerBoolAnimationNodeDecorator());
        }

    }
}
