/*
 * Base for shot effects that start at the source agent's weapon bullet anchor and face the
 * targeted agent. Reset places the object at the anchor, records the flat distance in _distance
 * and the unit direction in _dir, and turns the object about Y toward the target. Subclasses
 * supply ComputeLifetime.
 */
using Fentanor.AI.Core.Msa;
using System;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public abstract class AbstractAbilityShotFxBehaviour : AbstractInGameFxBehaviour
    {
        public WeaponSlotEnum weaponSlotType = WeaponSlotEnum.ACTIVE;

        protected WeaponFxModule _weaponFxModule;

        protected Vector3 _dir = Vector3.zero;
        protected float _distance;
        
        public override void Stop()
        {
            // The ended signal fires before the base stop signals.
            _ended.Execute(fxType);
            base.Stop();
        }
        
        public override void Reset()
        {
            base.Reset();

            _weaponFxModule = sourceAgent.GetModule<WeaponFxModule>();
            GameObject weaponBulletAnchor = _weaponFxModule.GetWeaponBulletAnchor(weaponSlotType);

            transform.localPosition = weaponBulletAnchor.transform.position;
            
            _dir = new Vector3(targetedAgent.actor.position.x - transform.localPosition.x, 0,
                targetedAgent.actor.position.z - transform.localPosition.z);
            _distance = _dir.magnitude;
            _dir = Vector3.Normalize(_dir);
            float dot = Vector3.Dot(Vector3.forward, _dir);
            // Example: a target at +3 x and +3 z from the anchor gives a 45 degree turn, and at -3
            // x it gives -45, because acos alone carries no sign.
            float angle = Mathf.Acos(dot) * Mathf.Rad2Deg;
            if (_dir.x < 0) angle *= -1;

            transform.localRotation = Quaternion.Euler(0f, angle, 0);
            transform.localScale = Vector3.one;
        }

        protected abstract float ComputeLifetime();
    }
}
