/*
 * Serializable position, angles and size (one on each axis by default) with a sphere flag.
 */
using UnityEngine;

namespace Fentanor.Type
{
    [System.Serializable]
    public class Transform3D
    {
        public Vector3 position = Vector3.zero;

        public Vector3 angles = Vector3.zero;

        public Vector3 size = Vector3.one;

        public bool sphere = false;
    }
}
