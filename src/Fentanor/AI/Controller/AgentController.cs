/*
 * Builds an Agent from Inspector data when the component starts and ties it to the Environment
 * registered for environmentLayerId. Start looks up the environment. When the Blackboard flag is
 * set, it fills a DataContainer from the blackboard raw data. It then calls CreateAgent, which
 * adds one module per flag set in modules and adds the agent to the environment. Start applies the
 * optional job and team, fires agentCreated with the agent and disposes that signal. OnDestroy
 * removes the agent from its environment.
 */
using UnityEngine;

using System.Reflection;

using Fentanor.AI.Core;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;

using Fentanor.Type;
using Fentanor.Collection;
using Fentanor.Enum;
using Fentanor.Parser;

using FentanorCore.AI.Core.Msa.Module.Physics;
using Signal;

namespace Fentanor.AI.Controller
{
    /// <summary>
    /// AgentController is a C# API access wrapper for the creation of the agent.
    /// The only logic it has is the creation of the Agent in itself.
    /// Most of the components are serialized in the Inspector.
    /// </summary>
    [AddComponentMenu("Fentanor/Agent/AgentController")]
    public sealed class AgentController : MonoBehaviour
    {
        /// <summary>
        /// Bit flags combined in the modules field. Each value is a distinct power of two, so
        /// declaration order does not matter; for example, Body | Vision | Blackboard is 1 + 4 + 32
        /// = 37.
        /// </summary>
        public enum ModulesEnum
        {
            Body = 1,
            Locomotion = 2,
            Navigation = 64,
            Vision = 4,
            Audition = 8,
            Animation = 16,
            Blackboard = 32,
            Behaviour = 128,
            Activation = 256,
            FSM = 512,
            Archetype = 1024,
            Particles = 2048,
            Contact = 4096,
            Physics = 8192,
            SmartObject = 16384
        }

        public Body body = new Body();

        public Vision vision = new Vision();

        public Engine engine = new Engine();

        public SmartObjectInteractor interactor = new SmartObjectInteractor();

        public Audition audition = new Audition();

        public AnimationCollection animations = new AnimationCollection();

        public Gps gps = new Gps();

        public BlackboardRawDataCollection blackboardData = new BlackboardRawDataCollection();

        public BehaviourTreeProxy behaviour = new BehaviourTreeProxy();

        public Activation activation = new Activation();

        public Particles particles = new Particles();

        public Contact contact = new Contact();

        public FSMProxy fsm = new FSMProxy();

        public PhysicalBody physicalBody = new PhysicalBody();

        public ArchetypeProxy tagCard = new ArchetypeProxy();

        /// <summary>
        /// Zero selects no module, so the agent gets only its Actor and is still added to the
        /// environment.
        /// </summary>
        public ModulesEnum modules = 0;

        /// <summary>
        /// When empty, the agent is not tagged; otherwise this value is the key passed to SetTag.
        /// </summary>
        public string agentKey = "";

        /// <summary>
        /// One-based index into the environment's jobs; zero means no job, and a value above the
        /// environment's job count is ignored.
        /// </summary>
        [HideInInspector]
        public int jobIndex = 0;

        /// <summary>
        /// One-based index into the environment's teams, with the same zero and upper-bound rules
        /// as jobIndex.
        /// </summary>
        [HideInInspector]
        public int teamIndex = 0;

        /// <summary>
        /// Layer id used to fetch the environment from EnvironmentManager; EnvironmentController
        /// registers its environment under its own game object's layer.
        /// </summary>
        [HideInInspector]
        public int environmentLayerId = 0;

        /// <summary>
        /// Built in Start only when the Blackboard flag is set, then handed to the BlackboardModule
        /// in CreateAgent.
        /// </summary>
        private DataContainer _dataContainer = null;

        private Agent _agent = null;

        private Environment _environment = null;

        /// <summary>
        /// Fired once at the end of Start and then disposed, so listeners must bind before that.
        /// PostAgentCreationController checks agent first in case it starts later.
        /// </summary>
        private Signal<Agent> _agentCreated = new Signal<Agent>();

