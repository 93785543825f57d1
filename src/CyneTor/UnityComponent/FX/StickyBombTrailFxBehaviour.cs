/*
 * Makes the sticky bomb trail start at the active weapon's bullet anchor on the source agent,
 * instead of at the actor position. The base Reset then adds the oriented source offset.
 */
using CyneTor.Enum;
using CyneTor.AiModule;
using UnityEngine;

namespace CyneTor.UnityComponent.FX {
    public class StickyBombTrailFxBehaviour : TrailFxBehaviour {
        public StickyBombTrailFxBehaviour() : base() { }

        protected override Vector3 GetSourcePosition() {
			WeaponFxModule weaponFxModule = sourceAgent.GetModule<WeaponFxModule> ();
            GameObject weaponAnchor = weaponFxModule.GetWeaponBulletAnchor (WeaponSlotEnum.ACTIVE);
            return weaponAnchor.transform.position;
        }
    }
}
