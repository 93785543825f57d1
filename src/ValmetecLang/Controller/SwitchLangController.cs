/*
 * Handles SWITCH_LANG by saving the chosen language as an int preference and then reloading the
 * first scene.
 */
using Valmetec.Controller;
using RenleTia;
using ValmetecLang.Event;
using ValmetecLang.Model;
using ValmetecLang.Type.Enum;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ValmetecLang.Controller
{
	public class SwitchLangController : AbstractController
	{
		private LangModel _langModel = null;

		public override void CreationComplete()
		{
			_langModel = GetModel<LangModel>();
		}

		public override void Execute()
		{
			LangEvent langEvent = GetEvent<LangEvent>();

			Language newLanguage = langEvent.lang;

			// The model is left untouched here; this stored value is what InitializeLangController
			// reads back.
			PlayerPrefs.SetInt(LangModel.PLAYER_PREF_LANGUAGE_STORAGE_KEY, (int)newLanguage.particles);

			SceneManager.LoadScene(0);
		}

		public override void Reset() { }
	}
}
