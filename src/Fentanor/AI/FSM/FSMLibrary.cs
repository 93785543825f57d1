/*
 * Registers every built-in FSM building block under a slash-separated path. There are three kinds:
 * transition conditions (connections), actions and flavours, and each is passed as one instance to
 * the inherited loader methods. Load runs the three groups in a fixed order: connections, then
 * actions, then flavours. Generic classes are registered once per type argument, and the bracketed
 * suffix on the path names that type, so supporting a new type means adding one line to each
 * matching list.
 */
using Fentanor.AI.FSM.Action;
using Fentanor.AI.FSM.Action.Animation;
using Fentanor.AI.FSM.Action.Control;
using Fentanor.AI.FSM.Action.Data;
using Fentanor.AI.FSM.Action.Locomotion;
using Fentanor.AI.FSM.Action.Locomotion.Engine;
using Fentanor.AI.FSM.Action.Vision;
using Fentanor.AI.FSM.Action.Navigation;
using Fentanor.AI.FSM.Connection.Math.Numeric;
using Fentanor.AI.FSM.Flavour;
using Fentanor.AI.FSM.Flavour.Audition;
using Fentanor.AI.FSM.Flavour.Control;
using Fentanor.AI.FSM.Flavour.Locomotion;
using Fentanor.AI.FSM.Flavour.Message;
using Fentanor.Loader;
using UnityEngine;

