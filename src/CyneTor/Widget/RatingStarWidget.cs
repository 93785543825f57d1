/*
 * Drives one star in a rating row. It colours its icon as selected or unselected, pulses its halo
 * in a loop, plays a short grow-and-shrink bounce, and reports button clicks as its own index.
 * Init must run first, because it stores the index and hooks up the button; the owning row then
 * listens to onStarClicked. All scale animations are iTween value tweens whose update callbacks
 * write localScale on each frame.
 */
using System;
using Signal;
using CyneTor.Helper;
using CyneTor.Type;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
    public class RatingStarWidget : MonoBehaviour
    {
        [SerializeField]
        private Image     _icon;
        [SerializeField]
        private Image     _halo;
        [SerializeField]
        private SF_BasicButton _button;

        private Signal<int> _onStarClicked = new Signal<int>();
        public Signal<int> onStarClicked { get { return _onStarClicked; } }

        /// <summary>
        /// Zero-based position of this star in its row, set by Init and sent with every click.
        /// </summary>
        private int _index = 0;

        public void Init(int starIndex)
        {
            _index = starIndex;

            _button.onClick.AddListener(StarClickHandler);
            // The halo colour is set only once here; DisplayHalo just shows, hides and scales the
            // halo.
            _halo.color = CustomColorHelper.SUN_YELLOW;
        }

        public void Select(bool isSelected)
        {
            if (isSelected)
            {
                _icon.color = CustomColorHelper.SUN_YELLOW;
                return;
            }

            _icon.color = CustomColorHelper.DISABLE_GREY;
        }

        public void DisplayHalo(bool display)
        {
            _halo.gameObject.SetActive(display);

            if (display)
            {
                float from = 1.5f;
                float to = 2f;
                float time = 1.0f;

                // Loops the halo's scale between 1.5 and 2, taking 1 second each way with sine
                // easing, until the hide branch calls iTween.Stop.
                iTween.ValueTo(_halo.gameObject, iTween.Hash("from", from, "to", to, "time", time, "easeType", iTween.EaseType.easeInOutSine, "loopType", iTween.LoopType.pingPong, "onupdate", (Action<float>)delegate (float value)
                {
                    _halo.transform.localScale = Vector3.one * value;
                }));
            }
            else
            {
                // Ends the pulse; the halo keeps whatever scale it had reached.
                iTween.Stop(_halo.gameObject);
            }
        }

        public void NeedSelectionFeedback(float delay)
        {
            float from = 1.0f;
            float to = 1.3f;
            float duration = 0.2f;

            // Grows the whole star from scale 1 to 1.3 over 0.2 s, starting after delay. iTween's
            // oncomplete calls FeedbackReturn by name on this GameObject, so renaming that method
            // silently removes the return half.
            iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", to, "time", duration, "delay", delay, "easeType", iTween.EaseType.easeInQuad, "loopType", iTween.LoopType.none, "onupdate", (Action<float>)delegate (float value)
            {
                transform.localScale = Vector3.one * value;

            }, "oncomplete", "FeedbackReturn"));
        }

        public void FeedbackReturn()
        {
            float from = 1.3f;
            float to = 1.0f;
            float duration = 0.2f;

            // The return half goes from 1.3 back to 1 over 0.2 s with no delay, so a full bounce
            // lasts 0.4 s plus the starting delay.
            iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", to, "time", duration, "easeType", iTween.EaseType.easeInQuad, "loopType", iTween.LoopType.none, "onupdate", (Action<float>)delegate (float value)
            {
                transform.localScale = Vector3.one * value;

            }));
        }

        private void StarClickHandler(int a)
        {
            // The button's int argument is ignored; the star always reports its own stored index.
            _onStarClicked.Execute(_index);
        }
    }
}
