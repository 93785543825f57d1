using UnityEngine;
using CyneTor.Constant.Bt;

namespace CyneTor.DebugHelper
{
    public class ContextLoaderDebugMonobehaviour : MonoBehaviour
    {
    }
}
