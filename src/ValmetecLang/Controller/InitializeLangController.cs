/*
 * Handles INITIALIZE by choosing the active language and readying LangModel with the file root
 * carried by the event.
 */
using Valmetec.Controller;
using Valmetec.Event;
using RenleTia;
using ValmetecLang.Event;
using ValmetecLang.Model;
using ValmetecLang.Type.Enum;
using UnityEngine;

namespace ValmetecLang.Controller
{
	public class InitializeLangController : AbstractController
	{
		private LangModel _langModel = null;

		public override void CreationComplete()
		{
			_langModel = GetModel<LangModel>();
		}

		public override void Execute()
		{
			LangEvent langEvent = GetEvent<LangEvent>();
			
			Language defaultLanguage = langEvent.lang;
			// A language saved by SwitchLangController wins, and the event's language is only the
			// fallback when nothing is stored; the int must be 0 to 12 for a file suffix to exist.
			Language.LangParticles language = 
					(Language.LangParticles)PlayerPrefs.GetInt(LangModel.PLAYER_PREF_LANGUAGE_STORAGE_KEY, (int)defaultLanguage.particles);
			Language currentLanguage = new Language(language);

			_langModel.InitializeModel(currentLanguage, langEvent.fileRoot);
		}

		public override void Reset() { }
	}
}
