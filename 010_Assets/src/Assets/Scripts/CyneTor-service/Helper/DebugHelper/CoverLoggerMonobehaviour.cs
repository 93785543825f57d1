using UnityEngine;
using Fentanor.AI.Core.Msa;
using CyneTor.Asserts;
using CyneTor.Constant.Bt;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Bt;

namespace CyneTor.Helper
{
    public class CoverLoggerMonobehaviour : MonoBehaviour
    {
    }
}
