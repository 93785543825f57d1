/*
 * Shows a starting-order badge that fades in and then out through its CanvasGroup alpha. Play
 * fades in over 0.5 s, iTween then calls OnShowEnded to fade out over 0.5 s, and OnHideEnded hides
 * the parts and restores the saved local position. A CanvasGroup must sit on the same object,
 * because Play fetches it and uses it unchecked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Model;

namespace CyneTor.UnityComponent
{
    public class StartingOrderBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Image _backgroundImage;

        [SerializeField]
        private Image _orderImage;

        [SerializeField]
        private Text _orderText;

        private CanvasGroup _canvasGroup;
        /// <summary>
        /// Saved by Play and restored by OnHideEnded, so any move of the transform during the
        /// animation is undone.
        /// </summary>
        private Vector3 _position = Vector3.zero;

        public void SetActive(bool active)
        {
            if (_backgroundImage != null)
                _backgroundImage.gameObject.SetActive(active);

            if (_orderImage != null)
                _orderImage.gameObject.SetActive(active);

            if (_orderText != null)
                _orderText.gameObject.SetActive(active);
        }

        public void SetIcon(Sprite sprite)
        {
            if (_orderImage != null)
                _orderImage.sprite = sprite;
        }

        /// <summary>
        /// The text is upper-cased and must not be null, because ToUpper is called on it.
        /// </summary>
        public void SetText(string text)
        {
            if (_orderText != null)
                _orderText.text = text.ToUpper();
        }

        public void Play()
        {
            if (_canvasGroup == null)
                _canvasGroup = GetComponent<CanvasGroup>();

            // Color.black * 0.4 scales every channel, so the result is (0, 0, 0, 0.4): a 40% black
            // tint.
            _backgroundImage.material.SetColor(ShaderModel.color, Color.black * 0.4f);

            // Play animation
            _position = transform.localPosition;
            const float duration = 0.5f;
            const float showFrom = 0f;
            const float showTo = 1f;

            // Alpha is set to 0 before the parts are activated, so they never appear at full
            // opacity for a frame.
            _canvasGroup.alpha = showFrom;
            SetActive(true);
            iTween.ValueTo(gameObject, iTween.Hash(
               "from", showFrom,
               "to", showTo,
               "time", duration,
               "easeType", iTween.EaseType.easeOutExpo,
               "loopType", iTween.LoopType.none,
               "oncomplete", "OnShowEnded",
               "onupdate", (Action<float>)((float value) => { _canvasGroup.alpha = value; })
            ));
        }

        void OnShowEnded()
        {
            const float hideDuration = 0.5f;
            const float hideFrom = 1f;
            const float hideTo = 0f;
            // Starts the fade-out at exactly 1, whatever value the ease-out tween ended on.
            _canvasGroup.alpha = hideFrom;
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", hideFrom,
                "to", hideTo,
                "time", hideDuration,
                "easeType", iTween.EaseType.easeInExpo,
                "loopType", iTween.LoopType.none,
                "oncomplete", "OnHideEnded",
                "onupdate", (Action<float>)((float value) => { _canvasGroup.alpha = value; })
            ));
        }

        void OnHideEnded()
        {
            SetActive(false);
            transform.localPosition = _position;
            _canvasGroup.alpha = 0f;
        }
    }
}
