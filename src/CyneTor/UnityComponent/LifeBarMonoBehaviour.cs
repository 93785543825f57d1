/*
 * Draws a segmented health bar with three layers: the normal bar, a damage bar that trails behind
 * losses, and a heal bar that shows gains before they merge. Setup builds one image per segment
 * for each layer. The public SetHealth routes each new value to a layer and restarts timers, the
 * timer handlers merge heals and start the damage drain, and Update lerps the damage bar down.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Valmetec.Type;

namespace CyneTor.UnityComponent {

    public class LifeBarMonoBehaviour : MonoBehaviour {

        public GameObject LifeBarSegmentPrefab;

        #region Instances

        public GameObject normalContainer;
        public GameObject damageContainer;
        public GameObject healContainer;

        #endregion

        #region Data

        private int _currentHealth;

        private int _currentDamageHealth;
        private int _startDamageLerp;
        private float _startDamageLerpTime;
        private bool _emptyingDamage = false;

        /// <summary>
        /// Delays the damage drain and restarts on each nonzero change, so rapid hits hold the
        /// damage bar still until durationBeforeDamageBarClears passes after the last hit.
        /// </summary>
        private Timer _changeHealthTimer;

        /// <summary>
        /// Runs while a gain is shown on the heal layer; when it stops, the heal merges into the
        /// normal bar.
        /// </summary>
        private Timer _healTimer;

        /// <summary>
        /// Fraction of the last segment in use; 1 when that segment is full size.
        /// </summary>
        private float _rest;

        #endregion

        #region Settings

        [Header("Settings")]
        public float durationOfDamageBarClear = 1;
        public float durationBeforeDamageBarClears = 1;
        public float healDuration = 1;
        private float LIFE_PER_SEGMENT = 50;

        public Color primaryColor = Color.white;
        public Color secondaryColor = Color.white;
        public Color healColor = Color.white;

        #endregion

        private List<Image> _images = new List<Image>();
        private List<Image> _damageImages = new List<Image>();
        private List<Image> _healImages = new List<Image>();

        private void Update() {
            if (_emptyingDamage) {
                // Mathf.Lerp clamps its factor, so once time is up the value lands on
                // _currentHealth. Example: draining from 200 to 120 over 1 s shows 160 after 0.5
                // s.
                int newValue = (int)Mathf.Lerp(_startDamageLerp, _currentHealth, (Time.time - _startDamageLerpTime) / durationOfDamageBarClear);
                if ((Time.time - _startDamageLerpTime) / durationOfDamageBarClear > 1)
                {
                    _emptyingDamage = false;
                }
                _currentDamageHealth = newValue;
                SetHealth(newValue, _damageImages);
            }
        }

        public void Setup(int totalLife, bool isPlayerTeam) {
            int numberOfSegment = 1;
            // One segment holds all of totalLife, so _rest is 1 for any nonzero totalLife; 200 /
            // 200 gives 1 - (1 - 1) = 1.
            LIFE_PER_SEGMENT = totalLife;
            _rest = 1 - (numberOfSegment - (float)totalLife / LIFE_PER_SEGMENT);

            for (int t = 0; t < numberOfSegment; t++) {
                GameObject lifeBarSegment = GameObject.Instantiate(LifeBarSegmentPrefab, normalContainer != null ? normalContainer.transform : transform, false);
                Image lifeBarImage = lifeBarSegment.GetComponent<Image>();
                _images.Add(lifeBarImage);

                lifeBarImage.color = isPlayerTeam ? primaryColor : secondaryColor;

                if (_rest != 0 && t != numberOfSegment - 1) {
                    // le dernier est non utilisé
                    lifeBarSegment.GetComponent<LayoutElement>().flexibleWidth = 1 / _rest;
                }

                // Damage and heal layers exist only when both containers are set; their colours
                // swap or replace the team colour.
                if (damageContainer && healContainer) {
                    GameObject lifeBarSegmentDamage = GameObject.Instantiate(LifeBarSegmentPrefab, damageContainer.transform, false);
                    Image lifeBarImageDamage = lifeBarSegmentDamage.GetComponent<Image>();
                    lifeBarImageDamage.color = isPlayerTeam ? secondaryColor : primaryColor;
                    _damageImages.Add(lifeBarImageDamage);

                    if (_rest != 0 && t != numberOfSegment - 1) {
                        // le dernier est non utilisé
                        lifeBarSegmentDamage.GetComponent<LayoutElement>().flexibleWidth = 1 / _rest;
                    }

                    GameObject lifeBarSegmentHeal = GameObject.Instantiate(LifeBarSegmentPrefab, healContainer.transform, false);
                    Image lifeBarImageHeal = lifeBarSegmentHeal.GetComponent<Image>();
                    lifeBarImageHeal.color = healColor;
                    _healImages.Add(lifeBarImageHeal);
                    if (_rest != 0 && t != numberOfSegment - 1)
                    {
                        // le dernier est non utilisé
                        lifeBarSegmentHeal.GetComponent<LayoutElement>().flexibleWidth = 1 / _rest;
                    }
                }

            }

            SetHealth(0, _healImages);

            _currentDamageHealth = totalLife;
            _currentHealth = totalLife;
        }

        public void SetHealth(int health) {
            // Without a damage layer, only the normal bar is updated, with no timers and no drain.
            if (damageContainer == null) {
                SetHealth(health, _images);
                return;
            }

            // A gain is drawn on the heal layer only; the normal bar keeps its old value until the
            // heal timer stops.
            if (health > _currentHealth) {
                SetHealth(health, _healImages);
                if (_healTimer == null)
                {
                    _healTimer = new Timer(healDuration, false);
                    _healTimer.Start();
                    _healTimer.stopped.Bind(HealTimerStoppedHandler);
                }
                else {
                    _healTimer.Reset(true);
                }
            }
            else {
                // During a heal, a loss lowers the heal layer, and the normal bar takes the value
                // when the heal timer stops.
                if (_healTimer != null && _healTimer.isRunning)
                {
                    SetHealth(health, _healImages);
                }
                else {
                    SetHealth(health, _images);
                }
            }

            _currentHealth = health;

            // At zero, the damage and heal layers empty at once and any pending drain is
            // cancelled.
            if (_currentHealth == 0)
            {
                SetHealth(_currentHealth, _damageImages);
                SetHealth(_currentHealth, _healImages);
                if (_changeHealthTimer != null) {
                    _changeHealthTimer.Dispose();
                    _changeHealthTimer = null;
                }
                _emptyingDamage = false; 
            }
            else {
                if (_changeHealthTimer == null)
                {
                    _changeHealthTimer = new Timer(durationBeforeDamageBarClears, false);
                    _changeHealthTimer.stopped.Bind(ChangeHpTimerStoppedHandler);
                    _changeHealthTimer.Start();
                }
                else {
                    _changeHealthTimer.Reset(true);
                }

                // A new change cancels a running drain, and the damage bar freezes at its current
                // value until the timer fires again.
                _emptyingDamage = false;
            }
        }

        private void HealTimerStoppedHandler(Timer timer)
        {
            // Merges the heal: the heal layer empties and the normal bar takes the latest health.
            SetHealth(0, _healImages);
            SetHealth(_currentHealth, _images);
        }

        private void ChangeHpTimerStoppedHandler(Timer timer)
        {
            _emptyingDamage = true;
            // The drain starts from what the damage bar shows, not from the health before the last
            // hit.
            _startDamageLerp = _currentDamageHealth;
            _startDamageLerpTime = Time.time;
        }

        private void SetHealth(int health, List<Image> images) {
            for(int t = 0; t < images.Count; t++) {
                // Segment t covers [t·L, (t+1)·L). It is full at or above its top, empty below its
                // bottom, and partial otherwise, with the last segment divided by _rest. Example:
                // with L = 200, a health of 150 gives 0.75.
                if (health >= (t+1) * LIFE_PER_SEGMENT) {
                    images[t].fillAmount = 1;
                } else if (health < t * LIFE_PER_SEGMENT)
                {
                    images[t].fillAmount = 0;
                } else if (_rest != 0 && t == images.Count - 1) {
                    images[t].fillAmount = ((health - LIFE_PER_SEGMENT * t ) / LIFE_PER_SEGMENT) / _rest;
                } else {
                    images[t].fillAmount = (health - LIFE_PER_SEGMENT * t ) / LIFE_PER_SEGMENT;
                }
            }
        }

        public void OnDestroy() {
            if (_changeHealthTimer != null) {
                _changeHealthTimer.Dispose();
            }
            if (_healTimer != null) {
                _healTimer.Dispose();
            }
        }
    }

}
