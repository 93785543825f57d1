/*
 * Morphology names, their order in a list, and a triple of speeds for each.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.Helper
{
    public static class MorphologyHelper
    {
        public static readonly string MAN_STD = "ManStd";
        public static readonly string FEM_STD = "FemStd";
        public static readonly string MAN_HVY = "ManHvy";

        public static readonly List<string> MORPHOLOGIES = new List<string> { MAN_STD, FEM_STD, MAN_HVY };
        /// <summary>
        /// Copied once when the class loads, so later edits to MORPHOLOGIES do not reach this
        /// array.
        /// </summary>
        public static readonly string[] MORPHOLOGIES_ARRAY = MORPHOLOGIES.ToArray();

        public static int GetIndex(string morphology)
        {
            // An unknown name gives IndexOf −1, which is clamped to 0, so it maps to MAN_STD's
            // index.
            return Mathf.Max(MORPHOLOGIES.IndexOf(morphology), 0);
        }

        public static Dictionary<string, float[]> MORPHOLOGIES_TO_SPEED = new Dictionary<string, float[]>()
        {
            { MAN_STD, new float[] { 3.5f, 2, 6.5f } },
            { FEM_STD, new float[] { 3.5f, 2, 6.5f } },
            { MAN_HVY, new float[] { 3, 1.5f, 3 } }
        };
    }
}