        public Signal<Agent> agentCreated
        {
            get
            {
                return _agentCreated;
            }
        }

        public Agent agent
        {
            get
            {
                return _agent;
            }
        }

        public void Start()
        {
            // If no environment is registered for the layer, Start returns here: no agent is
            // created and agentCreated never fires.
            _environment = EnvironmentManager.instance.GetEnvironment(environmentLayerId);
            if (_environment == null) return;

            if ((modules & ModulesEnum.Blackboard) != 0)
            {
                _dataContainer = new DataContainer();
                // Set is generic, so it is found by reflection and closed over each entry's
                // runtime type with MakeGenericMethod.
                MethodInfo set = typeof(DataContainer).GetMethod("Set");
                System.Type type = typeof(BlackboardRawData);

                var lstBlackboardRawData = blackboardData.rawList;
                int numMax = lstBlackboardRawData.Count;
                for (int index = 0; index < numMax; index++)
                {
                    var data = lstBlackboardRawData[index];
                    int typeId = data.typeId;
                    // typeId indexes BlackboardRawData.types and also decides where the value is
                    // stored.
                    var t = BlackboardRawData.types[typeId];

                    // Ids up to basicType read the BlackboardRawData field named after the type's
                    // Name plus Value. Higher ids read customData, shifted so the first custom id
                    // maps to slot 0; with basicType 5, typeId 7 reads customData[1].
                    if (typeId <= BlackboardRawData.basicType) set.MakeGenericMethod(t).Invoke(_dataContainer, new object[] { data.key, type.GetField(t.Name + "Value").GetValue(data) });
                    else set.MakeGenericMethod(t).Invoke(_dataContainer, new object[] { data.key, data.customData[typeId - BlackboardRawData.basicType - 1] });
                }
            }

            // CreateAgent runs after the container is filled, so the BlackboardModule receives the
            // loaded values.
            _agent = CreateAgent(_environment);
            // The check keeps jobIndex within 1..NumJobs, and one is subtracted for the zero-based
            // lookup: jobIndex 2 with three jobs applies the job at index 1.
            if (jobIndex != 0 && !(_environment.NumJobs() < jobIndex)) _environment.GetJobByIndex(jobIndex - 1).Apply(_agent);
            if (teamIndex != 0 && !(_environment.NumTeams() < teamIndex)) _environment.GetTeamByIndex(teamIndex - 1).Add(_agent);
            _agentCreated.Execute(_agent);
            // Disposed right after the single Execute, since Start creates the agent only once.
            _agentCreated.Dispose();
        }

