/*
 * Gives each created smart object a halo-collection component holding the inspector-filled list of
 * game objects.
 */
using System.Collections.Generic;
using Fentanor.AI.Controller;
using CyneTor.AiSmartObject;
using UnityEngine;
using Fentanor.AI.Core.Msa;

namespace CyneTor.AI.PostInitController
{
    public class HaloCollectionSmartObjectCreationController : PostSmartObjectCreationController
    {
        public List<GameObject> haloCollection = new List<GameObject>();

        public override void PostInitialization(SmartObject smartObject)
        {
            // The component receives this controller's own list object; no copy is made here.
            smartObject.AddComponent(new HaloCollectionSmartObjectComponent(haloCollection));
        }
    }
}
