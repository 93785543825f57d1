/*
 * Picks the click sound from the button state passed to the handler: the success clip for Success
 * and the failed clip for every other value, both on the effects source.
 */
using RenleTia;
using CyneTor.Enum;

namespace CyneTor.View
{
	public class AbstractStateButtonAudioClipView : AbstractButtonAudioClipView
    {
        public AbstractStateButtonAudioClipView() {}

        protected override void OnClickHandler(int buttonState)
        {
            ButtonStateEnum buttonStateEnum = (ButtonStateEnum) buttonState;

            if (buttonStateEnum == ButtonStateEnum.Success)
            {
                _musicService.PlayQuickSound((uint)AudioSourceKeyEnum.EFFECTS, AudioClipKeyEnum.BUTTON_CLICK_SUCCESS);
            }
            else
            {
                _musicService.PlayQuickSound((uint)AudioSourceKeyEnum.EFFECTS, AudioClipKeyEnum.BUTTON_CLICK_FAILED);
            }
        }
    }

    
}
