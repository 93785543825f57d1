/*
 * Serializable placement data: a name, a parent path, and local position, rotation and scale. All
 * three vectors default to zero, including the scale.
 */
using System;
using UnityEngine;

namespace CyneTor.Type
{
    [Serializable]
    public class PlacementInfo
    {
        public string haloName = string.Empty;
        public String parentPath = string.Empty;
        public Vector3 localPosition = new Vector3();
        public Vector3 localEulerAngles = new Vector3();
        public Vector3 localScale = new Vector3();
    }
}
