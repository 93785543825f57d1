/*
 * Displays a fill gauge that runs from empty to full over a given duration, then plays a short
 * two-stage scale pulse. StartGauge resets the timer and activates the object, and Update advances
 * the fill each frame while playing and not paused. EndGauge forces a full fill and starts two
 * iTween tweens on this object. When the foreground tween completes, OnShowEnded starts the
 * shrink-back tweens, and their completion hides the halo again. PauseGauge and ResumeGauge freeze
 * and resume both the per-frame fill and the tweens. HideGauge stops the tweens and deactivates
 * the object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.UnityComponent.InGame
{
    public class SoldierAbilityGaugeBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Image _coloredHaloImage;

        [Space]
        [SerializeField]
        private Image _foregroundImage;

        /// <summary>
        /// _isPlaying gates the per-frame fill; it is cleared once the elapsed time reaches the
        /// duration, or by EndGauge.
        /// </summary>
        private bool _isPlaying;
        private bool _isPaused;
        private float _duration;
        private float _elapsedTime;

        public void SetColor(Color color)
        {
            if(_coloredHaloImage != null)
            {
                _coloredHaloImage.color = color;
            }
        }

        public void StartGauge(float duration)
        {
            _isPlaying = true;
            _isPaused = false;
            _duration = duration;
            _elapsedTime = 0f;

            // The halo stays hidden while filling; EndGauge shows it for the pulse.
            _coloredHaloImage.enabled = false;
            _foregroundImage.color = Color.white;
            _foregroundImage.fillAmount = 0f;

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Because the fill is elapsed divided by duration, changing the duration mid-run rescales
        /// it at once: 2s elapsed of 4 gives 0.5, and setting 8 drops the fill to 0.25.
        /// </summary>
        public void UpdateGauge(float duration)
        {
            _duration = duration;
        }

        public void PauseGauge()
        {
            _isPaused = true;
            // iTween.Pause acts on every tween attached to this object, so an end pulse in
            // progress freezes as well.
            iTween.Pause(gameObject);
        }

        public void ResumeGauge()
        {
            _isPaused = false;
            iTween.Resume(gameObject);
        }

        public void EndGauge()
        {
            _isPlaying = false;
            _foregroundImage.fillAmount = 1f;

            const float d = 0.25f;

            Vector3 start = Vector3.one;
            Vector3 endHalo = new Vector3(1.5f, 4f, 1f);
            Vector3 endForeground = new Vector3(1.5f, 2f, 1f);

            _foregroundImage.transform.localScale = start;

            _coloredHaloImage.enabled = true;
            // iTween sends each interpolated Vector3 to the method named by "onupdate", and calls
            // "oncomplete" by name, so these strings must match the private methods below.
            iTween.ValueTo(gameObject, iTween.Hash("from", start, "to", endForeground, "time", d, "easeType", iTween.EaseType.easeInExpo, "loopType", iTween.LoopType.none, "oncomplete", "OnShowEnded", "onupdate", "OnUpdateScale"));
            iTween.ValueTo(gameObject, iTween.Hash("from", start, "to", endHalo, "time", d, "easeType", iTween.EaseType.easeInExpo, "loopType", iTween.LoopType.none, "onupdate", "OnUpdateHaloScale"));
        }

        public void HideGauge()
        {
            // Stopping the tweens before deactivating keeps a pending OnShowEnded or
            // OnDurationStarted from firing later.
            iTween.Stop(gameObject);
            gameObject.SetActive(false);
        }

        public void Update()
        {
            if (_isPlaying && !_isPaused)
            {
                // Clamping sets the fill to exactly 1 on the final frame; elapsed time is added
                // after the fill is written, so the fill trails by one frame.
                if (_elapsedTime >= _duration)
                {
                    _elapsedTime = _duration;
                    _isPlaying = false;
                }

                if (_foregroundImage != null)
                {
                    _foregroundImage.fillAmount = _elapsedTime / _duration;
                }

                _elapsedTime += Time.deltaTime;
            }
        }

        private void OnUpdateScale(Vector3 value)
        {
            _foregroundImage.transform.localScale = value;
        }

        private void OnUpdateHaloScale(Vector3 value)
        {
            _coloredHaloImage.transform.localScale = value;
        }

        private void OnShowEnded()
        {
            const float d = 0.25f;

            // The second stage starts from the scales where the first stage ended.
            Vector3 start = new Vector3(1.5f, 2f, 1f);
            Vector3 endHalo = new Vector3(1.5f, 4f, 1f);
            Vector3 endForeground = Vector3.one;

            iTween.ValueTo(gameObject, iTween.Hash("from", start, "to", endForeground, "time", d, "easeType", iTween.EaseType.easeOutExpo, "loopType", iTween.LoopType.none, "onupdate", "OnUpdateScale"));
            iTween.ValueTo(gameObject, iTween.Hash("from", endHalo, "to", endForeground, "time", d, "easeType", iTween.EaseType.easeOutExpo, "loopType", iTween.LoopType.none, "oncomplete", "OnDurationStarted", "onupdate", "OnUpdateHaloScale"));
        }

        private void OnDurationStarted()
        {
            _coloredHaloImage.enabled = false;
        }
    }
}
