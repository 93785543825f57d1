/*
 * Drives a launch-order button with three states: LOCKED, READY and ACTIVE. It broadcasts press,
 * release and click through signals that carry orderId. Awake binds named images to fixed slots of
 * _imageComponents (0, 1, 3, 4, 5, 6 and 7), so at least eight images are needed. Slot 2 is left
 * for LaunchOrderButtonState's ready indicator. StartCooldownOverFeedback plays a flash that
 * pulses once per entry of _wavesScaleMax. Each wave is timed to start as a flash peaks.
 * HideCooldownOverEffect switches all three effect images off.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Signal;
using Jalratix;

namespace CyneTor.Type
{
	/// <summary>
	/// _onClick is invoked directly; base.Click is not called.
	/// </summary>
	public class LaunchOrderButton : AbstractStateButton
	{
		// BUTTON STATES
		public enum ButtonStateEnum
		{
			LOCKED,
			READY,
			ACTIVE
		}

		[SerializeField]
		private float _flashEndingFadeLevel = 0.8F;
		[SerializeField]
		private float _flashFadeDuration = 0.05F;
		[SerializeField]
		private float _flashStartingFadeLevel = 0F;

		[SerializeField]
		private float _waveFadeDelay = 0.2F;
		[SerializeField]
		private float _waveStartingFadeLevel = 1F;
		[SerializeField]
		private float _waveEndingFadeLevel = 0F;

		[SerializeField]
		private float _waveFadeDuration = 0.5F;

		[SerializeField]
		private float _waveStartingScaleLevel = 1F;

		[SerializeField]
		private float[] _wavesScaleMax;

		[SerializeField]
		private float _waveScaleDuration = 0.7F;

		// Components
		private Image _background;
		private Image _foreground;

		private Image _holdFeedback;

		private Image _cooldownOverFlash;
		private Image _cooldownOverWave;
		private Image _cooldownOverWave2;

		private Material _highlightMaterial;
		/// <summary>
		/// If the button is already READY, the setter applies the material at once. Otherwise the
		/// material waits until OnStateChanged enters READY.
		/// </summary>
		public Material highlightMaterial { get { return _highlightMaterial; } set { _highlightMaterial = value; if(_currentStateId == (int)ButtonStateEnum.READY) _imageComponents[0].material = _highlightMaterial; } }

		/// <summary>
		/// Exposes image slot 1.
		/// </summary>
		public Image foregroundFillImage { get { return _foreground; } }

		private Signal<uint> _pressed = new Signal<uint>();
		public Signal<uint> pressed { get { return _pressed; } }

		private Signal<uint> _released = new Signal<uint>();
		public Signal<uint> released { get { return _released; } }

		private Signal<uint> _clicked = new Signal<uint>();
		public Signal<uint> clicked { get { return _clicked; } }

		/// <summary>
		/// This value is sent with every signal. It stays uint.MaxValue until a caller assigns an
		/// order.
		/// </summary>
		public uint orderId = uint.MaxValue;
		public Image orderIconImage;

		protected override void Awake()
		{
			base.Awake();

			_background = _imageComponents[0];
			_foreground = _imageComponents[1];
			_holdFeedback = _imageComponents[4];

			_cooldownOverFlash = _imageComponents[5];
			_cooldownOverWave = _imageComponents[6];
			_cooldownOverWave2 = _imageComponents[7];

			orderIconImage = _imageComponents[3];

			// State arguments are (id, displayReady, then a bool for isInteractable and a Color
			// for the tint). LOCKED is not interactable and is drawn at the locked alpha.
			AddState(new LaunchOrderButtonState((int)ButtonStateEnum.LOCKED, false, false, new Color(1F, 1F, 1F, GameplayConfig.ALPHA_LEVEL_LOCKED)));
			AddState(new LaunchOrderButtonState((int)ButtonStateEnum.READY, true, true, Color.white));
			AddState(new LaunchOrderButtonState((int)ButtonStateEnum.ACTIVE, false, false, Color.white));

			// Runs after _holdFeedback is bound, so the hold feedback starts hidden.
			Hold(false);
		}

		protected override void OnStateChanged()
		{
			base.OnStateChanged();
			if(_currentStateId == (int)ButtonStateEnum.READY)
				_imageComponents[0].material = _highlightMaterial;
			else
				_imageComponents[0].material = null;
		}

		protected override void Press(bool isPressed)
		{
			base.Press(isPressed);

			if(isPressed)
			{
				// A duration of 0 with ignoreTimeScale true applies the dimming instantly, even
				// when the game is paused.
				_background.CrossFadeAlpha(GameplayConfig.ALPHA_LEVEL_LOCKED, 0F, true);
				_foreground.CrossFadeAlpha(GameplayConfig.ALPHA_LEVEL_LOCKED, 0F, true);
				orderIconImage.CrossFadeAlpha(GameplayConfig.ALPHA_LEVEL_LOCKED, 0F, true);

				_pressed.Execute(orderId);
			}
			else
			{
				// On release the button switches to READY whatever state it was in, then restores
				// full alpha before broadcasting the release.
				ChangeState((int)ButtonStateEnum.READY);
				_background.CrossFadeAlpha(1F, 0F, true);
				_foreground.CrossFadeAlpha(1F, 0F, true);
				orderIconImage.CrossFadeAlpha(1F, 0F, true);

				_released.Execute(orderId);
			}
		}

		protected override void Click()
		{
			// The clicked signal fires after the base click handling.
			base.Click();
			_clicked.Execute(orderId);
		}

		public void Hold(bool isHoldingButton)
		{
			_holdFeedback.gameObject.SetActive(isHoldingButton);
		}

		public void StartCooldownOverFeedback()
		{
			// One flash pulse per wave. For example, 2 entries give pulses that peak at 0.05 s and
			// 0.15 s with the default 0.05 s fade.
			StartFlashEffect(_wavesScaleMax.Length);

			for (int i = 0; i < _wavesScaleMax.Length; i++)
			{
				// A delay of (2i+1)×_flashFadeDuration is the moment flash i reaches its peak.
				// With the defaults, wave 0 starts at 0.05 s and wave 1 at 0.15 s.
				StartWaveEffect(_cooldownOverWave, (i * 2 + 1) * _flashFadeDuration, _wavesScaleMax[i]);
			}
		}

		private void StartFlashEffect(int nbRepeat)
		{
			_cooldownOverFlash.gameObject.SetActive(true);
			// The counter is decremented before it is handed to EndFlashEffect. With n requested
			// pulses, EndFlashEffect therefore sees n-1, ..., 0, and the chain stops after the nth
			// fade-down. An empty array still gives one pulse.
			nbRepeat--;
			iTween.ValueTo(_cooldownOverFlash.gameObject, iTween.Hash("from", _flashStartingFadeLevel, "to", _flashEndingFadeLevel,
																		"time", _flashFadeDuration,
																		"easeType", iTween.EaseType.linear,
																		"loopType", iTween.LoopType.none,
																		"onupdate", (Action<float>)((value) => {
																			_cooldownOverFlash.CrossFadeAlpha(value, 0F, true);
																		}),
																		"oncomplete", "EndFlashEffect",
																		"oncompletetarget", this.gameObject,
																		"oncompleteparams", nbRepeat));
		}

		private void EndFlashEffect(int nbRepeat)
		{
			// While pulses remain, the fade-down hands control back to StartFlashEffect. This
			// alternation produces the repeated pulses.
			if(nbRepeat > 0)
			{
				iTween.ValueTo(_cooldownOverFlash.gameObject, iTween.Hash("from", _flashEndingFadeLevel, "to", _flashStartingFadeLevel,
																			"time", _flashFadeDuration,
																			"easeType", iTween.EaseType.linear,
																			"loopType", iTween.LoopType.none,
																			"onupdate", (Action<float>)((value) => {
																				_cooldownOverFlash.CrossFadeAlpha(value, 0F, true);
																			}),
																			"oncomplete", "StartFlashEffect",
																			"oncompletetarget", this.gameObject,
																			"oncompleteparams", nbRepeat));
			}
			else
			{
				// Final fade-down of the last pulse.
				iTween.ValueTo(_cooldownOverFlash.gameObject, iTween.Hash("from", _flashEndingFadeLevel, "to", _flashStartingFadeLevel,
																			"time", _flashFadeDuration,
																			"easeType", iTween.EaseType.linear,
																			"loopType", iTween.LoopType.none,
																			"onupdate", (Action<float>)((value) => {
																				_cooldownOverFlash.CrossFadeAlpha(value, 0F, true);
																			}),
																			"oncomplete", "SetACtive",
																			"oncompletetarget", _cooldownOverFlash.gameObject,
																			"oncompleteparams", false));
			}
		}

		private void StartWaveEffect(Image target, float delay, float maxSize)
		{
			target.gameObject.SetActive(true);
			target.CrossFadeAlpha(_waveStartingFadeLevel, 0F, true);
			target.gameObject.transform.localScale = Vector3.one * _waveStartingScaleLevel;

			// The fade starts _waveFadeDelay after the scale tween. With the defaults, 0.2 + 0.5
			// equals the 0.7 s scale time, so both tweens end together.
			iTween.ValueTo(target.gameObject, iTween.Hash("from", _waveStartingFadeLevel, "to", _waveEndingFadeLevel,
														"time", _waveFadeDuration,
														"delay", delay + _waveFadeDelay,
														"easeType", iTween.EaseType.easeOutCubic,
														"loopType", iTween.LoopType.none,
														"onupdate", (Action<float>)((value) => {
															target.CrossFadeAlpha(value, 0F, true);
														})));

			// The wave grows from _waveStartingScaleLevel to this entry's maxSize.
			iTween.ValueTo(target.gameObject, iTween.Hash("from", _waveStartingScaleLevel, "to", maxSize,
														"time", _waveScaleDuration,
														"delay", delay,
														"easeType", iTween.EaseType.easeOutCubic,
														"loopType", iTween.LoopType.none,
														"onupdate", (Action<float>)((value) => {
														target.gameObject.transform.localScale = Vector3.one * value;
														}),
														"oncomplete", "SetACtive",
														"oncompletetarget", target.gameObject,
														"oncompleteparams", false));
		}

		public void HideCooldownOverEffect()
		{				
			_cooldownOverFlash.gameObject.SetActive(false);
			_cooldownOverWave.gameObject.SetActive(false);
			_cooldownOverWave2.gameObject.SetActive(false);
		}
	}
}
