/*
 * Builds a SmartObject from inspector settings in Start, optionally registers it with the
 * environment on environmentLayerId, then raises smartObjectCreated with it. CreateSmartObject
 * copies blackboard entries into the object's data through reflection and adds components by the
 * flags in components. The Archetype flag takes brain, behaviour and FSM from a parsed archetype
 * and takes precedence over the separate Fsm and Behaviour flags, which otherwise build their own
 * brains from the proxies. Each FSM, behaviour tree or archetype name is parsed only when its
 * Marker registers it.
 */
using UnityEngine;
using Fentanor.Collection;
using Fentanor.AI.Controller;

using System.Reflection;
using System.Linq;
using Signal;
using Fentanor.AI.Core.Msa;
using Fentanor.Enum;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.SmartObjectComponent;
using Fentanor.Parser;


namespace Fentanor.AI.Controller
{
    public class SmartObjectController : MonoBehaviour
    {

        /// <summary>
        /// Values are single bits, so several components can be requested at once by combining
        /// them.
        /// </summary>
        public enum ComponentsEnum
        {
            Animation = 1 << 0,
            Audition = 1 << 1,
            Fsm = 1 << 2,
            Behaviour = 1 << 3,
            Archetype = 1 << 4
        }

        public string layer = "";

        public float radius = 0.5f;

        public ComponentsEnum components = 0;
        /// <summary>
        /// A non-empty key is also registered as an environment tag in Start.
        /// </summary>
        public string key = "";
        public bool includeInEnvironment = false;

        public bool staticInEnvironment = false;

        public AnimationOverwritter animationOverwritter = new AnimationOverwritter();

        public BlackboardRawDataCollection blackboardData = new BlackboardRawDataCollection();

        public FSMProxy fsmOverwritter = new FSMProxy();

        public BehaviourTreeProxy behaviourOverwritter = new BehaviourTreeProxy();

        public Vector3 offset = new Vector3();

        public ArchetypeProxy archetypeProxy = new ArchetypeProxy();


        public SoundOverwritter soundOverwritter = new SoundOverwritter();

        [HideInInspector]
        public int environmentLayerId = 0;


        public SmartObject smartObject { get { return _smartObject; } }
        public Signal<SmartObject> smartObjectCreated { get { return _smartObjectCreated; } }

        private Fentanor.AI.Core.Msa.Environment _environment = null;
        private SmartObject _smartObject = null;
        private Signal<SmartObject> _smartObjectCreated = new Signal<SmartObject>();


        // Use this for initialization
        public void Start()
        {
            _smartObject = CreateSmartObject();


            if (includeInEnvironment)
            {
                _environment = EnvironmentManager.instance.GetEnvironment(environmentLayerId);


                // Without a matching environment the object is still created and the signal still
                // fires.
                if (_environment != null)
                {
                    _environment.AddSmartObject(_smartObject);

                    if (key != string.Empty)
                        _environment.SetTag(key, _smartObject);
                }
            }


            // Raised after environment registration, so listeners such as
            // PostSmartObjectCreationController see the object already added when an environment
            // was found.
            _smartObjectCreated.Execute(_smartObject);
        }

