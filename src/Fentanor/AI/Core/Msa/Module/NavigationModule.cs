using System.Collections.Generic;
using Fentanor.AI.Navmesh;
using Fentanor.Collection;
using Fentanor.Type.Shape;
using UnityEngine;

namespace Fentanor.AI.Core.Msa.Module
{
    /// <summary>
    /// NavigationModule finds the agent's way over its navigation support and hands it to the locomotion
    /// module; without a support (or when the support finds no way) the agent goes straight.
    /// </summary>
    public class NavigationModule : AbstractModule
    {
        private Gps _gps = null;

        private AbstractNavigationSupport _navigationSupport = null;

        private GraphNode<Polygon> _currentNavArea = null;

        public NavigationModule(Gps gps)
        {
            _gps = gps;
        }

        public Gps gps { get { return _gps; } }

        public AbstractNavigationSupport navigationSupport { get { return _navigationSupport; } }

        /// <summary>
        /// Null when the support is not a navigation mesh, which switches off nav area tracking.
        /// </summary>
        public NavigationMesh navmesh { get { return _navigationSupport as NavigationMesh; } }

        /// <summary>
        /// The polygon of the navigation mesh the agent stands on.
        /// </summary>
        public GraphNode<Polygon> currentNavArea { get { return _currentNavArea; } }

        public void DefineNavigationSupport(AbstractNavigationSupport support)
        {
            _navigationSupport = support;
            // The nav area belonged to the previous support and is searched again.
            _currentNavArea = null;
        }

        /// <summary>
        /// Moves the agent to the position, along a path of the support when there is one; restore also
        /// re-enables a stopped locomotion.
        /// </summary>
        public void FindPathTo(Vector3 position, bool restore = false)
        {
            LocomotionModule locomotion = _owner.GetModule<LocomotionModule>();
            if (locomotion == null) return;
            // Restored before moving, so a stopped locomotion takes the new order.
            if (restore) locomotion.Restore();
            List<Vector3> points = _navigationSupport != null ? _navigationSupport.FindPath(actor.position, position) : null;
            // Fewer than two points make no usable path, so the agent goes straight.
            if (points == null || points.Count < 2)
            {
                locomotion.MoveTo(position);
                return;
            }
            var path = new Graph<Vector3>(true);
            GraphNode<Vector3> previous = null;
            // Points are chained in order, each bound to the next with their distance as weight.
            for (int i = 0; i < points.Count; i++)
            {
                var node = new GraphNode<Vector3>(points[i]);
                path.AddNode(node);
                if (previous != null) path.BindNodes(previous, node, Vector3.Distance(previous.content, node.content));
                previous = node;
            }
            locomotion.FollowPath(path);
        }

        public override void Initialize(Environment environment)
        {
            // A support set with DefineNavigationSupport beforehand is kept; otherwise the key is
            // resolved through the environment.
            if (_navigationSupport == null && _gps != null && !string.IsNullOrEmpty(_gps.navigationSupportKey)) _navigationSupport = environment.GetNavigationSupport(_owner, _gps.navigationSupportKey);
        }

        public override void Update(Environment environment)
        {
            NavigationMesh mesh = navmesh;
            if (mesh == null || actor == null) return;
            // The nearest polygon is searched only once the agent has left the current one.
            if (_currentNavArea == null || !_currentNavArea.content.Contains(actor.position)) _currentNavArea = mesh.graph.GetNearestNodeFrom(actor.position);
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }

        public override void Reset()
        {
            _currentNavArea = null;
        }

        public override global::System.Type Type()
        {
            return typeof(NavigationModule);
        }
    }
}