namespace Fentanor.AI.FSM
{
    /// <summary>
    /// Only Load is public. Each of the three private helpers calls just one of the inherited
    /// LoadFSMConnection, LoadFSMAction or LoadFSMFlavour methods.
    /// </summary>
    public class FSMLibrary : AbstractFSMLoader
    {
        public override void Load()
        {
            LoadFSMConnections();
            LoadFSMActions();
            LoadFSMFlavour();
        }
        /// <summary>
        /// Flavours are grouped by their first path segment: Animation, Audition, Message,
        /// Locomotion or Control.
        /// </summary>
        private void LoadFSMFlavour()
        {
            LoadFSMFlavour("Animation/Play", new PlayAnimationFSMFlavour());
            LoadFSMFlavour("Animation/Play And Wait", new PlayAndWaitAnimationFSMFlavour());
            LoadFSMFlavour("Animation/Switch Pose", new SwitchPoseAnimationFSMFlavour());
            LoadFSMFlavour("Audition/Play", new PlaySoundFSMFlavour());
            // The same "Message/Read" path is also passed to LoadFSMAction with ReadMailFSMAction,
            // so path strings are not unique across the three kinds.
            LoadFSMFlavour("Message/Read", new ReadMailFSMFlavour());
            LoadFSMFlavour("Locomotion/Look At", new LookAtFSMFlavour());
            // Start and end lock scope form a pair: the first opens a scope and the second closes
            // it.
            LoadFSMFlavour("Control/Start Lock Scope", new StartLockScopeFSMFlavour());
            LoadFSMFlavour("Control/End Lock Scope", new EndLockScopeFSMFlavour());
        }
        /// <summary>
        /// Actions are grouped by their first path segment, and nested segments such as
        /// Locomotion/Engine or Knowledge/AgentSet/Filter add a further level.
        /// </summary>
        private void LoadFSMActions()
        {
            LoadFSMAction("Agent/Destroy", new DestroyAgentFSMAction());
            LoadFSMAction("Agent/Suicide", new SuicideAgentFSMAction());

            // Static and dynamic movement are separate classes in the same Locomotion group, and
            // only the bracketed word in the path tells them apart.
            LoadFSMAction("Locomotion/Move [Static]", new MoveToStaticFsmAction());
            LoadFSMAction("Locomotion/Move [Dynamic]", new MoveToDynamicFSMAction());
            LoadFSMAction("Locomotion/Stop", new StopFSMAction());
            LoadFSMAction("Locomotion/Explore", new ExploreFSMAction());
            // The Engine entries set speeds and factors; "Set Speed Factors" is backed by
            // SetSpeedScaleFSMAction.
            LoadFSMAction("Locomotion/Engine/Set Max Speed", new SetMaxSpeedFSMAction());
            LoadFSMAction("Locomotion/Engine/Set Target Speed", new SetTargetSpeedFSMAction());
            LoadFSMAction("Locomotion/Engine/Set Angular Speed", new SetAngularSpeedFSMAction());
            LoadFSMAction("Locomotion/Engine/Set Speed Factors", new SetSpeedScaleFSMAction());

            LoadFSMAction("Navigation/Follow Path", new FollowWaypointGraphFSMAction());
            LoadFSMAction("Navigation/Defination Navigation", new DefineNavigationSupportFSMAction());

            LoadFSMAction("Vision/Seen Agents", new VisibleAgentsFSMAction());

            // Trigger actions are lock, unlock and toggle, plus one setter for each trigger value
            // type: bool, int and float.
            LoadFSMAction("Animation/Lock Trigger", new LockTriggerFSMAction());
            LoadFSMAction("Animation/Unlock Trigger", new UnlockTriggerFSMAction());
            LoadFSMAction("Animation/Trigger [toggle]", new TriggerFSMAction());
            LoadFSMAction("Animation/Trigger [bool]", new SetBooleanTriggerFSMAction());
            LoadFSMAction("Animation/Trigger [int]", new SetIntTriggerFSMAction());
            LoadFSMAction("Animation/Trigger [float]", new SetFloatTriggerFSMAction());

            // Agent picks follow a pattern. Enemy picks choose by closest, random or visible,
            // while team and job picks choose by first, last, random or visible, and each variant
            // is its own class.
            LoadFSMAction("Knowledge/Agent/Pick [Tag]", new PickAgentByTagFSMAction());
            LoadFSMAction("Knowledge/Agent/Pick [Enemy, Closest]", new PickClosestEnemyFSMAction());
            LoadFSMAction("Knowledge/Agent/Pick [Enemy, Random]", new PickRandomEnemyFSMAction());
            LoadFSMAction("Knowledge/Agent/Pick [Enemy, Visible]", new PickVisibleEnemyFSMAction());

            LoadFSMAction("Knowledge/Agent/Pick [Team, First]", new PickFirstAgentByTeamFSMAction());
            LoadFSMAction("Knowledge/Agent/Pick [Team, Last]", new PickLastAgentByTeamFSMAction());
            LoadFSMAction("Knowledge/Agent/Pick [Team, Random]", new PickRandomAgentByTeamFSMAction());
            LoadFSMAction("Knowledge/Agent/Pick [Team, Visible]", new PickVisibleAgentByTeamFSMAction());

            LoadFSMAction("Knowledge/Agent/Pick [Job, First]", new PickFirstAgentByJobFSMAction());
            LoadFSMAction("Knowledge/Agent/Pick [Job, Last]", new PickLastAgentByJobFSMAction());
            LoadFSMAction("Knowledge/Agent/Pick [Job, Random]", new PickRandomAgentByJobFSMAction());
            LoadFSMAction("Knowledge/Agent/Pick [Job, Visible]", new PickVisibleAgentByJobFSMAction());

            // The generic blackboard writer is instantiated for seven types: Agent, SmartObject,
            // bool, int, float, Vector3 and Vector2. These are the same seven that the Data Exist
            // and Data Missing conditions use.
            LoadFSMAction("Knowledge/Agent Blackboard/Write [Agent]", new WriteDataToAgentBlackboardFSMActionNode<Core.Msa.Agent>());
            LoadFSMAction("Knowledge/Agent Blackboard/Write [SmartObject]", new WriteDataToAgentBlackboardFSMActionNode<Core.Msa.SmartObject>());
            LoadFSMAction("Knowledge/Agent Blackboard/Write [bool]", new WriteDataToAgentBlackboardFSMActionNode<bool>());
            LoadFSMAction("Knowledge/Agent Blackboard/Write [int]", new WriteDataToAgentBlackboardFSMActionNode<int>());
            LoadFSMAction("Knowledge/Agent Blackboard/Write [float]", new WriteDataToAgentBlackboardFSMActionNode<float>());
            LoadFSMAction("Knowledge/Agent Blackboard/Write [Vector3]", new WriteDataToAgentBlackboardFSMActionNode<Vector3>());
            LoadFSMAction("Knowledge/Agent Blackboard/Write [Vector2]", new WriteDataToAgentBlackboardFSMActionNode<Vector2>());

            // Agent-set entries are split into a Filter group (team, job, distance) and a Select
            // group (first, last, random).
            LoadFSMAction("Knowledge/AgentSet/Filter/Filter [Team]", new FilterAgentSetByTeamFSMAction());
            LoadFSMAction("Knowledge/AgentSet/Filter/Filter [Job]", new FilterAgentSetByJobFSMAction());
            LoadFSMAction("Knowledge/AgentSet/Filter/Filter [Distance]", new FilterAgentSetDistanceFSMAction());
            LoadFSMAction("Knowledge/AgentSet/Select/Pick [First]", new PickFirstAgentInAgentSetFSMAction());
            LoadFSMAction("Knowledge/AgentSet/Select/Pick [Last]", new PickLastAgentInAgentSetFSMAction());
            LoadFSMAction("Knowledge/AgentSet/Select/Pick [Random]", new PickRandomAgentInAgentSetFSMAction());

            LoadFSMAction("SmartObject/Use", new UseSmartObjectFSMAction());
            LoadFSMAction("SmartObject/Cease", new CeaseSmartObjectFSMAction());

            // Increment and decrement have one class per numeric type, while Add through Divide
            // below are single non-generic classes.
            LoadFSMAction("Math/Increment [int]", new IncrementIntDataFSMAction());
            LoadFSMAction("Math/Decrement [int]", new DecrementIntDataFSMAction());
            LoadFSMAction("Math/Increment [float]", new IncrementFloatDataFSMAction());
            LoadFSMAction("Math/Decrement [float]", new DecrementFloatDataFSMAction());

            LoadFSMAction("Math/Add", new AddNumericFSMAction());
            LoadFSMAction("Math/Sub", new SubNumericFSMAction());
            LoadFSMAction("Math/Mult", new MultNumericFSMAction());
            LoadFSMAction("Math/Divide", new DivNumericFSMAction());

            // Each Vector3 operation has a second variant: dot and cross add a normalized version,
            // and distance adds a squared one.
            LoadFSMAction("Math/Vector3/Dot", new DotFSMAction());
            LoadFSMAction("Math/Vector3/Dot [Normalized]", new NormalizedDotFSMAction());
            LoadFSMAction("Math/Vector3/Cross", new CrossProductFSMAction());
            LoadFSMAction("Math/Vector3/Cross [Normalized]", new NormalizedCrossProductFSMAction());
            LoadFSMAction("Math/Vector3/Distance", new DistFSMAction());
            LoadFSMAction("Math/Vector3/Square Distance", new SqrDistFSMAction());

            // The wait entries are node classes by name, but they go through the same
            // LoadFSMAction call.
            LoadFSMAction("Wait/Wait [Edge]", new WaitEdgeFSMNode());
            LoadFSMAction("Wait/Wait [Time]", new WaitTimeFSMNode());

            // Mail, Memo and Broadcast are three posting classes. Read is the action counterpart
            // of the Message/Read flavour.
            LoadFSMAction("Message/Mail", new PostMailFSMAction());
            LoadFSMAction("Message/Memo", new PostMemoMailFSMAction());
            LoadFSMAction("Message/Broadcast", new PostBroadcastMailFSMAction());
            LoadFSMAction("Message/Read", new ReadMailFSMAction());

            LoadFSMAction("Control/Stop FSM", new ExecutionStopFSMAction());
        }

