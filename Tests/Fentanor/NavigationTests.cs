/*
 * Checks navigation over a waypoint graph, a grid built around obstacles, an authored navmesh,
 * navmesh data loaded from files together with rooms, and a navmesh generated from terrain. Scene
 * pieces are created as children inside Build's configure, so they are already in place when their
 * parent is activated. Navigator adds the navigation module with a support key. Track records the
 * agent's position on each move event from the moment it is called. Path reads the positions of
 * the agent's current path. RoomSupportHook switches an agent's navigation support when it changes
 * room.
 */
using System.Collections.Generic;
using System.Linq;
using Fentanor.AI.Controller;
using Fentanor.AI.Controller.Pathfinding;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.AI.Navmesh;
using Fentanor.Collection;
using Fentanor.Type;
using Fentanor.Type.Shape;
using GalsaVex.Tools.NavmeshEditor.Controller;
using UnityEngine;
using Xunit;
using Environment = Fentanor.AI.Core.Msa.Environment;

namespace Tests.Fentanor
{
    /// <summary>What the game's soldier controller does: the support of the room entered, under the room's name.</summary>
    public class RoomSupportHook : PostAgentCreationController
    {
        public override void PostInitialization(Agent agent)
        {
            // Switches only when the new room exists and its navmesh manager holds a mesh under
            // the room's own name; leaving to no room keeps the previous support.
            agent.GetModule<LocomotionModule>().roomChanged.Bind((locomotion, previous, room) =>
            {
                if (room != null && room.navmeshManager.ContainsKey(room.roomName)) agent.GetModule<NavigationModule>().DefineNavigationSupport(room.navmeshManager[room.roomName]);
            });
        }
    }

    public class NavigationTests : FentanorTest
    {
        private static string State(AgentController controller, string fsm)
        {
            // Reads the current state for this agent from the FSM graph held by the provider.
            return Provider<FSMGraph>.instance.Get(fsm).GetCurrentState(controller.agent).name;
        }

        private static List<Vector3> Track(Agent agent)
        {
            var trail = new List<Vector3>();
            // The subscription is never removed, so the trail keeps growing for the rest of the
            // test.
            agent.GetModule<LocomotionModule>().moved.Bind(l => trail.Add(l.owner.actor.position));
            return trail;
        }

        private static List<Vector3> Path(Agent agent)
        {
            return agent.GetModule<LocomotionModule>().currentPath.Nodes.Select(n => n.content).ToList();
        }

        private static AgentController Navigator(string name, Vector3 position, string support, string fsm = null, System.Action<AgentController> configure = null)
        {
            return CreateAgent(name, position, c =>
            {
                // The support key is read by the navigation module; the explore test passes an
                // empty key.
                c.modules |= AgentController.ModulesEnum.Navigation;
                c.gps.navigationSupportKey = support;
                if (configure != null) configure(c);
            }, null, fsm != null ? new[] { fsm } : null);
        }

        private static T Child<T>(Transform parent, Vector3 position) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            // Children created inside Build's configure have an inactive parent, so their
            // components start only when the parent is activated.
            go.transform.parent = parent;
            go.transform.position = position;
            return go.AddComponent<T>();
        }

        private static void Connect(WaypointController from, WaypointController to)
        {
            // Each call adds a single connection from one waypoint to another, so the route start
            // to corner to gate and back to start is built one edge at a time.
            from.AddConnexion(new Waypoint { waypointController = to }, false);
        }

        private static NavigationAreaController Area(Transform parent, float x, float z)
        {
            var area = Child<NavigationAreaController>(parent, Vector3.zero);
            // A 4 by 4 square whose arc i runs from point i to point i+1, so arc 1 is the side at
            // x+4, arc 3 the side at x, arc 0 the edge at z and arc 2 the edge at z+4.
            area.points = new List<Vector3> { new Vector3(x, 0, z), new Vector3(x + 4, 0, z), new Vector3(x + 4, 0, z + 4), new Vector3(x, 0, z + 4) };
            area.ComputePolygon();
            return area;
        }

        private static void Link(NavigationAreaController from, int arc, NavigationAreaController to, int otherArc)
        {
            from.connections.Add(new AreaConnection { connectedArea = to, arcIdInput = arc, arcIdOutput = otherArc });
            // The connection is added on both areas, with the arc ids swapped, so the link works
            // in either direction.
            to.connections.Add(new AreaConnection { connectedArea = from, arcIdInput = otherArc, arcIdOutput = arc });
        }

        private static TextAsset Data(string name)
        {
            return Resources.Load<TextAsset>("Fentanor/Navmesh/" + name);
        }

        private static bool OnMesh(NavigationMesh mesh, Vector3 position)
        {
            // A position is on the mesh when any polygon node contains it.
            return mesh.graph.Nodes.Exists(n => n.content.Contains(position));
        }

