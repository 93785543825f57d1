using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using UnityEngine;

namespace Fentanor.AI.Navmesh
{
    /// <summary>
    /// A place a navigation module finds its paths on, kept by the environment under its key.
    /// </summary>
    public abstract class AbstractNavigationSupport
    {
        public string key = "";

        /// <summary>
        /// Stays null until something assigns the environment.
        /// </summary>
        public Environment environment = null;

        /// <summary>
        /// Starts empty and is filled from outside this class.
        /// </summary>
        public List<AccessPoint> accessPoints = new List<AccessPoint>();

        /// <summary>
        /// Prepares the support for path searches once its content is in place.
        /// </summary>
        public abstract void CacheInformation();

        /// <summary>
        /// The points to go through from one position to another, the destination last (empty when no way).
        /// </summary>
        public abstract List<Vector3> FindPath(Vector3 from, Vector3 to);
    }

    /// <summary>
    /// A point where agents enter or leave a support.
    /// </summary>
    public class AccessPoint
    {
        public Vector3 position;
    }
}
