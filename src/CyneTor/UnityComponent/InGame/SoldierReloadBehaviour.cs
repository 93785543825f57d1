/*
 * Shows a reload gauge whose foreground fill follows a Timer handed in by StartGauge. Update polls
 * that timer every frame, and OnDestroy disposes the last timer received, so this behaviour takes
 * ownership of it.
 */
using UnityEngine;
using Fentanor.AI.Core.Msa;
using UnityEngine.UI;

namespace CyneTor.UnityComponent.InGame
{
    public class SoldierReloadBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Image _backgroundImage;
        [SerializeField]
        private Image _foregroundImage;
        [SerializeField]
        private Image _iconImage;

        private Timer _timer;

        public SoldierReloadBehaviour()
        {

        }

        private void OnDestroy()
        {
            if (_timer != null)
            {
                _timer.Dispose();
            }
        }

        public void SetActive(bool active)
        {
            if (_backgroundImage != null)
            {
                _backgroundImage.gameObject.SetActive(active);
            }

            if (_foregroundImage != null)
            {
                _foregroundImage.gameObject.SetActive(active);
            }

            if (_iconImage != null)
            {
                _iconImage.gameObject.SetActive(active);
            }
        }

        public void StartGauge(Timer timer)
        {
            if (_foregroundImage != null)
            {
                // Resets the fill to empty before the first Update so a new gauge does not show
                // the previous value.
                _foregroundImage.fillAmount = 0.0f;
            }

            _timer = timer;

            SetActive(true);
        }

        public void StopGauge()
        {
            SetActive(false);
        }

        /// <summary>
        /// Fill is totalTime divided by time while running, e.g. 0.5 of 2.0 gives 0.25; once the
        /// timer is not running the fill is pinned to full. StopGauge only hides the images, so
        /// this keeps updating while a timer is held.
        /// </summary>
        private void Update()
        {
            if (_timer != null && _foregroundImage != null)
            {
                if (_timer.isRunning)
                {
                    _foregroundImage.fillAmount = (_timer.totalTime / _timer.time);
                }
                else
                {
                    _foregroundImage.fillAmount = 1.0f;
                }
            }
        }
    }
}
