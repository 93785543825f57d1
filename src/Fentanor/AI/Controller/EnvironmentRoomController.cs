/*
 * Builds an EnvironmentRoom for the environment registered on this game object's layer and adds it
 * to that environment's room manager. Start binds at once when the environment exists, or waits on
 * EnvironmentManager.environmentAdded until one appears on the same layer. BindToEnvironment
 * parses every navmesh and logic layer and the first occluder map. When relative is set, it moves
 * their positions by the transform's position before caching. Unlike EnvironmentController, it
 * parses these assets without the Marker check.
 */
using UnityEngine;
using System.Collections.Generic;

using Json.Parser;
using Fentanor.AI.Core.Msa;

using Fentanor.AI.Navmesh;
using Fentanor.Collection;
using Fentanor.Parser;
using Fentanor.Enum;

namespace Fentanor.AI.Controller
{
    [AddComponentMenu("Fentanor/Environment/EnvironmentRoomController")]
    /// <summary>
    /// EnvironmentRoomController is designed to initialized environment room, a room is a place 
    /// that incorporates a navigation support which has defined potential different data about what
    /// the room contains, the size should be defined as well as the origin position. To dialog with
    /// this room definition, it should be configured inside the EnvironmentController as well.
    /// </summary>
    public class EnvironmentRoomController : MonoBehaviour
    {
        /// <summary>
        /// Null until BindToEnvironment runs.
        /// </summary>
        private EnvironmentRoom _room = null;

        public string roomName = "";
        
        /// <summary>
        /// When true, the room origin, navmesh nodes, access points, logic layer origin and
        /// occluder origin are shifted by transform.position.
        /// </summary>
        public bool relative = true;
        
        public Vector3 origin = Vector3.zero;
        
        public Vector3 size = Vector3.one;

        public Terrain terrainReference = null;

        public List<TextAsset> occludersMapsHeader = new List<TextAsset>();
        
        public List<TextAsset> occludersMaps = new List<TextAsset>();

        public List<TextAsset> logicLayersHeader = new List<TextAsset>();

        public List<TextAsset> logicLayersData = new List<TextAsset>();

        public List<TextAsset> navmeshHeader = new List<TextAsset>();
        
        public List<TextAsset> navmeshData = new List<TextAsset>();
        
        public void Start()
        {
            var environment = EnvironmentManager.instance.GetEnvironment(gameObject.layer);
            // Binding to the event covers an environment that is registered after this Start runs.
            if (environment == null) EnvironmentManager.instance.environmentAdded.Bind(EnvironmentAddedHandler);
            else BindToEnvironment(environment);
        }
        
        private void EnvironmentAddedHandler(int layerId)
        {
            if (layerId == gameObject.layer)
            {
                // The handler unbinds itself on the first matching layer, so the room is bound
                // only once. Events for other layers are ignored.
                EnvironmentManager.instance.environmentAdded.Unbind(EnvironmentAddedHandler);
                BindToEnvironment(EnvironmentManager.instance.GetEnvironment(gameObject.layer));
            }
        }
        
        private void BindToEnvironment(Environment environment)
        {
            // For example, origin (1, 0, 2) on an object at (10, 0, 0) gives a room origin of (11,
            // 0, 2) when relative, or (1, 0, 2) otherwise.
            _room = new EnvironmentRoom(relative ? origin + transform.position : origin, size, environment);
            _room.roomName = roomName;
            _room.terrainReference = terrainReference;
            
            int numMax = navmeshData.Count;
            for (int index = 0; index < numMax; index++)
            {
                var parser = JSON.CreateFromText(navmeshHeader[index].text);

                var navigationSupport = NavmeshParser.Parse(parser, navmeshData[index].bytes);
                // Each cast yields null for a non-matching type. The first non-null one in the
                // chain below picks how the nodes are moved.
                var navigationMesh = navigationSupport as NavigationMesh;
                var navigationGrid = navigationSupport as NavigationGrid;
                var navigationGraph = navigationSupport as NavigationGraph;
                
                navigationSupport.environment = environment;
                
                if (relative == true)
                {
                    if (navigationMesh != null)
                    {
                        // Mesh nodes carry bounds, a center and outline points, and all of them
                        // are moved by the same offset so each node stays consistent.
                        var t = navigationMesh.graph.Nodes;
                        for (int i = 0, size = t.Count; i < size; i++)
                        {
                            t[i].content.min += transform.position;
                            t[i].content.max += transform.position;
                            t[i].content.center += transform.position;
                            for (int j = 0, psize = t[i].content.points.Count; j < psize; j++) t[i].content.points[j] += transform.position;
                        }
                    }
                    else if (navigationGrid != null)
                    {
                        var t = navigationGrid.graph.Nodes;
                        for (int i = 0, size = t.Count; i < size; i++) t[i].content += transform.position;
                    }
                    else if (navigationGraph != null)
                    {
                        var t = navigationGraph.graph.Nodes;
                        for (int i = 0, size = t.Count; i < size; i++) t[i].content += transform.position;
                    }

                    // Access points are shifted for every support type, not only the three handled
                    // above.
                    int numMarkers = navigationSupport.accessPoints.Count;
                    for (int i = 0; i < numMarkers; i++) navigationSupport.accessPoints[i].position += transform.position;
                }
                
                // Caching runs after the shift, so the cached information uses the moved
                // positions.
                navigationSupport.CacheInformation();
                _room.AddNavigationSupport(navigationSupport);
                parser.Dispose();
                
                Resources.UnloadAsset(navmeshHeader[index]);
                Resources.UnloadAsset(navmeshData[index]);
            }

            if (logicLayersData.Count > 0)
            {
                numMax = logicLayersData.Count;
                for (int index = 0; index < numMax; index++)
                {
                    // Null data entries are skipped entirely, including the unloading of their
                    // header.
                    if (logicLayersData[index] != null)
                    {
                        var parser = JSON.CreateFromText(logicLayersHeader[index].text);
                        var logicLayer = LogicLayerParser.Parse(parser, new List<byte>(logicLayersData[index].bytes));
                        // The origin is moved before ComputeLayerEffect, so the effect is computed
                        // at the moved place.
                        if (relative == true) logicLayer.origin += transform.position;
                        logicLayer.ComputeLayerEffect();
                        _room.AddLogicLayer(logicLayer);
                        parser.Dispose();
                        Resources.UnloadAsset(logicLayersData[index]);
                        Resources.UnloadAsset(logicLayersHeader[index]);
                    }
                }
            }

            // Only the first occluder header and map are read, and the occluder origin gets the
            // same relative shift.
            if (occludersMapsHeader.Count > 0)
            {
                var parser = JSON.CreateFromText(occludersMapsHeader[0].text);
                _room.occluder = OccluderParser.Parse(parser, occludersMaps[0].bytes);
				if (relative == true) _room.occluder.origin += transform.position;

                parser.Dispose();
                Resources.UnloadAsset(occludersMapsHeader[0]);
                Resources.UnloadAsset(occludersMaps[0]);
            }

            // The room is added to the room manager only after all its data is loaded.
            environment.roomManager.AddRoom(_room);
        }
    }
}
