/*
 * ScriptableObject asset holding one cover tuning value, a resistance bonus that defaults to 0.3.
 */
using UnityEngine;

namespace CyneTor.Type
{
    public class CoverStatConfig : ScriptableObject
    {
        public float coverResistanceBonus = 0.3f;
    }
}
