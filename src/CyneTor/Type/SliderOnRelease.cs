/*
 * A Slider that raises onSliderReleased when the pointer is lifted and passes drag events on only
 * while a press that started on it is held.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CyneTor.Type
{
    internal class SliderOnRelease : Slider
    {
        /// <summary>
        /// Set on pointer down and cleared on pointer up; OnDrag checks it.
        /// </summary>
        private bool shouldDrag;

        private Signal.Signal _onSliderReleased = new Signal.Signal();
        public Signal.Signal onSliderReleased
        {
            get { return _onSliderReleased; }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            // Fires after the base release handling and before the drag gate closes.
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
            // Drag events that arrive without a pointer down on this slider are dropped.
            if (shouldDrag)
            {
                base.OnDrag(eventData);
            }
        }
    }
}
