/*
 * A three-state text button whose states all share one serialized background sprite. InitButton
 * registers Enabled, Selected and Activated, and only Enabled is built with a true flag. The
 * BUTTONSTATES enum names these NORMAL, LOCK_ON and LOCK. SetState recolours a state at runtime,
 * and OnStateChanged redraws the current state from its SF_ColoredTextButtonState.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalratix;
using CyneTor.Helper;

namespace CyneTor.Type
{
    public class SF_OnOffButton : SF_AbstractStateButton
    {
        /// <summary>
        /// Each member aliases a StateEnum value, so casting it to int gives the same id that
        /// InitButton registers.
        /// </summary>
        public enum BUTTONSTATES
        {
            NORMAL = StateEnum.Enabled,
            LOCK_ON = StateEnum.Selected,
            LOCK = StateEnum.Activated
        }

        [SerializeField]
        protected Sprite _background;

        public override void InitButton()
        {
            base.InitButton();
            AddState(new SF_ColoredTextButtonState((int) StateEnum.Enabled, _background, true));
            AddState(new SF_ColoredTextButtonState((int) StateEnum.Selected, _background, false));
            AddState(new SF_ColoredTextButtonState((int) StateEnum.Activated, _background, false));
        }

        /// <summary>
        /// Accepts only SF_ColoredTextButtonState. A missing sprite or undefined colour is filled
        /// from defaultSprite and defaultColor before the base registers the state.
        /// </summary>
        public bool AddState(IButtonState state)
        {
            var s = state as SF_ColoredTextButtonState;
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

        public void SetState(int stateId, Color backgroundColor, Color secondColor, System.Action<int> callback = null)
        {
            // The base overload runs first to set the callback; the two colours are then written
            // onto the stored state.
            SetState(stateId, callback);
            (_states[stateId] as SF_ColoredTextButtonState).color = backgroundColor;
            (_states[stateId] as SF_ColoredTextButtonState).secondColor = secondColor;
            // Redraws the current state, so the new colours show at once only when stateId is the
            // current one.
            OnStateChanged();
        }

        public void SetTitle(string title)
        {
            // Writes the first cached Text, so the component array must already be filled, which
            // OnStateChanged does on its first run.
            _textComponents[0].text = title;
        }

        protected override void OnStateChanged()
        {
            if (_textComponents == null)
                _textComponents = GetComponentsInChildren<Text>(true);
            if (_imageComponents == null)
                _imageComponents = GetComponentsInChildren<Image>(true);

            if (_states.ContainsKey(_currentStateId))
                (_states[_currentStateId] as SF_ColoredTextButtonState).Update(ref _textComponents, ref _imageComponents, ref _audio);
        }

        /// <summary>
        /// base.Press is not called, so none of the base's press handling runs.
        /// </summary>
        protected override void Press(bool isPressed)
        {
            // No animation.
        }
    }

}
