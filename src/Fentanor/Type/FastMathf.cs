using UnityEngine;

namespace Fentanor.Type
{
    public static class FastMathf
    {
        /// <summary>
        /// Y component of the cross product of a and b: positive when b turns right of a seen from above.
        /// </summary>
        public static float CrossY(ref Vector3 a, ref Vector3 b)
        {
            // For example, a = (1,0,0) and b = (0,0,1) give 0·0 − 1·1 = −1.
            return a.z * b.x - a.x * b.z;
        }
    }
}
