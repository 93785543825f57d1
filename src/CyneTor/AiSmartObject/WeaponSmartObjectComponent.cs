/*
 * Shows or hides a weapon's renderers along with the smart object and switches its muzzle flashes,
 * treating every Animator under the weapon as a muzzle flash. The constructor collects the
 * components once and caches their counts. Activate enables only the renderers, while Deactivate
 * turns off both the flashes and the renderers.
 */
using System.Collections.Generic;
using UnityEngine;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.SmartObjectComponent;

namespace CyneTor.AiSmartObject
{
    public class WeaponSmartObjectComponent : AbstractSmartObjectComponent
    {
        private int _muzzleFlashAnimatorCount;
        private int _weaponRendererCount;
        private List<Animator> _muzzleFlashAnimators = new List<Animator>();
		private List<Renderer> _weaponRenderers         = new List<Renderer>();

		public WeaponSmartObjectComponent(GameObject weaponGO)
		{
            // Animators are gathered including inactive children, whereas the Renderer overload
            // below skips children that are inactive at construction.
            weaponGO.GetComponentsInChildren<Animator>(true, _muzzleFlashAnimators);
            _muzzleFlashAnimatorCount = _muzzleFlashAnimators.Count;

			weaponGO.GetComponentsInChildren<Renderer>(_weaponRenderers);
			_weaponRendererCount = _weaponRenderers.Count;
		}

        public override bool Initialize(Agent a)
        {
            return true;
        }

        public override void Activate(Agent a)
        {
            for (int index = 0; index < _weaponRendererCount; ++index)
            {
                _weaponRenderers[index].enabled = true;
            }
        }

        public override void Deactivate(Agent a)
        {
            ActivateMuzzleFlashes(false);

			for (int index = 0; index < _weaponRendererCount; ++index)
			{
				_weaponRenderers[index].enabled = false;
			}
        }

        /// <summary>
        /// Toggles each flash animator's whole GameObject rather than just the Animator component.
        /// </summary>
        public void ActivateMuzzleFlashes(bool active)
        {
			for (int i = 0; i < _muzzleFlashAnimatorCount; ++i)
			{
                _muzzleFlashAnimators[i].gameObject.SetActive(active);
            }
        }

    }
}
