/*
 * Runs setup code once a sibling SmartObjectController has created its SmartObject, then
 * optionally removes itself. Start calls PostInitialization at once if the object exists,
 * otherwise binds to smartObjectCreated; subclasses override PostInitialization and
 * UpdateSmartObject, the latter called each frame while this component lives.
 */
using UnityEngine;
using Fentanor.Collection;
using Fentanor.AI.Controller;

using Signal;
using Fentanor.AI.Core.Msa;
using Fentanor.Enum;
using Fentanor.AI.Core.Msa.Module;


namespace Fentanor.AI.Controller
{
    public class PostSmartObjectCreationController : MonoBehaviour
    {
        public bool destroyAfterInitialization = true;

        protected SmartObjectController _smartObjectController = null;
        private bool _signalTriggered = false;

        public void Start()
        {
            _smartObjectController = GetComponent<SmartObjectController>();

            if (_smartObjectController == null)
            {
                Terminate();
                return;
            }


            if (_smartObjectController.smartObject != null)
                PostInitializationWrap(_smartObjectController.smartObject);
            else
            {
                // Records the binding so the wrapper unbinds only when it was reached through the
                // signal.
                _signalTriggered = true;
                _smartObjectController.smartObjectCreated.Bind(PostInitializationWrap);
            }

		
		}

        private void PostInitializationWrap(SmartObject smartObject)
        {

	      


            if (_signalTriggered)
                _smartObjectController.smartObjectCreated.Unbind(PostInitializationWrap);

		

            PostInitialization(smartObject);
            Terminate();
        }


        public void Update()
        {
            // Skips frames until the controller exists and has created its object.
            if (_smartObjectController != null && _smartObjectController.smartObject != null)
                UpdateSmartObject(_smartObjectController.smartObject);
        }


        public virtual void PostInitialization(SmartObject smartObject)
        {

        }

        public virtual void UpdateSmartObject(SmartObject smartObject)
        {

        }

        private void Terminate()
        {
            // Also runs when no SmartObjectController is found; once destroyed, UpdateSmartObject
            // stops being called.
            if (destroyAfterInitialization)
                Destroy(this);
        }
    }
}
