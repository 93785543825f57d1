/*
 * Records, through a read-only flag, that post-initialization has run for a smart object, then
 * raises the initialized signal.
 */
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Signal;

namespace CyneTor.AI.PostInitController
{
    public class AbilitiesPostSmartObjectCreationController : PostSmartObjectCreationController
    {
        private bool _initialize = false;

        public Signal.Signal initialized = new Signal.Signal();

        public AbilitiesPostSmartObjectCreationController() : base() { }

        public bool initialize
        {
            get
            {
                return _initialize;
            }
        }

        public override void PostInitialization(SmartObject smartObject)
        {
            destroyAfterInitialization = false;

            // The flag is set before the signal fires, so handlers that read initialize already
            // see true.
            _initialize = true;

            this.initialized.Execute();
        }
    }
}
