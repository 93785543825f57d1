/*
 * Marker subclass of the effect base that adds no members.
 */
using CyneTor.Enum;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public abstract class AbstractUIFxBehaviour : AbstractFxBehaviour { }
}
