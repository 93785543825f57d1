/*
 * Holds three helpers of an environment. EnvironmentRoom describes an axis-aligned box on the
 * ground plane with its navigation supports, by key, and its logic layers. RoomManager assigns
 * each agent a room at each step and fires the agent's LocomotionModule.roomChanged when the room
 * changes. PathManager stores waypoint graphs by key and reads or sets the environment's
 * navigation graph under NAVMESH_KEY.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Navmesh;
using Fentanor.Collection;
using Signal;
using UnityEngine;

namespace Fentanor.AI.Core.Msa
{
    /// <summary>
    /// A room: a box of the environment (origin, size) with its own navigation supports and layers.
    /// </summary>
    public class EnvironmentRoom
    {
        private Vector3 _origin;

        private Vector3 _size;

        private Environment _environment;

        private Dictionary<string, AbstractNavigationSupport> _navmeshManager = new Dictionary<string, AbstractNavigationSupport>();

        private List<LogicLayer> _logicLayers = new List<LogicLayer>();

        public string roomName = "";

        public Terrain terrainReference = null;

        public Occluder occluder = null;

        public EnvironmentRoom(Vector3 origin, Vector3 size, Environment environment)
        {
            _origin = origin;
            _size = size;
            _environment = environment;
        }

        public Vector3 origin { get { return _origin; } }

        public Vector3 size { get { return _size; } }

        public Environment environment { get { return _environment; } }

        public Dictionary<string, AbstractNavigationSupport> navmeshManager { get { return _navmeshManager; } }

        public List<LogicLayer> logicLayers { get { return _logicLayers; } }

        public void AddNavigationSupport(AbstractNavigationSupport support)
        {
            // A support with a key already present replaces the earlier one.
            _navmeshManager[support.key] = support;
        }

        public void AddLogicLayer(LogicLayer logicLayer)
        {
            _logicLayers.Add(logicLayer);
        }

        /// <summary>
        /// Horizontal distance from the position to the room's box (0 inside).
        /// </summary>
        public float Distance(Vector3 position)
        {
            // Each axis gives how far the position lies beyond the nearer edge, or 0 inside.
            // Example: with origin x 0 and size x 10, position x 12 gives max(0, max(-12, 2)) = 2,
            // and position x 5 gives 0. Height is ignored; dx 3 and dz 4 give 5.
            float dx = Mathf.Max(0f, Mathf.Max(_origin.x - position.x, position.x - (_origin.x + _size.x)));
            float dz = Mathf.Max(0f, Mathf.Max(_origin.z - position.z, position.z - (_origin.z + _size.z)));
            return Mathf.Sqrt(dx * dx + dz * dz);
        }
    }

    /// <summary>
    /// The rooms of an environment: each step it puts every agent in the room it stands in (within
    /// accessDistance), telling its locomotion module when the room changes.
    /// </summary>
    public class RoomManager
    {
        private Dictionary<string, EnvironmentRoom> _rooms = new Dictionary<string, EnvironmentRoom>();

        private Signal<RoomManager> _roomAdded = new Signal<RoomManager>();

        public float accessDistance = 1f;

        public Dictionary<string, EnvironmentRoom> rooms { get { return _rooms; } }

        public Signal<RoomManager> roomAdded { get { return _roomAdded; } }

        public void AddRoom(EnvironmentRoom room)
        {
            // A room with an existing name replaces the old one, and roomAdded is raised either
            // way.
            _rooms[room.roomName] = room;
            _roomAdded.Execute(this);
        }

        internal void Update(Environment environment)
        {
            if (_rooms.Count == 0) return;
            // The agents are copied to an array, so roomChanged handlers can change the
            // environment's agent list without breaking the loop.
            Agent[] agents = environment.agents.ToArray();
            for (int i = 0; i < agents.Length; i++)
            {
                Agent agent = agents[i];
                if (agent.actor == null) continue;
                EnvironmentRoom room = agent.currentRoom;
                // An agent keeps its room while it stays within accessDistance, even where rooms
                // overlap, so it does not flip between them.
                if (room != null && room.Distance(agent.actor.position) <= accessDistance) continue;
                EnvironmentRoom next = null;
                // The first room within reach in dictionary enumeration order is taken, not the
                // nearest one.
                foreach (EnvironmentRoom candidate in _rooms.Values)
                {
                    if (candidate.Distance(agent.actor.position) <= accessDistance)
                    {
                        next = candidate;
                        break;
                    }
                }
                // next can be null: an agent that leaves every room gets a null currentRoom, and
                // the signal carries null as the new room.
                if (next == room) continue;
                agent.currentRoom = next;
                LocomotionModule locomotion = agent.GetModule<LocomotionModule>();
                // The signal receives the previous room, then the new one.
                if (locomotion != null) locomotion.roomChanged.Execute(locomotion, room, next);
            }
        }
    }

    /// <summary>
    /// The waypoint graphs of an environment, by key, and the graph used as its navigation mesh: kept by the
    /// environment as a NavigationGraph under NAVMESH_KEY, beside its other navigation supports.
    /// </summary>
    public class PathManager
    {
        public const string NAVMESH_KEY = "navMesh";

        private Dictionary<string, Graph<Vector3>> _waypointsGraphs = new Dictionary<string, Graph<Vector3>>();

        private Environment _environment;

        public PathManager(Environment environment)
        {
            _environment = environment;
        }

        public Graph<Vector3> navMesh
        {
            get
            {
                AbstractNavigationSupport support;
                _environment.navigationManager.TryGetValue(NAVMESH_KEY, out support);
                // Anything stored under NAVMESH_KEY that is not a NavigationGraph reads as null.
                return support is NavigationGraph ? ((NavigationGraph)support).graph : null;
            }
            set
            {
                if (value == null)
                {
                    // Setting null removes the navigation mesh support.
                    _environment.navigationManager.Remove(NAVMESH_KEY);
                    return;
                }
                var support = new NavigationGraph(NAVMESH_KEY, value);
                support.environment = _environment;
                // A new NavigationGraph is built for each assignment, tied to the environment and
                // its information cached before it is handed to the environment.
                support.CacheInformation();
                _environment.AddNavigationSupport(support);
            }
        }

        public void AddWaypointsGraph(string key, Graph<Vector3> graph)
        {
            _waypointsGraphs[key] = graph;
        }

        public Graph<Vector3> GetWaypointsGraph(string key)
        {
            Graph<Vector3> graph;
            // A null key gives null instead of reaching the dictionary lookup.
            return key != null && _waypointsGraphs.TryGetValue(key, out graph) ? graph : null;
        }
    }
}
