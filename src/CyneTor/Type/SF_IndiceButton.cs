/*
 * A state button that also holds an index, which it passes to the current state's callback on
 * click.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalratix;

namespace CyneTor.Type
{
    public class SF_IndiceButton : SF_AbstractStateButton
    {
        protected int _indice;

        protected override void Click()
        {
            // onClick gets the current state id here, while the callback below gets the index set
            // by SetIndice.
            onClick.Invoke(_currentStateId);

            var s = _states[_currentStateId] as SF_ButtonState;
            if (s != null && s.callback != null)
                s.callback(_indice);
        }

        public void SetIndice(int num)
        {
            _indice = num;
        }

    }

}
