/*
 * Carries a language and, for INITIALIZE, the translated-file root from the context to the
 * language controllers.
 */
using Valmetec.Event;
using ValmetecLang.Type.Enum;

namespace ValmetecLang.Event
{
	public class LangEvent : ValmetecEvent
	{
		/// <summary>
		/// Both ids are drawn once, during static initialization.
		/// </summary>
		public static readonly int INITIALIZE = EventIdProvider.GetNextId("LangEvent.INIT");
		public static readonly int SWITCH_LANG = EventIdProvider.GetNextId("LangEvent.SWITCH");

		private string _fileRoot = "";
		public string fileRoot { get { return _fileRoot; } }

		private Language _lang = null;
		public Language lang { get { return _lang; } }

		public LangEvent(int id, string fileRoot, Language defaultLanguage) : base(id)
		{
			_fileRoot = fileRoot;
			_lang = defaultLanguage;
		}

		/// <summary>
		/// Used for SWITCH_LANG: fileRoot stays empty, since SwitchLangController only reads lang.
		/// </summary>
		public LangEvent(int id, Language newLanguage) : base(id)
		{
			_lang = newLanguage;
		}
	}
}
