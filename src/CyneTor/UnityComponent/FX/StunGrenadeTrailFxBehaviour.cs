/*
 * Stun grenade trail that turns an extra 90 degrees about Y. The base Reset rebuilds the rotation
 * first, so the turns never accumulate.
 */
using CyneTor.AiModule;
using UnityEngine;

namespace CyneTor.UnityComponent.FX {
    public class StunGrenadeTrailFxBehaviour : TrailFxBehaviour {
        public StunGrenadeTrailFxBehaviour() : base() { }

        public override void Reset() {
            base.Reset ();
            transform.localRotation = transform.localRotation * Quaternion.Euler (0, 90, 0);
        }
    }
}
