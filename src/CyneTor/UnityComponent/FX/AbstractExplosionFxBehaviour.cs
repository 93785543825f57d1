/*
 * Explosion effect placed on the targeted agent; when overridePosition is set, it moves to
 * position after the base placement.
 */
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public abstract class AbstractExplosionFxBehaviour : AbstractInGameFxBehaviour
    {
        [HideInInspector] public bool overridePosition;
        [HideInInspector] public Vector3 position = Vector3.zero;

        public override void Reset()
        {
            base.Reset();

            if (overridePosition)
            {
                transform.localPosition = position;
            }
        }
    }
}
