/*
 * A switch button that carries an index and has two states, Enabled and Selected, which tint a
 * shared background and its icon. It accepts states only as SF_ColoredIconButtonState and fills a
 * missing sprite or colour from the button defaults. Each state change redraws the current state
 * through that state's Update.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalratix;
using CyneTor.Helper;

namespace CyneTor.Type
{
    public class SF_IconSwitchButton : SF_IndiceButton
    {
        [SerializeField]
        protected Sprite _background;

        public override void InitButton()
        {
            base.InitButton();
            AddState(new SF_ColoredIconButtonState((int) StateEnum.Enabled, _background, CustomColorHelper.TURQUOISE, CustomColorHelper.PUR_WHITE, true));
            AddState(new SF_ColoredIconButtonState((int) StateEnum.Selected, _background, CustomColorHelper.CLEAR_BLUE, CustomColorHelper.PUR_BLACK, false));
        }

        protected override void Click()
        {
            // The state's callback runs first with the stored index, then onClick is raised with
            // that same index rather than the state id.
            var s = _states[_currentStateId] as SF_ButtonState;
            if (s != null && s.callback != null)
                s.callback(_indice);

            onClick.Invoke(_indice);
        }

        public bool AddState(IButtonState state)
        {
            // Hides the base AddState; a state of any other type is refused with false and never
            // registered.
            var s = state as SF_ColoredIconButtonState;
            if (s != null)
            {
                if (s.sprite ==null)
                    s.sprite = defaultSprite;
                if (s.colorUndefined)
                    s.color = defaultColor;
                return base.AddState(s);
            }
            return false;
        }
        protected override void OnStateChanged()
        {
            // Components are looked up once, inactive children included, and reused on later state
            // changes.
            if (_textComponents == null)
                _textComponents = GetComponentsInChildren<Text>(true);
            if (_imageComponents == null)
                _imageComponents = GetComponentsInChildren<Image>(true);

            // If no state is registered under the current id, nothing is redrawn.
            if (_states.ContainsKey(_currentStateId))
                (_states[_currentStateId] as SF_ColoredIconButtonState).Update(ref _textComponents, ref _imageComponents, ref _audio);
        }

    }

}
