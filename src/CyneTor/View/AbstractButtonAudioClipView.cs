/*
 * Plays the success click sound on the effects audio source whenever the AbstractButton on the
 * same GameObject is clicked; subclasses override OnClickHandler to choose the clip from the
 * button state.
 */
using Jalratix;
using RenleTia;
using Valmetec.View;
using CyneTor.Enum;
using CyneTor.Model;
using CyneTor.Service;
using UnityEngine;

namespace CyneTor.View
{
    using SF = CyneTor;
    using UC = CyneTor.UnityComponent;

	public class AbstractButtonAudioClipView : AbstractView
    {
        protected AbstractButton _button;
        protected MusicService _musicService;

        public AbstractButtonAudioClipView() { }

        public override void InitializationComplete()
        {
            _musicService = this.GetService<MusicService>();

            // An AbstractButton must be on this GameObject for the click listener to be added.
            _button = GetComponent<AbstractButton>();
            _button.onClick.AddListener(OnClickHandler);
        }

        protected virtual void OnClickHandler(int buttonState)
        {
            _musicService.PlayQuickSound((uint)AudioSourceKeyEnum.EFFECTS, AudioClipKeyEnum.BUTTON_CLICK_SUCCESS);
        }
    }
}
