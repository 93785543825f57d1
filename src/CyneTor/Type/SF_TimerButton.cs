/*
 * A button with four backgrounds: Enabled, Locked, Soon and Cooldown. Locked is white at
 * GameplayConfig.ALPHA_LEVEL_LOCKED alpha, so its whole background is drawn translucent, and Soon
 * is the one built with a false flag. A click calls the current state's callback with the state
 * id, and pressing dims the background until release.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalratix;
using CyneTor.Helper;

namespace CyneTor.Type
{
    public class SF_TimerButton : SF_AbstractStateButton
    {
        [SerializeField]
        private Sprite _normalBackground;
        [SerializeField]
        private Sprite _lockBackground;
        [SerializeField]
        private Sprite _soonBackground;
        [SerializeField]
        private Sprite _cooldownBackground;

        public override void InitButton()
        {
            base.InitButton();
            AddState(new SF_ButtonState((int) StateEnum.Enabled, _normalBackground, Color.white, true));
            // Same colour as the pressed look, so a Locked button looks unchanged while it is
            // held.
            AddState(new SF_ButtonState((int) StateEnum.Locked, _lockBackground, new Color(1,1,1,GameplayConfig.ALPHA_LEVEL_LOCKED), true));
            AddState(new SF_ButtonState((int) StateEnum.Soon, _soonBackground, Color.white, false));
            AddState(new SF_ButtonState((int) StateEnum.Cooldown, _cooldownBackground, Color.white, true));
        }

        public void RefreshTitle(string newTitle)
        {
            // Writes the first cached Text, which must already be filled.
            _textComponents[0].text = newTitle;
        }

        protected override void Click()
        {
            var s = _states[_currentStateId] as SF_ButtonState;
            if (s != null && s.callback != null)
                s.callback(_currentStateId);
        }

        protected override void Press(bool isPressed)
        {
            base.Press(isPressed);

            if (isPressed)
            {
                Color imageColor = _imageComponents[0].color;
                imageColor.a = GameplayConfig.ALPHA_LEVEL_LOCKED;
                _imageComponents[0].color = imageColor;
            }
            else
                _imageComponents[0].color = (_states[_currentStateId] as SF_ButtonState).color;
        }

    }

}