        [Fact]
        public void AgentFollowsTheWaypointGraphAlongItsEdgesToTheTaggedWaypoint()
        {
            Environment environment = CreateEnvironment();
            WaypointGraphController route = Build<WaypointGraphController>("Route", c =>
            {
                c.graphKey = "route";
                var start = Child<WaypointController>(c.transform, Vector3.zero);
                var corner = Child<WaypointController>(c.transform, new Vector3(6, 0, 0));
                var gate = Child<WaypointController>(c.transform, new Vector3(6, 0, 6));
                // Start is connected to this locked waypoint too, yet the trail never goes below x
                // = 0, so the walker never takes that edge.
                var closed = Child<WaypointController>(c.transform, new Vector3(-6, 0, 0));
                start.startNode = true;
                corner.overrideSize = true;
                corner.navZoneSize = 1f;
                gate.tagName = "gate";
                gate.breakSmoothness = true;
                closed.locked = true;
                Connect(start, closed);
                Connect(start, corner);
                Connect(corner, gate);
                Connect(gate, start);
            });
            Graph<Vector3> graph = environment.pathManager.GetWaypointsGraph("route");
            Assert.Same(route.graph, graph);
            // Graph nodes follow the order in which the children are created: start is 0, corner
            // 1, gate 2.
            Assert.Equal(1f, graph.Nodes[1].DataContainer.Get<float>("navZoneSize"));
            Assert.True(graph.Nodes[2].DataContainer.Get<bool>("breakSmoothness"));
            Assert.Equal("gate", graph.Nodes[2].Tag);

            AgentController walker = CreateAgent("Walker", Vector3.zero, null, null, new[] { "Fentanor/FSM/Route" });
            RunSeconds(0.05f);
            List<Vector3> trail = Track(walker.agent);
            RunSeconds(6f);
            Assert.Equal("halt", State(walker, "Fentanor/FSM/Route"));
            // The route FSM halts at the waypoint tagged gate, at (6,0,6).
            Assert.True(Vector3.Distance(new Vector3(6, 0, 6), walker.agent.actor.position) < 0.1f);
            Assert.All(trail, p => Assert.True(p.x > -0.01f));
            // Corner's zone size of 1 lets the walker cut the corner, passing between 0.5 and 1.01
            // units from it.
            Assert.InRange(trail.Min(p => Vector3.Distance(p, new Vector3(6, 0, 0))), 0.5f, 1.01f);
        }

        [Fact]
        public void WaypointGridAroundObstaclesIsTheEnvironmentsNavMesh()
        {
            Environment environment = CreateEnvironment();
            var obstacles = new GameObject("Obstacles");
            AgentController rock = Build<AgentController>("Rock", c =>
            {
                c.environmentLayerId = 3;
                // The rock sits at the origin on layer 3 with a 1.5 radius, under the root the
                // grid scans for obstacles.
                c.body.boundingSphereRadius = 1.5f;
            });
            rock.transform.parent = obstacles.transform;
            PathNavigationController grid = Build<PathNavigationController>("Grid", c =>
            {
                c.obstaclesRoot = obstacles;
                // The graph is generated during configure, and once the object is activated it is
                // the environment's navMesh.
                c.GeneratePathGraph();
            });
            Assert.Same(grid.graph, environment.pathManager.navMesh);
            Assert.Equal(91, grid.graph.Nodes.Count);

            AgentController walker = Navigator("Walker", new Vector3(-4, 0, 0), PathManager.NAVMESH_KEY);
            RunSeconds(0.05f);
            List<Vector3> trail = Track(walker.agent);
            walker.agent.GetModule<NavigationModule>().FindPathTo(new Vector3(4, 0, 0));
            RunSeconds(5f);
            Assert.Equal(new Vector3(4, 0, 0), walker.agent.actor.position);
            // Every recorded position stays more than 1.4 from the rock's centre on the way from
            // (-4,0,0) to (4,0,0).
            Assert.True(trail.Min(p => p.magnitude) > 1.4f);
        }

