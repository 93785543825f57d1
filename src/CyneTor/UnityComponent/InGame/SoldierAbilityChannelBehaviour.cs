/*
 * Drives a radial progress widget for a channelled soldier ability. StartChannel resets its flags
 * and visuals, and Update then fills the mask image from 0 to 1 over the given duration unless
 * paused. EndChannel flashes the colored halo: it scales it up, and its "OnShowEnded" completion
 * scales it back while fading the halo shader factor. HideChannel fades the images out and then
 * calls OnHidden. CancelChannel hides at once and plays a cancel state on each listed animator,
 * and OnStateUpdated deactivates each animator once that state finishes. iTween calls the
 * completion methods by their string names, so renaming them breaks the chain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fentanor.AI.Core.Msa.Module.Animation;
using CyneTor.Model;

namespace CyneTor.UnityComponent.InGame
{
    public class SoldierAbilityChannelBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Image _backgroundImage;

        [Space]
        [SerializeField]
        private Image _coloredHaloImage;

        [Space]
        [SerializeField]
        private Image _foregroundImage;
        [SerializeField]
        private Image _iconImage;
        [SerializeField]
        private Image _coloredForegroundImage;

        [SerializeField]
        private Image _coloredIconImage;


        [Space]
        [SerializeField]
        private Image _maskImage;

        [Space]
        [SerializeField]
        private Image _iconCancelImage;

        /// <summary>
        /// Gates the fill in Update; it is cleared when elapsed time reaches the duration or when
        /// EndChannel runs.
        /// </summary>
        private bool _isPlaying;
        private bool _isPaused;
        /// <summary>
        /// Set by CancelChannel so that a later HideChannel does nothing and cannot start a fade
        /// over the cancel animation.
        /// </summary>
        private bool _isCancelled;

        private float _duration;
        private float _elapsedTime;

        [SerializeField]
        private List<Animator> _cancelledAbilityAnimators = new List<Animator>();
        private static readonly string CANCELLED_ABILITY_ANIMATION_NAME = "Base Layer.Cancel";
        /// <summary>
        /// -1 means the hash is not computed yet; CancelChannel computes it the first time it runs
        /// and keeps it.
        /// </summary>
        private Int32 _cancelledAbilityAnimationHash = -1;

        /// <summary>
        /// Tints only the three colored images, and skips any reference left unassigned in the
        /// prefab.
        /// </summary>
        public void SetColor(Color color)
        {
            if (_coloredHaloImage != null)
                _coloredHaloImage.color = color;

            if (_coloredForegroundImage != null)
                _coloredForegroundImage.color = color;

            if (_coloredIconImage != null)
                _coloredIconImage.color = color;
        }

        /// <summary>
        /// Gives the same sprite to the plain, colored and cancel icons, so the cancel animation
        /// shows the current ability.
        /// </summary>
        public void SetIcon(Sprite iconSprite)
        {
            if (_coloredIconImage != null)
                _coloredIconImage.sprite = iconSprite;

            if (_iconImage != null)
                _iconImage.sprite = iconSprite;

            if (_iconCancelImage != null)
                _iconCancelImage.sprite = iconSprite;
        }

        /// <summary>
        /// The duration is in seconds and is compared in Update against the sum of Time.deltaTime
        /// values.
        /// </summary>
        public void StartChannel(float duration)
        {
            _isPlaying = true;
            _isPaused = false;
            _isCancelled = false;

            _elapsedTime = 0;
            _duration = duration;

            // The mask starts empty for Update to grow. The halo's material is then replaced by a
            // copy, so the haloFactor changes made by EndChannel and OnShowEnded reach only this
            // widget.
            _maskImage.fillAmount = 0f;

            // Set material instance
            _coloredHaloImage.material = new Material(_coloredHaloImage.material);

            // The halo stays hidden until EndChannel enables it.
            _coloredHaloImage.enabled = false;
            _backgroundImage.enabled = true;
            _coloredForegroundImage.enabled = true;
            _coloredIconImage.enabled = true;

            // Undoes an earlier HideChannel fade, which leaves these images at alpha 0. The icon
            // also takes the foreground's RGB.
            _foregroundImage.transform.localScale = Vector3.one;
            _iconImage.transform.localScale = Vector3.one;

            var color = _foregroundImage.color;
            color.a = 1;
            _foregroundImage.color = color;
            _iconImage.color = color;

            // Hides any cancel animators still showing from an earlier cancel.
            for (var i = 0; i < _cancelledAbilityAnimators.Count; i++)
            {
                if (_cancelledAbilityAnimators[i] != null)
                    _cancelledAbilityAnimators[i].gameObject.SetActive(false);
            }

            _backgroundImage.enabled = true;
            // Reactivates the objects that OnHidden deactivated, so the widget can be reused.
            _coloredHaloImage.gameObject.SetActive(true);
            _maskImage.gameObject.SetActive(true);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Freezes both the iTween tweens on this object and any active cancel animator. Update
        /// also stops filling while _isPaused is set.
        /// </summary>
        public void PauseChannel()
        {
            _isPaused = true;
            iTween.Pause(gameObject);

            for (var i = 0; i < _cancelledAbilityAnimators.Count; i++)
            {
                if (_cancelledAbilityAnimators[i] != null && _cancelledAbilityAnimators[i].gameObject.activeSelf)
                    _cancelledAbilityAnimators[i].enabled = false;
            }
        }

        public void ResumeChannel()
        {
            _isPaused = false;
            iTween.Resume(gameObject);

            for (var i = 0; i < _cancelledAbilityAnimators.Count; i++)
            {
                if (_cancelledAbilityAnimators[i] != null && _cancelledAbilityAnimators[i].gameObject.activeSelf)
                    _cancelledAbilityAnimators[i].enabled = true;
            }
        }

        /// <summary>
        /// Hides the widget without the cancel animation and without setting _isCancelled, so a
        /// later HideChannel still runs its fade.
        /// </summary>
        public void InterruptChannel()
        {
            OnHidden();
        }

        /// <summary>
        /// OnHidden stops running tweens first. Every list entry must be non-null and must carry a
        /// StateMachineWatcher, because this loop has no null checks. Each animator plays the
        /// cancel state on layer 0 from time 0.
        /// </summary>
        public void CancelChannel()
        {
            _isCancelled = true;
            OnHidden();

            if (_cancelledAbilityAnimationHash == -1)
                _cancelledAbilityAnimationHash = Animator.StringToHash(CANCELLED_ABILITY_ANIMATION_NAME);

            for (var i = 0; i < _cancelledAbilityAnimators.Count; i++)
            {
                _cancelledAbilityAnimators[i].gameObject.SetActive(true);
                var sateMachineWatcher = _cancelledAbilityAnimators[i].GetBehaviour<StateMachineWatcher>();
                sateMachineWatcher.stateUpdate.Bind(OnStateUpdated);
                _cancelledAbilityAnimators[i].Play(_cancelledAbilityAnimationHash, 0, 0);
            }
        }

        /// <summary>
        /// Stops the fill and shows the halo at full alpha, scale 1 and haloFactor 1. It then
        /// tweens the scale from 1 to 1.25 over 0.25 s, and iTween calls OnShowEnded when that
        /// finishes.
        /// </summary>
        public void EndChannel()
        {
            _isPlaying = false;
            _coloredForegroundImage.enabled = false;
            _coloredIconImage.enabled = false;

            const float duration = 0.25f;
            const float from = 1f;
            const float to = 1.25f;

            var color = _coloredHaloImage.color;
            color.a = 1;
            _coloredHaloImage.color = color;

            _coloredHaloImage.material.SetFloat(ShaderModel.haloFactor, 1);
            _coloredHaloImage.transform.localScale = Vector3.one * from;
            _coloredHaloImage.enabled = true;
            iTween.ValueTo(gameObject, iTween.Hash(
               "from", from,
               "to", to,
               "time", duration,
               "easeType", iTween.EaseType.easeInExpo,
               "loopType", iTween.LoopType.none,
               "oncomplete", "OnShowEnded",
               "onupdate", (Action<float>)((float value) => { _coloredHaloImage.transform.localScale = Vector3.one * value; })
            ));
        }

        /// <summary>
        /// Fades alpha from 1 to 0 over 0.3 s on the foreground, the icon and the halo, then calls
        /// OnHidden. The icon takes the foreground's color with the faded alpha.
        /// </summary>
        public void HideChannel()
        {
            if (_isCancelled)
                return;

            const float duration = 0.3f;
            const float from = 1;
            const float to = 0;

            iTween.ValueTo(gameObject, iTween.Hash(
                "from", from,
                "to", to,
                "time", duration,
                "easeType", iTween.EaseType.linear,
                "loopType", iTween.LoopType.none,
                "oncomplete", "OnHidden",
                "onupdate", (Action<float>)((float value) =>
                {
                    var color = _foregroundImage.color;
                    color.a = value;
                    _iconImage.color = _foregroundImage.color = color;

                    var haloColor = _coloredHaloImage.color;
                    haloColor.a = value;
                    _coloredHaloImage.color = haloColor;
                })
            ));
        }

        /// <summary>
        /// Clamps before it fills, and fills before it adds deltaTime. For a duration of 2 and an
        /// elapsed time of 1.5 the fill is 0.75. On the frame where elapsed reaches 2, it is
        /// clamped so the fill ends at exactly 1, and the flag stops further updates.
        /// </summary>
        void Update()
        {
            if (_isPlaying && !_isPaused)
            {
                if (_elapsedTime >= _duration)
                {
                    _elapsedTime = _duration;
                    _isPlaying = false;
                }

                if (_maskImage != null)
                    _maskImage.fillAmount = _elapsedTime / _duration;

                _elapsedTime += Time.deltaTime;
            }
        }

        /// <summary>
        /// The second half of the halo flash. Two tweens run at once over 0.25 s: the scale goes
        /// from 1.25 back to 1, and the shader haloFactor fades from 1 to 0.
        /// </summary>
        void OnShowEnded()
        {
            const float duration = 0.25f;
            const float from = 1.25f;
            const float to = 1f;
            iTween.ValueTo(gameObject, iTween.Hash(
               "from", from,
               "to", to,
               "time", duration,
               "easeType", iTween.EaseType.easeOutExpo,
               "loopType", iTween.LoopType.none,
               "onupdate", (Action<float>)((float value) => { _coloredHaloImage.transform.localScale = Vector3.one * value; })
            ));

            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 1f,
                "to", 0f,
                "time", duration,
                "easeType", iTween.EaseType.easeOutExpo,
                "loopType", iTween.LoopType.none,
                "onupdate", (Action<float>)((float value) => { _coloredHaloImage.material.SetFloat(ShaderModel.haloFactor, value); })
            ));
        }

        /// <summary>
        /// Stops every iTween on this object first, so that a running fade or halo tween cannot
        /// change the images after they are hidden.
        /// </summary>
        void OnHidden()
        {
            iTween.Stop(gameObject);

            if (_backgroundImage != null)
                _backgroundImage.enabled = false;

            if (_coloredHaloImage != null)
                _coloredHaloImage.gameObject.SetActive(false);

            if (_maskImage != null)
                _maskImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Runs on each state update. It acts only once the cancel state has played one full pass
        /// (normalizedTime ≥ 1). The HasCallback check makes the unbind happen just once before
        /// that animator's object is deactivated.
        /// </summary>
        private void OnStateUpdated(Animator animator, AnimatorStateInfo info)
        {
            if (info.fullPathHash == _cancelledAbilityAnimationHash && info.normalizedTime >= 1)
            {
                var sateMachineWatcher = animator.GetBehaviour<StateMachineWatcher>();
                if (sateMachineWatcher != null && sateMachineWatcher.stateUpdate.HasCallback(OnStateUpdated))
                    sateMachineWatcher.stateUpdate.Unbind(OnStateUpdated);

                animator.gameObject.SetActive(false);
            }
        }
    }
}
