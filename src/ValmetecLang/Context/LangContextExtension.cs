/*
 * Wires language support into the context: each LangEvent id gets its controller, LangModel and
 * LangService are registered, and at start an INITIALIZE event hands the file root and default
 * language to InitializeLangController.
 */
using RenleTia;
using Valmetec.EventDispatcher;
using ValmetecLang.Model;
using ValmetecLang.Service;
using ValmetecLang.Event;
using ValmetecLang.Controller;
using ValmetecLang.Type.Enum;

namespace ValmetecLang.Context
{
    public class LangContextExtension : AbstractContextExtension
	{
		private string _translatedFileRoot = "";
        private Language.LangParticles _defaultLang = Language.LangParticles.FA_UX;

		public LangContextExtension(string translatedFileRoot, Language.LangParticles defaultLang = Language.LangParticles.FA_UX)
		{
			_translatedFileRoot = translatedFileRoot;
            _defaultLang = defaultLang;
		}
		public override void BindExtensionControllers()
		{
			BindController<InitializeLangController>(LangEvent.INITIALIZE);
			BindController<SwitchLangController>(LangEvent.SWITCH_LANG);
		}

		public override void BindExtensionModels()
		{
			BindModelAsSingleton<LangModel>();
		}

		public override void BindExtensionServices()
		{
			BindService<LangService>();
		}

		public override void DispatchStartEvents(Dispatcher dispatcher)
		{
			// The root is later prefixed directly to file names, so it needs its trailing slash,
			// e.g. "JSON/OutputText/".
			dispatcher.Dispatch(new LangEvent(LangEvent.INITIALIZE, _translatedFileRoot, new Language(_defaultLang)));
		}
	}
}
