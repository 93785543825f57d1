/*
 * Context extension that wires the background feature together. It binds BackgroundController to
 * both BackgroundEvent ids and registers BackgroundModel and BlurService with the context.
 */
using RenleTia;
using CyneTor.Controller;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Service;

namespace CyneTor.Extension
{
    public class BackgroundExtension : AbstractContextExtension
    {
        public BackgroundExtension()
        {
        }

        /// <summary>
        /// The same controller type is bound to ADD and to REMOVE, so one controller handles both
        /// background events.
        /// </summary>
        public override void BindExtensionControllers()
        {
            BindController<BackgroundController>(BackgroundEvent.ADD);
            BindController<BackgroundController>(BackgroundEvent.REMOVE);
        }

        public override void BindExtensionModels()
        {
            BindModel<BackgroundModel>();
        }

        public override void BindExtensionServices()
        {
            BindService<BlurService>();
        }
    }
}
