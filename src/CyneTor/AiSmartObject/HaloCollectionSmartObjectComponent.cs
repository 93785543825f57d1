/*
 * Shows a fixed set of GameObjects while the smart object is active and hides them when it
 * deactivates, whatever agent is passed.
 */
using System.Collections.Generic;
using UnityEngine;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.SmartObjectComponent;

namespace CyneTor.AiSmartObject
{
    public class HaloCollectionSmartObjectComponent : AbstractSmartObjectComponent
    {
        public List<GameObject> haloCollection;
        private int _haloCollectionCount;

		public HaloCollectionSmartObjectComponent(List<GameObject> haloCollection)
        {
            this.haloCollection = haloCollection;
            // The count is taken once here, so the loops only cover items present at construction,
            // even though the list stays public.
            _haloCollectionCount = haloCollection.Count;
        }

        public override void Activate(Agent agent)
        {
            for (int index = 0; index < _haloCollectionCount; ++index)
            {
                haloCollection[index].SetActive(true);
            }
        }

        public override void Deactivate(Agent agent)
        {
            for (int index = 0; index < _haloCollectionCount; ++index)
            {
                haloCollection[index].SetActive(false);
            }
        }

        public override bool Initialize(Agent agent)
        {
            return true;
        }
    }
}
