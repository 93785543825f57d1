/*
 * Marks a cover object in the scene with a placeholder object and a size class.
 */
using CyneTor.Enum;
using UnityEngine;

namespace CyneTor.UnityComponent
{
    public class CoverMonoBehaviour : MonoBehaviour
    {
        public GameObject placeholder;
        public CoverEnum size;
    }
}
