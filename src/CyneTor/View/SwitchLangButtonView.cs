using Valmetec.View;
using ValmetecLang.Event;
using ValmetecLang.Type.Enum;
using Jalratix;
using UnityEngine;

namespace CyneTor.View
{
    /// <summary>
    /// A button of the settings that switches the game to its language (the game restarts in it).
    /// </summary>
    public class SwitchLangButtonView : AbstractView
    {
        [SerializeField]
        private Language.LangParticles _langParticles;

        /// <summary>
        /// Expected on the same GameObject. GetComponent returns null otherwise, and the
        /// AddListener call would then throw.
        /// </summary>
        private AbstractButton _button;

        public SwitchLangButtonView()
        {
        }

        public override void Initialize()
        {
            _button = GetComponent<AbstractButton>();
            _button.onClick.AddListener(OnButtonClicked);
        }

        /// <summary>
        /// A new Language is built from the serialized particles on each click. The int argument
        /// passed by the button is unused.
        /// </summary>
        private void OnButtonClicked(int a)
        {
            Dispatcher.Dispatch(new LangEvent(LangEvent.SWITCH_LANG, new Language(_langParticles)));
        }
    }
}
