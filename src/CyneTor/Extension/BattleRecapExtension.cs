/*
 * Binds nothing: all three binding methods are empty, so this context adds no models, controllers
 * or services.
 */
using RenleTia;

namespace CyneTor.Extension
{
    public class BattleRecapExtension : AbstractContextExtension
    {
        public override void BindExtensionControllers()
        {
        }

        public override void BindExtensionModels()
        {
        }

        public override void BindExtensionServices()
        {
        }
    }    
}