        /// <summary>
        /// These are the transition conditions. The Agent, Data, True and False connections return
        /// 1.0 from Evaluate when their condition is met and 0.0 when it is not.
        /// </summary>
        private void LoadFSMConnections()
        {
            // Agent Removed and Agent Exist make the same environment lookup and return opposite
            // scores.
            LoadFSMConnection("Agent/Agent Removed", new Connection.AgentRemovedFSMConnection());
            LoadFSMConnection("Agent/Agent Exist", new Connection.AgentExistFSMConnection());

            LoadFSMConnection("Locomotion/Destination Reached", new Connection.Locomotion.DestinationReachedFSMConnection());

            LoadFSMConnection("Navigation/Has Waypoint Tag", new Connection.Navigation.HasWaypointTagFSMConnection());
            LoadFSMConnection("Navigation/Count Waypoint", new Connection.Navigation.CountWaypointFSMConnection());

            LoadFSMConnection("Vision/See Agent", new Connection.Vision.SeeAgentFSMConnection());
            LoadFSMConnection("Vision/See Agent [Team]", new Connection.Vision.SeeAgentOfTeamFSMConnection());
            LoadFSMConnection("Vision/See Agent [Job]", new Connection.Vision.SeeAgentOfJobFSMConnection());

            // The constant true and false conditions always score 1.0 and 0.0.
            LoadFSMConnection("Math/Logic/true", new Connection.TrueFSMConnection());
            LoadFSMConnection("Math/Logic/false", new Connection.FalseFSMConnection());
            LoadFSMConnection("Math/Logic/Is True?", new Connection.IsTrueFSMConnection());
            LoadFSMConnection("Math/Logic/Is False?", new Connection.IsFalseFSMConnection());
            // Boolean equality reuses the numeric equality classes with bool as the type argument,
            // and is listed under Logic rather than Numeric.
            LoadFSMConnection("Math/Logic/Equal [bool]", new EqualNumericFSMConnection<bool>());
            LoadFSMConnection("Math/Logic/!Equal [bool]", new Connection.Math.Numeric.NonEqualNumericFSMConnection<bool>());

            // Point and agent relation tests come in matching sets of four (in front, behind,
            // left, right), each its own class.
            LoadFSMConnection("Math/Agent - Point/Is Point Infront", new Connection.Math.IsPointInFrontOfAgentFSMConnection());
            LoadFSMConnection("Math/Agent - Point/Is Point Behind", new Connection.Math.IsPointBehindOfAgentFSMConnection());
            LoadFSMConnection("Math/Agent - Point/Is Point On Left", new Connection.Math.IsPointOnAgentLeftFSMConnection());
            LoadFSMConnection("Math/Agent - Point/Is Point On Right", new Connection.Math.IsPointOnAgentRightFSMConnection());

            LoadFSMConnection("Math/Agent - Agent/Is Agent Infront", new Connection.Math.IsAgentInFrontOfAgentFSMConnection());
            LoadFSMConnection("Math/Agent - Agent/Is Agent Behind", new Connection.Math.IsAgentBehindAgentFSMConnection());
            LoadFSMConnection("Math/Agent - Agent/Is Agent On Left", new Connection.Math.IsAgentOnAgentLeftFSMConnection());
            LoadFSMConnection("Math/Agent - Agent/Is Agent On Right", new Connection.Math.IsAgentOnAgentRightFSMConnection());

            // Numeric comparisons cover less than, equal, not equal and greater than, each
            // instantiated once for int and once for float.
            LoadFSMConnection("Math/Numeric/Less Than [int]", new LessThanNumericFSMConnection<int>());
            LoadFSMConnection("Math/Numeric/Equal [int]", new EqualNumericFSMConnection<int>());
            LoadFSMConnection("Math/Numeric/!Equal [int]", new Connection.Math.Numeric.NonEqualNumericFSMConnection<int>());
            LoadFSMConnection("Math/Numeric/Greater Than [int]", new GreaterNumericFSMConnection<int>());
            LoadFSMConnection("Math/Numeric/Less Than [float]", new LessThanNumericFSMConnection<float>());
            LoadFSMConnection("Math/Numeric/Equal [float]", new EqualNumericFSMConnection<float>());
            LoadFSMConnection("Math/Numeric/!Equal [float]", new Connection.Math.Numeric.NonEqualNumericFSMConnection<float>());
            LoadFSMConnection("Math/Numeric/Greater Than [float]", new GreaterNumericFSMConnection<float>());

            // Data Exist scores 1.0 when the symbol holds a non-null value of the bracketed type.
            // For bool, int, float and the vector types the null test never fails.
            LoadFSMConnection("Knowledge/Data Exist [Agent]", new Connection.DataExistFSMConnection<Core.Msa.Agent>());
            LoadFSMConnection("Knowledge/Data Exist [SmartObject]", new Connection.DataExistFSMConnection<Core.Msa.SmartObject>());
            LoadFSMConnection("Knowledge/Data Exist [bool]", new Connection.DataExistFSMConnection<bool>());
            LoadFSMConnection("Knowledge/Data Exist [int]", new Connection.DataExistFSMConnection<int>());
            LoadFSMConnection("Knowledge/Data Exist [float]", new Connection.DataExistFSMConnection<float>());
            LoadFSMConnection("Knowledge/Data Exist [Vector3]", new Connection.DataExistFSMConnection<Vector3>());
            LoadFSMConnection("Knowledge/Data Exist [Vector2]", new Connection.DataExistFSMConnection<Vector2>());

            // Data Missing returns the opposite score for the same seven types.
            LoadFSMConnection("Knowledge/Data Missing [Agent]", new Connection.DataMissingFSMConnection<Core.Msa.Agent>());
            LoadFSMConnection("Knowledge/Data Missing [SmartObject]", new Connection.DataMissingFSMConnection<Core.Msa.SmartObject>());
            LoadFSMConnection("Knowledge/Data Missing [bool]", new Connection.DataMissingFSMConnection<bool>());
            LoadFSMConnection("Knowledge/Data Missing [int]", new Connection.DataMissingFSMConnection<int>());
            LoadFSMConnection("Knowledge/Data Missing [float]", new Connection.DataMissingFSMConnection<float>());
            LoadFSMConnection("Knowledge/Data Missing [Vector3]", new Connection.DataMissingFSMConnection<Vector3>());
            LoadFSMConnection("Knowledge/Data Missing [Vector2]", new Connection.DataMissingFSMConnection<Vector2>());

            // Time Spent is the only entry in the Time group.
            LoadFSMConnection("Time/Time Spent", new Connection.Time.SpentTimeFSMConnection());

            // Has Mail and !Has Mail are separate classes; the "!" prefix marks the negated
            // condition, as it does for !Equal.
            LoadFSMConnection("Message/Has Mail", new Connection.Message.HasMailFSMConnection());
            LoadFSMConnection("Message/!Has Mail", new Connection.Message.NotHasMailFSMConnection());
        }
    }
}
