/*
 * Empty MonoBehaviour; it declares no fields or methods.
 */
using UnityEngine;
using Fentanor.AI.Core.Msa;
using CyneTor.Asserts;
using Fentanor.AI.Core.Msa.Module;

namespace CyneTor.Helper
{
    public class CoverLoggerMonobehaviour : MonoBehaviour
    {
    }
}
