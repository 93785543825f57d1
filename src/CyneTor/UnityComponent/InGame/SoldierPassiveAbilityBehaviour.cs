/*
 * Plays a short pop-up for a soldier's passive ability: the element rises, grows and fades at
 * once, then hides itself and snaps back. Play reads the current local position and a CanvasGroup
 * on the same GameObject, then starts three parallel one-second iTween value tweens on this
 * GameObject. Only the position tween's completion calls OnShowEnded, which hides both images and
 * restores the saved position. Pause and Resume act on every iTween running on the GameObject, so
 * all three tweens stop and continue together.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace CyneTor.UnityComponent.InGame
{
    public class SoldierPassiveAbilityBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Image _backgroundImage;
        [SerializeField]
        private Image _iconImage;

        /// <summary>
        /// Fetched lazily by Play from the same GameObject; Play needs one there to set alpha.
        /// </summary>
        private CanvasGroup _canvasGroup;

        /// <summary>
        /// Local position captured at the start of each Play so OnShowEnded can put the element
        /// back after the 25-unit rise.
        /// </summary>
        private Vector3 _position = Vector3.zero;

        public SoldierPassiveAbilityBehaviour()
        {

        }

        /// <summary>
        /// Toggles the two image children; either reference may be unassigned and is then skipped.
        /// </summary>
        public void SetActive(bool active)
        {
            if (_backgroundImage != null)
            {
                _backgroundImage.gameObject.SetActive(active);
            }

            if (_iconImage != null)
            {
                _iconImage.gameObject.SetActive(active);
            }
        }

        public void SetIcon(Sprite iconSprite)
        {
            if (_iconImage != null)
            {
                _iconImage.sprite = iconSprite;
            }
        }

        public void Play()
        {
            if (_canvasGroup == null)
            {
                _canvasGroup = GetComponent<CanvasGroup>();
            }

            _position = transform.localPosition;

            Vector2 startingPosition = new Vector2(_position.x, _position.y);
            Vector2 endingPosition = startingPosition + Vector2.up * 25.0f;
            float startingScale = 0.0f;
            float endingScale = 1.0f;
            float animDuration = 1.0f;
            float startingAlpha = 1.0f;
            float endingAlpha = 0.0f;

            // Starting values are applied before the tweens begin so the first frame shows the
            // element fully opaque at zero scale.
            _canvasGroup.alpha = startingAlpha;
            transform.localScale = Vector3.one * startingScale;
            SetActive(true);

            // Linear rise, e.g. from (0, 40) to (0, 65) over one second; only this tween names
            // OnShowEnded, so cleanup happens once, when it finishes.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", startingPosition,
                "to", endingPosition,
                "time", animDuration,
                "easeType", iTween.EaseType.linear,
                "loopType", iTween.LoopType.none,
                "oncomplete", "OnShowEnded",
                "onupdate", (Action<Vector2>)((value) =>
                {
                    transform.localPosition = new Vector3(value.x, value.y, transform.localPosition.z);
                })
            ));

            // The elastic ease overshoots past 1 before settling, giving a bounce on scale.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", startingScale,
                "to", endingScale,
                "time", animDuration,
                "easeType", iTween.EaseType.easeOutElastic,
                "loopType", iTween.LoopType.none,
                "onupdate", (Action<float>)((value) =>
                {
                    transform.localScale = Vector3.one * value;
                })
            ));

            // easeInExpo keeps alpha near 1 for most of the second and drops it sharply at the
            // end.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", startingAlpha,
                "to", endingAlpha,
                "time", animDuration,
                "easeType", iTween.EaseType.easeInExpo,
                "loopType", iTween.LoopType.none,
                "onupdate", (Action<float>)((value) =>
                {
                    _canvasGroup.alpha = value;
                })
            ));
        }

        public void Pause()
        {
            iTween.Pause(gameObject);
        }

        public void Resume()
        {
            iTween.Resume(gameObject);
        }

        /// <summary>
        /// Invoked by name by iTween on this GameObject when the position tween completes.
        /// </summary>
        private void OnShowEnded()
        {
            SetActive(false);
            transform.localPosition = _position;
        }
    }
}
