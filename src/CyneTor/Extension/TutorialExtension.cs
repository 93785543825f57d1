	/*
	 * Binds the UI and tutorial models, the tutorial service, and three controllers on
	 * RegisterTutorialEvent keys for registering a view, saving progression and forgetting a view.
	 */
	using RenleTia;

	using CyneTor.Controller;
	using CyneTor.Event;
	using CyneTor.Model;

namespace CyneTor.Extension
{

	public class TutorialExtension : AbstractContextExtension
	{

        public override void BindExtensionModels()
		{
			BindModel< UIModel >();
			BindModel< TutorialModel >();
        }

        public override void BindExtensionControllers()
        {
			BindController< RegisterTutorialViewController >( RegisterTutorialEvent.REGISTER_KEY );
			BindController< SaveTutorialProgressionController >( RegisterTutorialEvent.SAVE );
			BindController< ForgetTutorialViewController >( RegisterTutorialEvent.FORGET );
		}

        public override void BindExtensionServices()
        {
			// The type is qualified with Service because this file has no using for
			// CyneTor.Service.
			BindService<Service.TutorialService>();
        }

    }

}