        [Fact]
        public void AgentCrossesTheAuthoredNavmeshThroughSharedEdgesThenExploresIt()
        {
            Environment environment = CreateEnvironment();
            Build<NavigationMeshController>("Yard", c =>
            {
                c.graphKey = "yard";
                NavigationAreaController start = Area(c.transform, 0, 0), middle = Area(c.transform, 4, 0), end = Area(c.transform, 4, 4);
                Link(start, 1, middle, 3);
                // Start's x = 4 side meets middle's x = 4 side, and middle's top edge at z = 4
                // meets end's bottom edge, which gives the midpoints (4,0,2) and (6,0,4) checked
                // in the path below.
                Link(middle, 2, end, 0);
            });
            var mesh = (NavigationMesh)environment.navigationManager["yard"];
            AgentController walker = Navigator("Walker", new Vector3(1, 0, 1), "", "Fentanor/FSM/Explore", c =>
                c.blackboardData.rawList.Add(new BlackboardRawData { key = "goal", typeId = 6, Vector3Value = new Vector3(6, 0, 7) }));
            RunSeconds(0.1f);
            List<Vector3> trail = Track(walker.agent);
            NavigationModule navigation = walker.agent.GetModule<NavigationModule>();
            // Even with an empty support key, the agent ends up on the yard mesh.
            Assert.Same(mesh, navigation.navigationSupport);
            Assert.Equal(new[] { new Vector3(4, 0, 2), new Vector3(6, 0, 4), new Vector3(6, 0, 7) }, Path(walker.agent));

            RunSeconds(4f);
            Assert.Equal("explore", State(walker, "Fentanor/FSM/Explore"));
            var visited = new HashSet<GraphNode<Polygon>>();
            // Collects the polygon the agent is in on every move, so exploring for 10 s must visit
            // at least two of them.
            walker.agent.GetModule<LocomotionModule>().moved.Bind(l => visited.Add(navigation.currentNavArea));
            RunSeconds(10f);
            Assert.True(visited.Count >= 2);
            // The whole trail of about 14 s stays on the mesh.
            Assert.All(trail, p => Assert.True(OnMesh(mesh, p)));
        }

        [Fact]
        public void NavmeshLayerAndOccluderComeFromDataFilesAndRoomsSwitchTheAgentsSupport()
        {
            Environment environment = Build<EnvironmentController>("Environment", c =>
            {
                // Each data file is added together with its header: the navmesh, the logic layers
                // and the occluder maps.
                c.navmeshHeader.Add(Data("Yard"));
                c.navmeshData.Add(Data("YardData"));
                c.logicLayersHeader.Add(Data("YardLayer"));
                c.logicLayersData.Add(Data("YardLayerData"));
                c.occludersMapsHeader.Add(Data("YardOccluder"));
                c.occludersMaps.Add(Data("YardOccluderData"));
            }).environment;
            Build<EnvironmentRoomController>("Annex", c =>
            {
                c.transform.position = new Vector3(8, 0, 0);
                c.roomName = "Annex";
                c.size = new Vector3(8, 4, 8);
                c.navmeshHeader.Add(Data("Annex"));
                // The Annex reuses the yard's data with its own header, and its results sit 8
                // units further in x: first node min (8,0,0), access point (8,0,4) and occluder
                // origin (8,0,0).
                c.navmeshData.Add(Data("YardData"));
                c.occludersMapsHeader.Add(Data("YardOccluder"));
                c.occludersMaps.Add(Data("YardOccluderData"));
            });
            // The hook is attached during configure, so it is on the agent's object when the agent
            // is initialized.
            AgentController walker = Navigator("Walker", new Vector3(1, 0, 1), "Yard", null, c => c.gameObject.AddComponent<RoomSupportHook>());
            AgentController seen = CreateAgent("Seen", new Vector3(2, 0, 2));
            CreateAgent("Hidden", new Vector3(1, 0, 6));
            RunSeconds(0.1f);
            NavigationModule navigation = walker.agent.GetModule<NavigationModule>();
            Assert.Same(environment.navigationManager["Yard"], navigation.navigationSupport);
            Assert.Equal(1f, environment.logicLayers[0].GetEffect(new Vector3(5, 0, 1)));
            // Only Seen, at (2,0,2), is reported as near; Hidden, at (1,0,6), is not.
            Assert.Equal(new List<uint> { seen.agent.id }, walker.agent.GetModule<VisionModule>().nearAgentsId);

            // The target lies inside the Annex, so on entering the room the hook switches the
            // support to the Annex mesh.
            navigation.FindPathTo(new Vector3(10, 0, 2));
            RunSeconds(4f);
            EnvironmentRoom annex = environment.roomManager.rooms["Annex"];
            var annexMesh = (NavigationMesh)annex.navmeshManager["Annex"];
            Assert.Same(annex, walker.agent.currentRoom);
            Assert.Same(annexMesh, navigation.navigationSupport);
            Assert.Equal(new Vector3(8, 0, 0), annexMesh.graph.Nodes[0].content.min);
            Assert.Equal(new Vector3(8, 0, 4), annexMesh.accessPoints[0].position);
            Assert.Equal(new Vector3(8, 0, 0), annex.occluder.origin);

            navigation.FindPathTo(new Vector3(14, 0, 7));
            // The path is checked right after FindPathTo, before any frame runs; each point is the
            // authored yard path of the previous test moved 8 in x.
            Assert.Equal(new[] { new Vector3(12, 0, 2), new Vector3(14, 0, 4), new Vector3(14, 0, 7) }, Path(walker.agent));
            RunSeconds(4f);
            Assert.Equal(new Vector3(14, 0, 7), walker.agent.actor.position);
        }

