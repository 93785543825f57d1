/*
 * Drives a shader-based health bar. It tracks hp, shield and, for heal and damage, a pending
 * amount plus an animated amount, and each frame writes their fractions of _hpMax and the chunk
 * layout to a cloned material. Heal and Damage add to the pending amounts. After a countdown with
 * no further calls, Update moves each pending amount into its animated amount, which drains at a
 * speed sampled from a curve. A draining heal adds whole points to hp. Damage is absorbed by
 * shield, then animated heal, then pending heal, then hp. A hit that is large relative to _hpMax
 * plays a burst effect and shakes the bar and a sibling ability gauge until the animated damage
 * has drained. Init supplies the maximum and the chunk boundaries, and OnDestroy frees the
 * materials that Start clones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Type;
using CyneTor.Model;

namespace CyneTor.UnityComponent.InGame
{
    [HelpURL("https://wiki.example/docs/health-bar")]
    [RequireComponent(typeof(Image))]
    public class SoldierHealthBarBehaviour : MonoBehaviour
    {
        [SerializeField]
        public Color color = Color.white;
        [SerializeField]
        public Color alternateColor = Color.white;

        [Space]
        [SerializeField]
        private Color _healColor = Color.green;
        [SerializeField]
        private Color _damageColor = Color.red;
        [SerializeField]
        private Color _shieldColor = Color.blue;

        [Space]
        [SerializeField]
        private float _healCountdown = 0.5f;
        [SerializeField]
        private float _damageCountdown = 0.5f;

        [Space]
        [Tooltip("Speed depends on the animated Heal/Damage amount and the total HP amount (egg. X=0.5 means the current animated amount is half of HPMax)")]
        [SerializeField]
        private AnimationCurve _animationSpeed = new AnimationCurve();
        [Tooltip("Speed depends on the animated Shield amount and the total HP amount (egg. X=0.5 means the current animated amount is half of HPMax)")]
        [SerializeField]
        private AnimationCurve _shieldAnimationSpeed = new AnimationCurve();

        [Space]
        [Range(0f, 1f)]
        [SerializeField]
        private float _burstThreshold = 0.25f;

        [Space]
        [SerializeField]
        private AnimationCurve _burstFxStartingScaleCurve = new AnimationCurve();

        [Space]
        [SerializeField]
        private Image _burstFxImage;
        [SerializeField]
        private Image _damageFxImage;
        [SerializeField]
        private Image _healFxImage;
        [SerializeField]
        private Image _shieldFxImage;

        [HideInInspector]
        public bool isPaused;
        [HideInInspector]
        public Color baseColor = Color.white;

        private Canvas _canvas;
        private Canvas _parentCanvas;
        private Image _image;

        private List<Boundary> _boundaries;

        /// <summary>
        /// x and y are the bar's width and height after parent scaling, set in Start. x also places
        /// the effects and sets the chunk width.
        /// </summary>
        private Vector4 _size = new Vector4(-1f, -1f, 0f, 0f);

        /// <summary>
        /// _chunkValue is hp per chunk; _chunkCount is _hpMax divided by it and may be fractional.
        /// The -1 values mark that they are not yet computed.
        /// </summary>
        private int _chunkValue = -1;
        private float _chunkCount = -1f;

        /// <summary>
        /// _initialHpMax is fixed by Init. _hpMax grows above it when all segments together exceed
        /// it, and _oldHpMax is the value of _hpMax at the last ComputeBounds.
        /// </summary>
        private float _initialHpMax;
        private float _oldHpMax;
        private float _hpMax;
        private float _hp;

        /// <summary>
        /// A curve sample, multiplied by _initialHpMax when applied. Damage instead stores its
        /// speed already multiplied.
        /// </summary>
        private float _healAnimationSpeed = 1f;
        private float _heal;

        private float _shield;

        private float _damage;

        private float _animatedHeal;
        /// <summary>
        /// Carries the fractional part of heal points between frames, so hp rises only in whole
        /// points.
        /// </summary>
        private float _acc;
        private float _animatedShield;
        /// <summary>
        /// The animated shield at the moment shield was removed; it fixes the curve input, and so
        /// the drain speed, for that removal.
        /// </summary>
        private float _startingAnimatedShield;
        private float _animatedDamage;
        private float _damageAnimationSpeed = 1f;

        private float _healElapsedTime;
        private float _damageElapsedTime;

        private float _shakingElapsedTime;
        private float _burstFxElapsedTime;
        private float _healFxElapsedTime;
        private float _damageFxElapsedTime;
        private float _shieldFxElapsedTime;
  
        private Vector3 _position = Vector3.zero;
        private Vector3 _gaugePosition = Vector3.zero;
        /// <summary>
        /// Limits the burst to one per damage cycle; it is cleared once the animated damage has
        /// drained.
        /// </summary>
        private bool _bursted;

        private SoldierAbilityGaugeBehaviour _gaugeBehaviour;

        private List<Material> _ownedMaterials;

        private void Start()
        {
            {
                // Each effect image gets its own material copy, so the per-instance CUSTOM_TIME
                // writes do not change the shared material. HideAndDontSave objects are not
                // unloaded automatically, which is why they are kept in _ownedMaterials and
                // destroyed in OnDestroy.
                Material material = new Material(_burstFxImage.material);
                material.hideFlags = HideFlags.HideAndDontSave;
                _burstFxImage.material = material;
                _burstFxImage.enabled = false;
            }

            {
                Material material = new Material(_damageFxImage.material);
                material.hideFlags = HideFlags.HideAndDontSave;
                _damageFxImage.material = material;
                _damageFxImage.enabled = false;
            }

            {
                Material material = new Material(_healFxImage.material);
                material.hideFlags = HideFlags.HideAndDontSave;
                _healFxImage.material = material;

                _healFxImage.enabled = false;
            }
            {
                Material material = new Material(_shieldFxImage.material);
                material.hideFlags = HideFlags.HideAndDontSave;
                _shieldFxImage.material = material;
                _shieldFxImage.enabled = false;
            }

            // The search includes inactive objects. overrideSorting lets Update raise this canvas
            // one order above the parent canvas.
            _canvas = GetComponentInChildren<Canvas>(true);
            _canvas.overrideSorting = true;

            _parentCanvas = transform.parent.GetComponent<Canvas>();

            _image = GetComponent<Image>();
            _image.material = new Material(_image.material);
            _image.material.hideFlags = HideFlags.HideAndDontSave;

            // Set colors
            _image.material.SetColor(ShaderModel.healthBar_healColor, _healColor);
            _image.material.SetColor(ShaderModel.healthBar_damageColor, _damageColor);
            _image.material.SetColor(ShaderModel.healthBar_shieldColor, _shieldColor);

            RectTransform rectTransform = GetComponent<RectTransform>();
            // The size is scaled by the parent's scale: a rect 200 wide under a parent scaled 0.5
            // gives 100.
            _size.x = rectTransform.rect.width * rectTransform.parent.localScale.x;
            _size.y = rectTransform.rect.height * rectTransform.parent.localScale.y;
            _image.material.SetVector(ShaderModel.healthBar_size, _size);
          
            // This is the rest position, restored after a burst shake.
            _position = transform.localPosition;

            _ownedMaterials = new List<Material>
            {
                _burstFxImage.material,
                _damageFxImage.material,
                _healFxImage.material,
                _shieldFxImage.material,
                _image.material
            };
        }

        private void OnDestroy()
        {
            if (_ownedMaterials == null)
            {
                return;
            }

            for (int i = 0; i < _ownedMaterials.Count; ++i)
            {
                if (_ownedMaterials[i] != null)
                {
                    Destroy(_ownedMaterials[i]);
                }
            }

            _ownedMaterials = null;
        }

        /// <summary>
        /// Init must run before the first Update, because ComputeBounds reads _boundaries.
        /// </summary>
        public void Init(float hpMax, float startHp, List<Boundary> boundaries)
        {
            _hpMax = _initialHpMax = hpMax;

            _hp = startHp;

            _boundaries = boundaries;

            ComputeBounds();
        }

        /// <summary>
        /// With no shield, the heal first cancels animated damage and then pending damage. Example:
        /// animated damage 30 and a heal of 50 leave a remainder of 20, which lowers _damage. The
        /// full value is still added to _heal, capped so that hp plus animated and pending heal
        /// stays within _initialHpMax. Example: max 1000, hp 900 and animated heal 50 cap the
        /// pending heal at 50.
        /// </summary>
        public void Heal(float value)
        {
            if (_shield == 0f)
            {
                float calculatedValue = value;

                if (_animatedDamage > 0f)
                {
                    float diff = calculatedValue - _animatedDamage;
                    _animatedDamage = Mathf.Max(0f, _animatedDamage - calculatedValue);
                    if (_animatedDamage == 0f)
                    {
                        _burstFxImage.enabled = false;
                        _damageFxImage.enabled = false;
                        _bursted = false;
                    }
                    calculatedValue = Mathf.Max(0f, diff);
                }

                if (_damage > 0f)
                {
                    _damage = Mathf.Max(0f, _damage - calculatedValue);
                }
            }

            _heal = Mathf.Min(_initialHpMax - _hp - _animatedHeal, _heal + value);

            UpdateScaling();

            _healElapsedTime = 0f;
        }

        /// <summary>
        /// A negative value removes shield. The removed part, at most the current shield, moves
        /// into _animatedShield so it drains visibly. Example: shield 40 and Shield(-100) move 40
        /// and leave 0.
        /// </summary>
        public void Shield(float value)
        {
            if (value < 0f)
            {
                float restored = Mathf.Min(_shield, -value);
                _animatedShield += restored;
                _startingAnimatedShield = _animatedShield;
            }

            _shield = Mathf.Max(0f, _shield + value);

            // While shield remains, the value is subtracted from pending damage, clamped at zero.
            if(_shield > 0f && _damage > 0f)
            {
                _damage = Mathf.Max(0f, _damage - value);
            }

            _shieldFxImage.enabled = _shield > 0f;

            _shieldFxElapsedTime = 0f;

            UpdateScaling();
        }

        public void ClearShield()
        {
            // Passing the whole shield as a negative moves all of it into the animated drain.
            Shield(-_shield);
        }

        /// <summary>
        /// Pending damage is capped at the total it can cover, and then the value is absorbed in
        /// order. The animated shield is reduced by the full value; after that the remainder passes
        /// through shield, animated heal, pending heal and finally hp. Example: shield 20, pending
        /// heal 10, hp 100 and a hit of 50 give shield 0, heal 0, hp 80, while _damage shows the
        /// whole 50.
        /// </summary>
        public void Damage(float value)
        {
            float calculatedValue = value;

            _damage = Mathf.Min(_hp + _heal + _animatedHeal + _shield + _animatedShield + _damage, _damage + value);

            if (_animatedShield > 0f)
            {
                _animatedShield = Mathf.Max(0f, _animatedShield - calculatedValue);
                if (_animatedShield == 0f)
                {
                    _shieldFxImage.enabled = false;
                }
            }
            if (_shield > 0f)
            {
                float diff = calculatedValue - _shield;
                _shield = Mathf.Max(0f, _shield - calculatedValue);
                calculatedValue = Mathf.Max(0f, diff);
            }

            if (_animatedHeal > 0f)
            {
                float diff = calculatedValue - _animatedHeal;
                _animatedHeal = Mathf.Max(0f, _animatedHeal - calculatedValue);
                if (_animatedHeal == 0f)
                {
                    _acc = 0f;
                    _healFxImage.enabled = false;
                }
                calculatedValue = Mathf.Max(0f, diff);
            }

            if (_heal > 0f)
            {
                float diff = calculatedValue - _heal;
                _heal = Mathf.Max(0f, _heal - calculatedValue);
                calculatedValue = Mathf.Max(0f, diff);
            }

            _hp = Mathf.Max(0f, _hp - calculatedValue);

            _damageElapsedTime = 0f;
        }

        /// <summary>
        /// Uses the first boundary whose min-max range contains _hpMax. Example: hpMax 1500 with a
        /// range of 1000-2000 and value 500 gives 3 chunks of 500. If no boundary matches, the
        /// previous count is kept; a count below 1 (including the initial -1) becomes a single
        /// chunk of the whole _hpMax.
        /// </summary>
        void ComputeBounds()
        {
            int boundariesCount = _boundaries.Count;
            for (int i = 0; i < boundariesCount; ++i)
            {
                if (_hpMax >= _boundaries[i].min && _hpMax <= _boundaries[i].max)
                {
                    _chunkCount = _hpMax / _boundaries[i].value;
                    _chunkValue = _boundaries[i].value;
                    break;
                }
            }

            if (Mathf.FloorToInt(_chunkCount) < 1)
            {
                _chunkCount = 1f;
                _chunkValue = (int)_hpMax;
            }

            // Recording _oldHpMax lets Update recompute only after _hpMax changes.
            _oldHpMax = _hpMax;
        }

        /// <summary>
        /// The total is compared as truncated integers. Example: initial max 1000, hp 950 and
        /// shield 100 give a total of 1050, so _hpMax becomes 1050 and every fraction shrinks. Once
        /// the total falls back, _hpMax returns to the initial max.
        /// </summary>
        public void UpdateScaling()
        {
            float total = _hp + _heal + _animatedHeal + _shield + _animatedShield + _damage + _animatedDamage;
            if ((int)total > (int)_initialHpMax)
            {
                _hpMax = total;
            }
            else
            {
                _hpMax = _initialHpMax;
            }
        }

        private void Update()
        {
            if(!isPaused)
            {
                // Keeps the child canvas drawn just above its parent canvas.
                _canvas.sortingOrder = _parentCanvas.sortingOrder + 1;

                if (_heal > 0f)
                {
                    _healFxImage.enabled = true;
                    _healFxElapsedTime = 0f;

                    // Once the countdown is reached, the pending heal moves into the animated
                    // heal, and the drain speed is sampled once from its fraction of the bar.
                    if (_healElapsedTime >= _healCountdown)
                    {
                        _animatedHeal += _heal;
                        _heal = 0f;

                        _healAnimationSpeed = _animationSpeed.Evaluate(_animatedHeal / _hpMax);
                    }
                    else
                    {
                        _healElapsedTime += Time.deltaTime;
                    }
                }

                if (_animatedHeal > 0f)
                {
                    // Whole points move from the accumulator into hp and the fraction carries
                    // over. Example: speed 0.5, max 1000 and dt 0.016 give 8 points. On the last
                    // step the overshoot corrects it: animated 3 minus 8 gives -5, so hp gains 8 -
                    // 5 = 3.
                    _acc += Time.deltaTime * _healAnimationSpeed * _initialHpMax;
                    int rounded = Mathf.FloorToInt(_acc);
                    _acc -= rounded;
                    _animatedHeal -= rounded;

                    if (_animatedHeal <= 0f)
                    {
                        _hp = Mathf.Min(_initialHpMax, _hp + rounded + _animatedHeal);
                        _animatedHeal = 0f;
                        _acc = 0f;
                        _healFxImage.enabled = false;
                    }
                    else
                    {
                        _hp = Mathf.Min(_initialHpMax, _hp + rounded);
                    }

                    UpdateScaling();
                }

                if (_animatedShield > 0f)
                {
                    // The drain rate comes from the snapshot ratio, so it stays constant for this
                    // removal.
                    _animatedShield = Mathf.Max(0f, _animatedShield - Time.deltaTime * _shieldAnimationSpeed.Evaluate(_startingAnimatedShield / _hpMax)  * _initialHpMax);
                    if (_animatedShield == 0f)
                    {
                        _shieldFxImage.enabled = false;
                    }

                    UpdateScaling();
                }

                if (_damage > 0f)
                {
                    float damage = _damage / _hpMax;
                    if (!_bursted && damage >= _burstThreshold)
                    {
                        // The sibling gauge is found once, and its rest position is stored so the
                        // shake can offset it.
                        if(_gaugeBehaviour == null)
                        {
                            _gaugeBehaviour = transform.parent.GetComponentInChildren<SoldierAbilityGaugeBehaviour >();

                            if(_gaugeBehaviour != null)
                            {
                                _gaugePosition = _gaugeBehaviour.transform.localPosition;
                            }
                        }

                        _burstFxImage.rectTransform.localScale = Vector3.one * _burstFxStartingScaleCurve.Evaluate(damage);
                        _burstFxImage.enabled = true;
                        _bursted = true;
                        _shakingElapsedTime = 0f;
                        _burstFxElapsedTime = 0f;
                    }
                    else if (!_damageFxImage.enabled)
                    {
                        _damageFxImage.enabled = true;
                        _damageFxElapsedTime = 0f;
                    }

                    // After the countdown, pending damage becomes animated damage. The speed
                    // already includes _initialHpMax, unlike the heal speed.
                    if (_damageElapsedTime >= _damageCountdown)
                    {
                        _animatedDamage += _damage;

                        _damageAnimationSpeed = _animationSpeed.Evaluate(_animatedDamage / _hpMax) * _initialHpMax;
                        _damage = 0f;
                    }
                    else
                    {
                        _damageElapsedTime += Time.deltaTime;
                    }
                }

                if (_animatedDamage > 0f)
                {
                    _animatedDamage = Mathf.Max(0f, _animatedDamage - Time.deltaTime * _damageAnimationSpeed);

                    // Once the drain completes, the positions are restored, the effects hidden and
                    // _bursted cleared, so the next large hit can burst again.
                    if (_animatedDamage == 0f)
                    {
                        transform.localPosition = _position;
                        if(_gaugeBehaviour != null)
                        {
                            _gaugeBehaviour.transform.localPosition = _gaugePosition;
                        }

                        _burstFxImage.enabled = false;
                        _damageFxImage.enabled = false;
                        _bursted = false;
                    }

                    UpdateScaling();
                }

                // Chunks are recomputed only when UpdateScaling has changed _hpMax.
                if (_hpMax != _oldHpMax)
                {
                    ComputeBounds();
                }

                if (_burstFxImage.enabled)
                {
                    Vector3 position = _burstFxImage.rectTransform.anchoredPosition;
                    // Places the effect at the right end of the damage segment by mapping the
                    // fraction 0..1 to -width/2..+width/2. Example: width 200 and fraction 0.75
                    // give x = 50.
                    position.x = ((_hp + _heal + _animatedHeal + _shield + _animatedShield + _damage + _animatedDamage) / _hpMax - 0.5f) * _size.x;
                    _burstFxImage.rectTransform.anchoredPosition = position;

                    _burstFxImage.material.SetFloat(ShaderModel.CUSTOM_TIME, _burstFxElapsedTime);

                    _burstFxElapsedTime += Time.deltaTime;
                }

                if (_damageFxImage.enabled)
                {
                    Vector3 position = _damageFxImage.rectTransform.anchoredPosition;
                    position.x = ((_hp + _heal + _animatedHeal + _shield + _animatedShield + _damage + _animatedDamage) / _hpMax - 0.5f) * _size.x;
                    _damageFxImage.rectTransform.anchoredPosition = position;

                    _damageFxImage.material.SetFloat(ShaderModel.CUSTOM_TIME, _damageFxElapsedTime);

                    _damageFxElapsedTime += Time.deltaTime;
                }

                if (_healFxImage.enabled)
                {
                    Vector3 position = _healFxImage.rectTransform.anchoredPosition;
                    // The heal effect sits at the end of the heal segment, before shield and
                    // damage.
                    position.x = ((_hp + _heal + _animatedHeal) / _hpMax - 0.5f) * _size.x;
                    _healFxImage.rectTransform.anchoredPosition = position;

                    _healFxImage.material.SetFloat(ShaderModel.CUSTOM_TIME, _healFxElapsedTime);

                    _healFxElapsedTime += Time.deltaTime;
                }
                if (_shieldFxImage.enabled)
                {
                    Vector3 position = _shieldFxImage.rectTransform.anchoredPosition;
                    // The shield effect sits at the end of the shield segment, before damage.
                    position.x = ((_hp + _heal + _animatedHeal + _shield + _animatedShield) / _hpMax - 0.5f) * _size.x;
                    _shieldFxImage.rectTransform.anchoredPosition = position;

                    _shieldFxImage.material.SetFloat(ShaderModel.CUSTOM_TIME, _shieldFxElapsedTime);

                    _shieldFxElapsedTime += Time.deltaTime;
                }

                if (_bursted)
                {
                    // A fast sine whose amplitude falls from 5 to 0 over one second; at 0.4s the
                    // amplitude is 3. After that the shift stays at zero until _bursted clears.
                    Vector3 shift = new Vector3(0f, Mathf.Sin(_shakingElapsedTime * 1000f) * Mathf.Max(0f, 5f * (1f - _shakingElapsedTime)), 0f);
                    transform.localPosition = _position + shift;
                    if(_gaugeBehaviour != null)
                    {
                        _gaugeBehaviour.transform.localPosition = _gaugePosition + shift;
                    }

                    _shakingElapsedTime += Time.deltaTime;
                }
            }

            // These writes run even while paused, so baseColor changes still show.
            _image.material.SetColor(ShaderModel.healthBar_color, baseColor);

            _image.material.SetInt(ShaderModel.healthBar_chunkCount, Mathf.FloorToInt(_chunkCount));
            _image.material.SetInt(ShaderModel.healthBar_chunkValue, _chunkValue);
            // The count sent is floored, but the width uses the fractional count. Example: width
            // 200 with 2.5 chunks sends 2 and a width of 80.
            _image.material.SetFloat(ShaderModel.healthBar_chunkwidth, _size.x / _chunkCount);

            // Each segment is sent as a fraction of the current _hpMax.
            _image.material.SetFloat(ShaderModel.healthBar_hp, _hp / _hpMax);
            _image.material.SetFloat(ShaderModel.healthBar_heal, (_heal + _animatedHeal) / _hpMax);
            _image.material.SetFloat(ShaderModel.healthBar_shield, (_shield + _animatedShield) / _hpMax);
            _image.material.SetFloat(ShaderModel.healthBar_damage, (_damage + _animatedDamage) / _hpMax);
        }
    }
}
