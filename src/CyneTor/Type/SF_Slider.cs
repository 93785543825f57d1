/*
 * A UI Slider with plus and minus step buttons, a value label and a release signal. InitSlider
 * ties value changes to the buttons' states and gives each button a step callback. Both pointer
 * release and each button step raise onSliderReleased, so listeners can act once per finished
 * change rather than on every drag update. Drag events pass through only while a press that began
 * on this slider is held.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Jalratix;
using CyneTor.Tool;
using StateEnum = CyneTor.Type.SF_AbstractStateButton.StateEnum;

namespace CyneTor.Type
{
    public class SF_Slider : Slider
    {
        public SF_StandardButton _plusButton;
        public SF_StandardButton _minusButton;
        public CustomText _currentValue;

        /// <summary>
        /// Raised on pointer up and after each button step.
        /// </summary>
        private Signal.Signal _onSliderReleased = new Signal.Signal();
        public Signal.Signal onSliderReleased
        {
            get { return _onSliderReleased; }
        }

        public void InitSlider()
        {
            // Gestions des valeurs minis/maxis du slider
            onValueChanged.AddListener(RefreshButtons);

            _minusButton.InitButton();
            _minusButton.SetState(0, OnDecreaseTempLevel);

            _plusButton.InitButton();
            _plusButton.SetState(0, OnIncreaseTempLevel);
        }

        public void RefreshCurrentValueDisplay(string currentValue)
        {
            _currentValue.text = currentValue;
        }

        /// <summary>
        /// Runs only when the value changes, so the buttons get their first state from the first
        /// change after InitSlider. Example with range 0 to 10: at 0, minus is Disabled and plus
        /// Enabled; at 10 it is the reverse; at 5 both are Enabled.
        /// </summary>
        private void RefreshButtons(float value)
        {
            if (value <= minValue)
                _minusButton.ChangeState((int) StateEnum.Disabled);
            else
                _minusButton.ChangeState((int) StateEnum.Enabled);

            if (value >= maxValue)
                _plusButton.ChangeState((int) StateEnum.Disabled);
            else
                _plusButton.ChangeState((int) StateEnum.Enabled);

        }

        /// <summary>
        /// Set on pointer down and cleared on pointer up; OnDrag forwards only while it is true.
        /// </summary>
        private bool shouldDrag;
        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            // The signal fires after the base has handled the release and before the drag gate
            // closes.
            onSliderReleased.Execute();
            shouldDrag = false;
        }
        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            shouldDrag = true;
        }
        public override void OnDrag(PointerEventData eventData)
        {
            if (shouldDrag)
            {
                base.OnDrag(eventData);
            }
        }

        public void OnIncreaseTempLevel(int a)
        {
            // Slider clamps the assigned value to its range and raises onValueChanged when the
            // value changes, which refreshes the buttons.
            value = value + 1;
            onSliderReleased.Execute();
        }

        public void OnDecreaseTempLevel(int a)
        {
            value = value - 1;
            onSliderReleased.Execute();
        }

    }
}