        [Fact]
        public void GeneratedNavmeshAvoidsTheHoleAndMarkedObstacleAndJoinsTheWalkableAreas()
        {
            Environment environment = CreateEnvironment();
            Terrain terrain = new GameObject("Terrain").AddComponent<Terrain>();
            terrain.terrainData.size = new Vector3(20, 10, 20);
            terrain.terrainData.heights = new float[21, 21];
            // The hole covers x and z from 8 to 12.
            Build<HoleNavigationController>("Hole", h => h.holes.Add(new Transform3D { position = new Vector3(10, 0, 10), size = new Vector3(4, 2, 4) }));
            Build<StaticNavigationController>("Crate", s =>
            {
                s.walkable = false;
                // The crate is marked non-walkable over x from 3 to 5 and z from 15 to 17.
                s.gameObject.AddComponent<MeshRenderer>().bounds = new Bounds { center = new Vector3(4, 0.5f, 16), extents = new Vector3(1, 0.5f, 1) };
            });
            var platform = new GameObject("Platform");
            // The platform's top is at 0.2 over x from 14 to 18 and z from 2 to 6, and it is added
            // as walkable through the map controller.
            platform.AddComponent<MeshRenderer>().bounds = new Bounds { center = new Vector3(16, 0.1f, 4), extents = new Vector3(2, 0.1f, 2) };
            Build<GameObjectMapController>("Map", m => m.walkable.Add(platform));
            NavigationMeshGeneratorController generator = Build<NavigationMeshGeneratorController>("Generator", g =>
            {
                g.width = g.depth = 20;
                g.height = 5;
                g.cellSize = 1;
                g.cellheight = 0.1f;
                g.maxDot = 0.7f;
                g.minWalkableY = -1;
                g.solidSpanDelta = 0.1f;
                g.deltaHeight = 2;
                g.stepHeight = 0.5f;
                g.regionMinSize = 4;
                g.numBorderTrim = 1;
                g.maxEdgeDistance = 4;
                g.mask = new Texture2D(20, 20);
                // Black mask pixels in column 16 for rows 15 to 19 exclude that strip, which is
                // where (16.5,0,17) lies.
                for (int j = 15; j < 20; j++) g.mask.SetPixel(16, j, Color.black);
            });
            generator.FindTerrain();
            generator.BuildNavMesh();
            // BuildNavMesh is spread over frames; 17 frames are enough for it to stop computing.
            EngineLoop.RunFrames(17);
            Assert.False(generator.computing);
            Region region = Assert.Single(generator.openHeighfield.GetRegions());
            Assert.Equal(3, region.contours.Count);
            Assert.Equal(3, region.mandatoryVertices.Count);

            var mesh = new NavigationMesh("generated", generator.ComputeNavMesh());
            // Information is cached before the mesh is added to the environment.
            mesh.CacheInformation();
            environment.AddNavigationSupport(mesh);
            Assert.False(OnMesh(mesh, new Vector3(10, 0, 10)) || OnMesh(mesh, new Vector3(4, 0, 16)) || OnMesh(mesh, new Vector3(16.5f, 0, 17)));
            OpenSpan platformTop = generator.openHeighfield.matrix[16, 4].spans[0];
            // The platform cell's top span is walkable with a floor at 0.2, the centre 0.1 plus
            // the extent 0.1, and it is part of the mesh.
            Assert.True(platformTop.walkable && Mathf.Abs(platformTop.floor - 0.2f) < 1e-4f && OnMesh(mesh, new Vector3(16.5f, 0, 4.5f)));
            // Every node can be reached from node 0, so the walkable areas form one connected
            // mesh.
            Assert.All(mesh.graph.Nodes, n => Assert.NotEmpty(mesh.graph.ShortestPath(mesh.graph.Nodes[0], n)));

            AgentController walker = Navigator("Walker", new Vector3(3, 0, 10), "generated");
            RunSeconds(0.05f);
            List<Vector3> trail = Track(walker.agent);
            walker.agent.GetModule<NavigationModule>().FindPathTo(new Vector3(17, 0, 10));
            RunSeconds(8f);
            Assert.Equal(new Vector3(17, 0, 10), walker.agent.actor.position);
            // Going from (3,0,10) to (17,0,10), the walker goes around the hole: every point stays
            // out of the 2-unit square around (10,10).
            Assert.All(trail, p => Assert.True(OnMesh(mesh, p) && (Mathf.Abs(p.x - 10) > 2 || Mathf.Abs(p.z - 10) > 2)));
        }
    }
}