        public SmartObject CreateSmartObject()
        {

            SmartObject so = new SmartObject(name, layer, radius, gameObject, offset, key);
            // Reflection closes the generic DataContainer.Set over each entry's runtime type, the
            // same way AbstractPathController.BuildGraph does.
            var methodtoInvoke = typeof(Fentanor.Collection.DataContainer).GetMethod("Set");

            var blackboardRawDataType = typeof(Fentanor.AI.Core.Msa.Module.BlackboardRawData);




            if (blackboardData.rawList.Count > 0)
            {
                for (int j = blackboardData.rawList.Count, jk = 0; jk < j; jk++)
                {
                    var dataRaw = blackboardData.rawList[jk];
                    var typeId = dataRaw.typeId;
                    var type = BlackboardRawData.types[typeId];

                    // Ids up to basicType read the BlackboardRawData field named from the type
                    // name plus "Value"; higher ids index customData, so id basicType+2 reads
                    // customData[1].
                    if (typeId <= BlackboardRawData.basicType)
                    {

                        methodtoInvoke.MakeGenericMethod(new System.Type[] { type })
                            .Invoke(so.data,
                                    new object[] {
                                    dataRaw.key,
                                    blackboardRawDataType.GetField( type.Name + "Value" ).GetValue( dataRaw )
                            });
                    }
                    else
                    {


                        var args = new object[] { dataRaw.key, dataRaw.customData[typeId - BlackboardRawData.basicType - 1] };

                        methodtoInvoke.MakeGenericMethod(new System.Type[] { type })
                            .Invoke(so.data, args);
                    }
                }
            }




            if ((components & ComponentsEnum.Animation) != 0)
            {



                so.AddComponent(new AnimationSmartObjectComponent(animationOverwritter));

            }

            if ((components & ComponentsEnum.Archetype) != 0)
            {

                // Register returning true triggers the parse; when it returns false the archetype
                // is taken from Provider without parsing again.
                if (Marker<MarkerKeyEnum, string>.GetInstance(MarkerKeyEnum.ARCHETYPE).Register(archetypeProxy.archetype))
                    ArchetypeParser.Parse(archetypeProxy.archetype);


                var archetype = Provider<Fentanor.Type.Archetype>.instance.Get(archetypeProxy.archetype);
               
                // The behaviour and FSM components share this one brain.
                BehaviourBrain brain = archetype.brain;

                so.AddComponent(new BehaviourSmartObjectComponent(brain));
                so.AddComponent(new FsmSmartObjectComponent(brain));
                so.AddComponent(new ArchetypeSmartObjectComponent(archetype));

            }
            else
            {

                if ((components & ComponentsEnum.Fsm) != 0)
                {
                    var brain = new BehaviourBrain();



                    // The key and launchAtStart lists are read at the same index, so they need at
                    // least as many entries as fsm.
                    var icount = fsmOverwritter.fsm.Count;
                    var i = 0;
                    while (i < icount)
                    {
                        var fsm = fsmOverwritter.fsm[i];

                        // Empty names are skipped, but the index still advances so the three lists
                        // stay aligned.
                        if (fsm != string.Empty)
                        {
                            if (Marker<MarkerKeyEnum, string>.GetInstance(MarkerKeyEnum.FSM_TO_PARSE).Register(fsm))
                                FSMParser.Parse(fsm);

                            brain.fsmBehaviours.Add(new BehaviourBrain.FsmBehaviour()
                            {
                                fsmKey = fsmOverwritter.key[i],
                                graph = Provider<Fentanor.AI.Core.Msa.Module.FSM.FSMGraph>.instance.Get(fsm),
                                launchAtStart = fsmOverwritter.launchAtStart[i]
                            });
                        }

                        ++i;
                    }
                    so.AddComponent(new FsmSmartObjectComponent(brain));
                }

                if ((components & ComponentsEnum.Behaviour) != 0)
                {
                    // A separate brain from the FSM one, holding only behaviour trees.
                    var brain = new BehaviourBrain();

                    var icount = behaviourOverwritter.bt.Count;
                    var i = 0;

                    while (i < icount)
                    {
                        var bt = behaviourOverwritter.bt[i];

                        if (bt != string.Empty)
                        {
                            if (Marker<MarkerKeyEnum, string>.GetInstance(MarkerKeyEnum.BT).Register(bt))
                                BehaviourParser.Parse(bt);

                            brain.btBehaviours.Add(new BehaviourBrain.BtBehaviour()
                            {
                                btKey = behaviourOverwritter.key[i],
                                tree = Provider<Fentanor.AI.Core.Msa.Module.BehaviourTree>.instance.Get(bt),
                                launchAtStart = behaviourOverwritter.launchAtStart[i]
                            });
                        }

                        ++i;
                    }

                    so.AddComponent(new BehaviourSmartObjectComponent(brain));
                }
            }

            // Set after all components have been added.
            so.isStatic = staticInEnvironment;


            return so;
        }
    }
}
