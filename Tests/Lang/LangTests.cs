/*
 * Starts a context that binds an asset loading service and plugs in the language extension, then
 * finds the LangService in the running context. The tests read keys from text files loaded by name
 * and switch the language with a dispatched LangEvent.
 */
using System.Collections.Generic;
using RenleTia;
using RenleTia.Context;
using Tests.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using ValmetecLang.Context;
using ValmetecLang.Event;
using ValmetecLang.Model;
using ValmetecLang.Service;
using ValmetecLang.Type.Enum;
using Xunit;
using ZalroZa;

namespace Tests.Lang
{
    public class LangTests : ContextTest
    {
        public class LangContext : AbstractContext
        {
            public override void Bind()
            {
                BindService<LoadAssetService>();
                PlugExtension(new LangContextExtension("JSON/OutputText/", Language.LangParticles.OT));
            }
        }

        public class LangContextProxy : AbstractContextProxy
        {
            public override AbstractContext CreateContext()
            {
                return new LangContext();
            }
        }

        /// <summary>
        /// Removes the stored language so that each test starts on the default one; the switch test
        /// stores French under this key.
        /// </summary>
        public LangTests()
        {
            PlayerPrefs.DeleteKey(LangModel.PLAYER_PREF_LANGUAGE_STORAGE_KEY);
        }

        private static LangService StartLang()
        {
            StartProxy<LangContextProxy>();
            EngineLoop.RunFrames(3);
            return (LangService)current.services.Find(service => service is LangService);
        }

        [Fact]
        public void TextComesByKeyFromTheFileOfTheDefaultLanguage()
        {
            LangService lang = StartLang();
            int generic = lang.LoadFileFromName("UI/Generic");

            // An unknown key gives the fixed text "missing text", loading the same name again
            // returns the same handle, and a file that isn't found gives -1.
            Assert.Equal("Confirm", lang.GetText(generic, "CONFIRM"));
            Assert.Equal("missing text", lang.GetText(generic, "NO_SUCH_KEY"));
            Assert.Equal(generic, lang.LoadFileFromName("UI/Generic"));
            Assert.Equal(-1, lang.LoadFileFromName("Item/Nothing"));
        }

        [Fact]
        public void SwitchingLanguageStoresItAndReloadsTheFirstScene()
        {
            StartLang();
            GameObject proxy = GameObject.Find(typeof(LangContextProxy).Name);
            GameObject kept = new GameObject("kept");
            Object.DontDestroyOnLoad(kept);
            var loaded = new List<string>();
            SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name + " " + mode);

            current.dispatcher.Dispatch(new LangEvent(LangEvent.SWITCH_LANG, new Language(Language.LangParticles.FR_FR)));
            Assert.Equal((int)Language.LangParticles.FR_FR, PlayerPrefs.GetInt(LangModel.PLAYER_PREF_LANGUAGE_STORAGE_KEY));
            // The choice is saved at once, but the scene is reloaded only on the next step, so the
            // proxy still exists here. Unity's == is used because a destroyed object compares
            // equal to null only through it.
            Assert.True(proxy != null);

            EngineLoop.Step();
            Assert.Equal(new[] { "Main Single" }, loaded);
            Assert.True(proxy == null);
            Assert.True(kept != null);

            // With French stored, a fresh start reads the French text for the same key.
            LangService lang = StartLang();
            Assert.Equal("Confirmer", lang.GetText(lang.LoadFileFromName("UI/Generic"), "CONFIRM"));
        }
    }
}
