/*
 * Empty MonoBehaviour; it declares no fields or methods.
 */
using UnityEngine;

namespace CyneTor.DebugHelper
{
    public class ContextLoaderDebugMonobehaviour : MonoBehaviour
    {
    }
}
