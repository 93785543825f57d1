/*
 * Creates the Environment for this game object's layer in Awake. It sets the timing and room
 * access distance, loads navmesh and logic layer assets and copies job and team names. It then
 * registers the environment with EnvironmentManager so AgentController and
 * EnvironmentRoomController can find it by layer. OnEnable loads the first occluder map.
 * FixedUpdate and LateUpdate drive the environment with real time since startup, and OnDestroy
 * disposes and unregisters it.
 */
using UnityEngine;
using System.Collections.Generic;

using Json.Parser;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Navmesh;
using Fentanor.Parser;
using Fentanor.Collection;
using Fentanor.Enum;

namespace Fentanor.AI.Controller
{
    [AddComponentMenu("Fentanor/Environment/EnvironmentController")]
	/// <summary>
	/// EnvironmentController is designed to initialized environment, and configure initial
	/// information for the correct functionning of the environment. Which should define an
	/// initial size of the environment in term of agent numbers, a layer in which the 
	/// environment must be find and some other field.
	/// Depending on how the environment is configured, this will load 
	/// all navmesh data for the generation of al information caching. It is a central element
	/// of tool kit for the time being, others elements are designed to be entirely independant
	/// which may not be the best option.
	/// </summary>
	public class EnvironmentController : MonoBehaviour 
	{
		/// <summary>
		/// Only each entry's name is used: Awake adds a new Job or Team with that name.
		/// AgentController's one-based jobIndex and teamIndex refer to this list order.
		/// </summary>
		public List<Job> jobs = new List<Job>();

		public List<Team> teams = new List<Team>();
		
		public int initialSize = 64;
		
		public int frequency = 30;

        public float timeScale = 1f;
		
		public int skippedFrame = 10;
		
		public float roomAccessDistance = 1f;

        public Terrain terrainReference = null;
        
        public List<TextAsset> occludersMapsHeader = new List<TextAsset>();
        
        public List<TextAsset> occludersMaps = new List<TextAsset>();

        public List<TextAsset> logicLayersHeader = new List<TextAsset>();

        public List<TextAsset> logicLayersData = new List<TextAsset>();

		public List<TextAsset> navmeshHeader = new List<TextAsset>();
		
		public List<TextAsset> navmeshData = new List<TextAsset>();

        private Environment _environment = null;

		public Environment environment
		{
			get
			{
				return _environment;
			}
		}

		public void Awake()
		{
			// The layer passed here becomes the key under which the environment is registered at
			// the end of Awake.
			_environment = new Environment(initialSize, gameObject.layer);
			_environment.roomManager.accessDistance = roomAccessDistance;
			_environment.skippedFrames = skippedFrame;
			_environment.updateFrequency = frequency;
            _environment.timeScale = timeScale;
			
			for (int index = 0; index < navmeshData.Count; index++)
			{
				// navmeshHeader and navmeshData are parallel lists read by index. Parsing happens
				// only when the header name registers, but both assets are unloaded either way.
				if (Marker<MarkerKeyEnum, string>.GetInstance(MarkerKeyEnum.NAVMESH).Register(navmeshHeader[index].name))
				{
					var parser = JSON.CreateFromText(navmeshHeader[index].text);
					var navigationSupport = NavmeshParser.Parse(parser, navmeshData[index].bytes);
				    navigationSupport.environment = _environment;
				    navigationSupport.CacheInformation();
					_environment.AddNavigationSupport(navigationSupport);
					// The JSON parser is disposed once the navigation support has been built and
					// added.
					parser.Dispose();	
				}
				
				Resources.UnloadAsset(navmeshHeader[index]);
				Resources.UnloadAsset(navmeshData[index]);
			}

            if (logicLayersData.Count > 0)
            {
                for (int index = 0; index < logicLayersData.Count; index++)
                {
                    // Null data entries are not parsed. For the others, ComputeLayerEffect runs
                    // before the layer is added to the environment.
                    if (logicLayersData[index] != null && Marker<MarkerKeyEnum, string>.GetInstance(MarkerKeyEnum.LOGICLAYER).Register(logicLayersHeader[index].name))
                    {
                        var parser = JSON.CreateFromText(logicLayersHeader[index].text);
                        var logicLayer = LogicLayerParser.Parse(parser, new List<byte>(logicLayersData[index].bytes));
                        logicLayer.ComputeLayerEffect();
                        _environment.AddLogicLayer(logicLayer);
                        parser.Dispose();
                    }
                    Resources.UnloadAsset(logicLayersData[index]);
                    Resources.UnloadAsset(logicLayersHeader[index]);
                }
            }

			int numJobs = jobs.Count;
			int numTeams = teams.Count;
			// Jobs and teams are added in list order, which fixes the one-based indices agents
			// use.
			for (int index = 0; index < numJobs; index++) _environment.AddJob(new Job(jobs[index].name));
			for (int index = 0; index < numTeams; index++) _environment.AddTeam(new Team(teams[index].name));

            _environment.terrainReference = terrainReference;
			
			// Registered last, so a lookup by layer only finds the environment after all its
			// loading is done.
			EnvironmentManager.instance.AddEnvironment(_environment.layer, _environment);
		}

        private void Start()
        {
            _environment.Start();
        }

        private void OnEnable()
        {
			if (occludersMapsHeader.Count > 0)
			{
				// Only the first occluder header and map are used. OnEnable runs again whenever
				// the component is re-enabled, and the marker decides whether parsing repeats.
				if (Marker<MarkerKeyEnum, string>.GetInstance(MarkerKeyEnum.OCCLUDER).Register(occludersMapsHeader[0].name))
				{
					var parser = JSON.CreateFromText(occludersMapsHeader[0].text);
                    _environment.occluder = OccluderParser.Parse(parser, occludersMaps[0].bytes);
					parser.Dispose();
				}
				
				Resources.UnloadAsset(occludersMapsHeader[0]);
				Resources.UnloadAsset(occludersMaps[0]);
			}
        }

		private void FixedUpdate()
		{
			// Time.realtimeSinceStartup is unscaled, so the environment receives wall-clock time.
			// Its own timeScale and updateFrequency were set in Awake.
			_environment.Update(Time.realtimeSinceStartup);
		}
		
		private void LateUpdate()
		{
			_environment.FrameUpdate(Time.realtimeSinceStartup);
		}
        
        private void OnDisable()
        {
        }

        public void OnApplicationPause(bool pause)
        {
        }

        private void OnDestroy()
        {
            // The environment is disposed before it is removed from the manager.
            _environment.Dispose();
			EnvironmentManager.instance.RemoveEnvironment(_environment);
        }        
    }
}
