/*
 * Fills the Text component on the same GameObject with a localized string once initialization is
 * complete. The string comes from a text file and key given in the translationTuple. It is
 * upper-cased unless forceToUpped is turned off. The text is set once and is not updated again
 * from this class.
 */
using System;
using RenleTia;
using Valmetec.View;
using ValmetecLang.Event;
using ValmetecLang.Model;
using ValmetecLang.Service;
using ValmetecLang.Type;
using UnityEngine;
using UnityEngine.UI;
using ZalroZa;

namespace CyneTor.View
{

    public class TranslateTextView : AbstractView
    {
        private LangService _langService;

        private Text _text;

        /// <summary>
        /// Public fields are serialized by Unity, so the file, key and casing can be set per object
        /// in the Inspector.
        /// </summary>
        public TranslationTuple translationTuple = new TranslationTuple();

        public bool forceToUpped = true;

        public TranslateTextView()
        {
        }

        public override void Initialize()
        {
            // Both results are discarded; the calls are kept only so initialization waits on these
            // models.
            WaitModel<LangModel>();
            WaitModel<AssetBundleModel>();
            _langService = AbstractContextAccessor.GetService<LangService>(this);
        }

        public override void InitializationComplete()
        {
            // A Text component must be on the same GameObject, or Translate fails when it sets
            // _text.text.
            _text = GetComponent<Text>();          
            Translate();
        }

        private void Translate()
        {
            // The file is resolved by name to an id, and that id is then used to look up the key.
            int fileId = _langService.LoadFileFromName(translationTuple.file);
            string textToTranslate = _langService.GetText(fileId, translationTuple.key);

            if (forceToUpped)
            {
                textToTranslate = textToTranslate.ToUpper();
            }

            _text.text = textToTranslate;
        }
    }
}
