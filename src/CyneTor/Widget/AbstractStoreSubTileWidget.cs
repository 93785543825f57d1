/*
 * Empty MonoBehaviour base type for store sub-tiles.
 */
using UnityEngine;
using Signal;
using CyneTor.Type;
using CyneTor.Model;
using CyneTor.Tool;
using Jalratix;

namespace CyneTor.Widget
{
    public abstract class AbstractStoreSubTileWidget : MonoBehaviour
    {
    }
}
