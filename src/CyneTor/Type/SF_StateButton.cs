/*
 * A state button whose states are SF_State objects, each with its own click callback. A click
 * calls the current state's callback with the state id. Pressing dims the background until
 * release.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace CyneTor.Type
{
    public class SF_StateButton : Jalratix.AbstractStateButton
    {

        /// <summary>
        /// Any other state type is refused with false. Defaults fill a missing sprite or colour,
        /// and the callback is attached before the state is registered.
        /// </summary>
        public bool AddState(Jalratix.IButtonState state, Action<int> callback)
        {
            SF_State s = state as SF_State;
            if (s != null)
            {
                if (s.sprite ==null)
                    s.sprite = defaultSprite;
                if (s.colorUndefined)
                    s.color = defaultColor;
                s.callback = callback;
                return base.AddState(s);
            }
            return false;
        }

        protected override void Click()
        {
            SF_State s = _states[_currentStateId] as SF_State;
            if (s != null && s.callback != null)
                s.callback(_currentStateId);
        }

        protected override void Press(bool isPressed)
        {
            base.Press(isPressed);

            if (isPressed)
            {
                // Only alpha drops, to GameplayConfig.ALPHA_LEVEL_LOCKED; release restores the
                // state's full colour.
                Color imageColor = _imageComponents[0].color;
                imageColor.a = GameplayConfig.ALPHA_LEVEL_LOCKED;
                _imageComponents[0].color = imageColor;
            }
            else
                _imageComponents[0].color = (_states[_currentStateId] as SF_State).color;
        }

    }

}
