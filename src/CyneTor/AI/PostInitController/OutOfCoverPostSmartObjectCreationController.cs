/*
 * Adds an out-of-cover component carrying the allowDeployment flag to a created smart object. It
 * also clears destroyAfterInitialization so this controller is kept after its initialization.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Controller;
using CyneTor.AiSmartObject;

namespace CyneTor.AI.PostInitController
{
    public class OutOfCoverPostSmartObjectCreationController : PostSmartObjectCreationController
    {
        public bool allowDeployment;

        public override void PostInitialization(SmartObject smartObject)
        {
            smartObject.AddComponent(new OutOfCoverSmartObjectComponent(smartObject, allowDeployment));
            destroyAfterInitialization = false;
        }
    }
}