        /// <summary>
        /// Public, so an agent can be built against any environment. It reads the serialized fields
        /// and the current transform, and uses _dataContainer only as Start left it.
        /// </summary>
        public Agent CreateAgent(Environment environment)
        {
            var agent = new Agent();
            agent.actor = new Actor(gameObject);

            // The body starts from the game object's position and rotation at the moment of
            // creation.
            if ((modules & ModulesEnum.Body) != 0) agent.AddModule<BodyModule>(new BodyModule(transform.position, transform.rotation, body));

            if ((modules & ModulesEnum.Locomotion) != 0) agent.AddModule<LocomotionModule>(new LocomotionModule(engine));

            if ((modules & ModulesEnum.Audition) != 0) agent.AddModule<AuditionModule>(new AuditionModule(audition));

            // _dataContainer is still null here unless Start built it first.
            if ((modules & ModulesEnum.Blackboard) != 0) agent.AddModule<BlackboardModule>(new BlackboardModule(_dataContainer));

            if ((modules & ModulesEnum.Vision) != 0) agent.AddModule<VisionModule>(new VisionModule(vision));

            if ((modules & ModulesEnum.Animation) != 0) agent.AddModule<AnimationModule>(new AnimationModule(animations));

            if ((modules & ModulesEnum.Navigation) != 0) agent.AddModule<NavigationModule>(new NavigationModule(gps));

            if ((modules & ModulesEnum.Activation) != 0) agent.AddModule<ActivationModule>(new ActivationModule(activation));

            if ((modules & ModulesEnum.Physics) != 0) agent.AddModule<PhysicsModule>(new PhysicsModule(physicalBody));

            if ((modules & ModulesEnum.SmartObject) != 0) agent.AddModule<SmartObjectModule>(new SmartObjectModule(interactor));                

            // The Archetype flag takes precedence: when it is set, the Behaviour and FSM flags are
            // not read, and one BehaviourBrain is shared by the FsmModule and the BehaviourModule.
            if ((modules & ModulesEnum.Archetype) != 0)
            {
                // The archetype is parsed only when Register returns true for its name; the
                // ArchetypeModule then fetches the result from Provider under that same name.
                if (Marker<MarkerKeyEnum, string>.GetInstance(MarkerKeyEnum.ARCHETYPE).Register(tagCard.archetype)) ArchetypeParser.Parse(tagCard.archetype);

                var brain = new BehaviourBrain();
                agent.AddModule<FsmModule>(new FsmModule(brain));
                agent.AddModule<BehaviourModule>(new BehaviourModule(brain));
                agent.AddModule<Fentanor.AI.Core.Msa.Module.Tag.ArchetypeModule>(new Fentanor.AI.Core.Msa.Module.Tag.ArchetypeModule(Provider<Archetype>.instance.Get(tagCard.archetype)));
            }
            else
            {
                if ((modules & ModulesEnum.Behaviour) != 0)
                {
                    var nb = behaviour.bt.Count;
                    var brain = new BehaviourBrain();
                    for (int index = 0; index < nb; index++)
                    {
                        string btName = behaviour.bt[index];
                        // Empty names are skipped while index still advances, so key and
                        // launchAtStart stay aligned with bt by position.
                        if (btName == string.Empty) continue;

                        if (Marker<MarkerKeyEnum, string>.GetInstance(MarkerKeyEnum.BT).Register(btName)) BehaviourParser.Parse(btName);
                        // key and launchAtStart are read at the same index as bt, so both lists
                        // must be at least as long as bt.
                        brain.btBehaviours.Add(new BehaviourBrain.BtBehaviour() { btKey = behaviour.key[index], tree = Provider<BehaviourTree>.instance.Get(btName), launchAtStart = behaviour.launchAtStart[index] });
                    }

                    agent.AddModule<BehaviourModule>(new BehaviourModule(brain));
                }

                if ((modules & ModulesEnum.FSM) != 0)
                {
                    var nb = fsm.fsm.Count;
                    var brain = new BehaviourBrain();
                    for (int index = 0; index < nb; index++)
                    {
                        string fsmName = fsm.fsm[index];
                        if (fsmName == string.Empty) continue;

                        // Uses the same parse gate as behaviour trees, under the FSM_TO_PARSE
                        // marker key.
                        if (Marker<MarkerKeyEnum, string>.GetInstance(MarkerKeyEnum.FSM_TO_PARSE).Register(fsmName)) FSMParser.Parse(fsmName);
                        brain.fsmBehaviours.Add(new BehaviourBrain.FsmBehaviour() { fsmKey = fsm.key[index], graph = Provider<Fentanor.AI.Core.Msa.Module.FSM.FSMGraph>.instance.Get(fsmName), launchAtStart = fsm.launchAtStart[index] });
                    }

                    agent.AddModule<FsmModule>(new FsmModule(brain));
                } 
            }

            if ((modules & ModulesEnum.Particles) != 0) agent.AddModule<ParticlesModule>(new ParticlesModule(particles));

            if ((modules & ModulesEnum.Contact) != 0) agent.AddModule<TouchModule>(new TouchModule(contact));

            if (agentKey != "" && agentKey != string.Empty) environment.SetTag(agentKey, agent);

            // The agent joins the environment only after every selected module is attached.
            environment.AddAgent(agent);

            return agent;
        }

        public void OnDestroy()
        {
            _agentCreated.Dispose();
            // The guard covers a Start that returned before creating an agent, and an agent that
            // has already left the environment.
            if (_environment != null && _agent != null && _environment.HasAgent(_agent)) _environment.RemoveAgent(_agent);
        }
    }
}
