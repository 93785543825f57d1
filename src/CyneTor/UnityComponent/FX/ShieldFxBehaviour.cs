/*
 * Drives a shield effect on the targeted agent's body by animating shader parameters on its
 * renderers. Reset binds to the agent's shield and status events, gathers every renderer not on
 * the FX layer, pushes an outline shader onto each one through ShaderModel's per-agent shader
 * stack, and seeds one MaterialPropertyBlock per renderer. Update first sweeps a colour-warp band
 * up the character, then makes the outline blink during the last two seconds of the shield's
 * duration. A broken shield restores the renderers and plays an ending particle system whose timer
 * later calls Stop, while a vanished shield with no shield left calls Stop at once. Stop undoes
 * every binding, shader push and keyword.
 */
using System.Collections.Generic;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using UnityEngine;
using Timer = Fentanor.AI.Core.Msa.Timer;

namespace CyneTor.UnityComponent.FX {

public class ShieldFxBehaviour : AbstractInGameFxBehaviour, IUpdatableRenderer {
	#region Variables

	/// <summary>
	/// Base height for the sweep; at a curve value of 1 the warp height is CHARACTERS_HEIGHT +
	/// _width, e.g. 2 + 1 = 3.
	/// </summary>
	private static readonly float CHARACTERS_HEIGHT = 2f;

	[Space, SerializeField] private Color _color = Color.magenta;
	[SerializeField] private float _width = 1f;
	[SerializeField] private float _outlineWidth = 1f;

	[SerializeField] private AnimationCurve _speedCurve = new AnimationCurve();
	[SerializeField] private float _speedFactor = 1f;

	[SerializeField] private AnimationCurve _blinkingSpeedCurve = new AnimationCurve();
	[SerializeField] private float _blinkingSpeedFactor = 1f;

	/// <summary>
	/// Attached to the targeted agent in Reset and detached in Stop and OnShieldBroken.
	/// </summary>
	private IMovableFx _moving = new MovingFx(Vector3.zero);

	[SerializeField] private Shader _outlinedInGameCharacterShader;
	[SerializeField] private Shader _outlinedStealthShader;

	[Space, SerializeField] private ParticleSystem _particleSystem;
	[SerializeField] private ParticleSystem _endingParticleSystem;

	private ShieldModule _shieldModule;
	private StatusModule _statusModule;

	private Timer _timer;

	/// <summary>
	/// Filled in Reset; entry i pairs with _propertyBlocks[i], so both lists must keep the same
	/// order and count.
	/// </summary>
	private List<Renderer> _renderers = new List<Renderer>();

	/// <summary>
	/// Created lazily and kept across Resets, so blocks are reused when the renderer count does not
	/// change.
	/// </summary>
	private List<MaterialPropertyBlock> _propertyBlocks;

	private bool _isPaused;

	private bool _isPlaying;
	private bool _isWarping;
	private bool _isEnding;

	private float _elapsedTime;
	private float _elapsedBlinkTime;
	private float _elapsedWarpTime;

	/// <summary>
	/// While false, the warp phase in Update also raises the outline along with the colour band.
	/// </summary>
	private bool _alreadyShielded;

	#endregion

	#region Properties

	/// <summary>
	/// The setter ignores assignments; only Reset changes the list.
	/// </summary>
	public List<Renderer> renderers { get { return _renderers; } set {} }

	#endregion


	#region My callbacks

	/// <summary>
	/// The timer only exists once OnShieldBroken has created it.
	/// </summary>
	public override void OnDestroy() {
		base.OnDestroy();

		if (_timer != null) {
			_timer.Dispose();
			_timer.Stop();
		}
	}
	#endregion

	#region Engine callbacks

	public override void Initialize() {
		// Negative lifetime; this effect ends through shield events and the ending timer, not a
		// fixed duration.
		lifetime = -1f;
	}

	public override void Reset() {
		base.Reset();

		// Reset requires a ShieldModule on the target, but a StatusModule is optional.
		_moving.Attach(gameObject, targetedAgent);

		_shieldModule = targetedAgent.GetModule<ShieldModule>();
		_shieldModule.vanished.Bind(OnShieldVanished);
		_shieldModule.broken.Bind(OnShieldBroken);

		_statusModule = targetedAgent.GetModule<StatusModule>();
		if (_statusModule != null) {
			_statusModule.statusAdded.Bind(OnStatusAdded);
			_statusModule.statusEnded.Bind(OnStatusEnded);
		}

		// Renderers are collected again on every Reset, inactive children included, and FX-layer
		// renderers are skipped so the effect's own visuals keep their shaders.
		_renderers.Clear();
		Renderer[] renderers = targetedAgent.actor.gameObject.GetComponentsInChildren<Renderer>(true);
		int count = renderers.Length;
		for (int i = 0; i < count; ++i) {
			if (renderers[i].gameObject.layer != LayerMask.NameToLayer(ShaderModel.FX_LAYER_NAME))
				_renderers.Add(renderers[i]);
		}

		count = _renderers.Count;
		if (count > 0) {
			if (_propertyBlocks == null)
				_propertyBlocks = new List<MaterialPropertyBlock>(count);

			// A stealthed agent gets the stealth outline variant and constant 1 instead of the
			// in-game outline and 0.
			int stealthFXConstant = 0;
			Shader fxShader = _outlinedInGameCharacterShader;
			if (_statusModule != null && _statusModule.stealthed) {
				stealthFXConstant = 1;
				fxShader = _outlinedStealthShader;
			}

			// A changed renderer count means the old blocks no longer line up by index, so they
			// are rebuilt; otherwise each existing block is reinitialised in place.
			if (count != _propertyBlocks.Count) {
				if(_propertyBlocks.Count > 0)
					_propertyBlocks.Clear();

				for (int i = 0; i < count; ++i) {
					// Init records the renderer's current shader as the base, Push stacks the fx
					// shader on top, and Peek returns the top, which becomes the material's
					// shader.
					ShaderModel.InitAgentShader(targetedAgent.id, _renderers[i], _renderers[i].material.shader);
					ShaderModel.PushAgentShader(targetedAgent.id, _renderers[i], fxShader, stealthFXConstant);
					_renderers[i].material.shader = ShaderModel.PeekAgentShader(targetedAgent.id, _renderers[i]);

					MaterialPropertyBlock block = new MaterialPropertyBlock();

					InitializeMaterialPropertyBlock(_renderers[i], block);

					_propertyBlocks.Add(block);

					// The keyword turns on the colour-warp path that the warp parameters feed.
					ShaderModel.EnableKeyWord(_renderers[i], ShaderModel.COLOR_WARPING_FX_KEYWORD);
				}

			} else {
				for (int i = 0; i < count; ++i) {
					ShaderModel.InitAgentShader(targetedAgent.id, _renderers[i], _renderers[i].material.shader);
					ShaderModel.PushAgentShader(targetedAgent.id, _renderers[i], fxShader, 0);
					_renderers[i].material.shader = ShaderModel.PeekAgentShader(targetedAgent.id, _renderers[i]);

					InitializeMaterialPropertyBlock(_renderers[i], _propertyBlocks[i]);

					ShaderModel.EnableKeyWord(_renderers[i], ShaderModel.COLOR_WARPING_FX_KEYWORD);
				}
			}
		}

		// Activate fx
		_particleSystem.Play(false);

		// Reset fx state
		_elapsedTime = 0f;
		_elapsedWarpTime = 0f;
		_elapsedBlinkTime = 0f;

		// Update begins with the warp sweep; blinking starts later, once _isEnding is set.
		_isPlaying = true;
		_isWarping = true;
		_isEnding = false;

		_isPaused = false;
	}

	/// <summary>
	/// Reads the block first so values set elsewhere survive, then writes warp and outline
	/// settings; heights start at -1, the "off" value that the blink in Update tests with height
	/// &lt; 0.
	/// </summary>
	private void InitializeMaterialPropertyBlock(Renderer ownerRenderer, MaterialPropertyBlock propertyBlock) {
		ownerRenderer.GetPropertyBlock(propertyBlock);
		// Init parameters
		propertyBlock.SetFloat(ShaderModel.colorWarpingWidth, _width);
		propertyBlock.SetFloat(ShaderModel.colorWarpingHeight, -1f);
		propertyBlock.SetColor(ShaderModel.colorWarpingColor, _color);

		propertyBlock.SetFloat(ShaderModel.outlineWidth, _outlineWidth);
		propertyBlock.SetFloat(ShaderModel.outlineHeight, -1f);
		propertyBlock.SetColor(ShaderModel.outlineColor, _color);

		ownerRenderer.SetPropertyBlock(propertyBlock);
	}

	/// <summary>
	/// Vanished can fire for a single shield, so the effect stops only when the module's total
	/// shield is at or below zero.
	/// </summary>
	private void OnShieldVanished(ShieldModule a, Type.Shield shield) {
		if (_shieldModule.shield <= 0f)
			Stop();
	}

	/// <summary>
	/// Shield callbacks are unbound first so a later vanish cannot call Stop during the ending.
	/// Renderers lose the warp keyword and the outline shader now, the ending particles play, and
	/// clearing _isPlaying halts the Update animation. Status callbacks stay bound until Stop.
	/// </summary>
	private void OnShieldBroken(ShieldModule a, float delta) {
		_shieldModule.vanished.Unbind(OnShieldVanished);
		_shieldModule.broken.Unbind(OnShieldBroken);

		if (targetedAgent != null)
			_moving.Detach(targetedAgent);

		int count = _renderers.Count;
		for (int i = 0; i < count; ++i) {
			_renderers[i].GetPropertyBlock(_propertyBlocks[i]);
			_propertyBlocks[i].SetFloat(ShaderModel.colorWarpingHeight, -1f);
			_propertyBlocks[i].SetFloat(ShaderModel.outlineHeight, -1f);
			_renderers[i].SetPropertyBlock(_propertyBlocks[i]);

			ShaderModel.DisableKeyWord(_renderers[i], ShaderModel.COLOR_WARPING_FX_KEYWORD);
			ShaderModel.PopAgentShader(targetedAgent.id, _renderers[i], _outlinedInGameCharacterShader);
			_renderers[i].material.shader = ShaderModel.PeekAgentShader(targetedAgent.id, _renderers[i]);
		}

		// Created once with the ending system's duration and reused on later breaks; its stopped
		// event leads to Stop through OnTimerStopped.
		if (_timer == null)
			_timer = new Timer(_endingParticleSystem.main.duration, false, targetedAgent.environment);
		
		_timer.stopped.Bind(OnTimerStopped);
		_timer.Start();

		_endingParticleSystem.Play(false);
		
		_isPlaying = false;
	}
	
	/// <summary>
	/// Unbinds itself before Stop so the timer's stopped event no longer reaches this method.
	/// </summary>
	private void OnTimerStopped(Timer a) {
		_timer.stopped.Unbind(OnTimerStopped);
		_timer.Dispose();
		_timer.Stop();

		Stop();
	}
	
	/// <summary>
	/// Swaps the outline shader in each renderer's stack for the stealth variant with constant 1;
	/// OnStatusEnded makes the reverse swap with constant 0.
	/// </summary>
	private void OnStatusAdded(StatusModule a, StatusEnum statusType, float __) {
		if (statusType == StatusEnum.STEALTH) {
			int count = _renderers.Count;
			for (int i = 0; i < count; ++i) {
				ShaderModel.PopAgentShader(targetedAgent.id, _renderers[i], _outlinedInGameCharacterShader);
				ShaderModel.PushAgentShader(targetedAgent.id, _renderers[i], _outlinedStealthShader, 1);
				_renderers[i].material.shader = ShaderModel.PeekAgentShader(targetedAgent.id, _renderers[i]);
			}
		}
	}

	private void OnStatusEnded(StatusModule a, StatusEnum statusType) {
		if (statusType == StatusEnum.STEALTH) {
			int count = _renderers.Count;
			for (int i = 0; i < count; ++i) {
				ShaderModel.PopAgentShader(targetedAgent.id, _renderers[i], _outlinedStealthShader);
				ShaderModel.PushAgentShader(targetedAgent.id, _renderers[i], _outlinedInGameCharacterShader, 0);
				_renderers[i].material.shader = ShaderModel.PeekAgentShader(targetedAgent.id, _renderers[i]);
			}
		}
	}

	/// <summary>
	/// Stop can be reached from a vanish, from the ending timer or from outside, so every unbind is
	/// guarded by HasCallback. Both outline variants are popped because which one is on the stack
	/// depends on stealth status. The null check skips renderers that Unity has destroyed.
	/// </summary>
	public override void Stop() {
		base.Stop();
		
		if (targetedAgent != null)
			_moving.Detach(targetedAgent);

		if (_shieldModule.vanished.HasCallback(OnShieldVanished))
			_shieldModule.vanished.Unbind(OnShieldVanished);
		if (_shieldModule.broken.HasCallback(OnShieldBroken))
			_shieldModule.broken.Unbind(OnShieldBroken);

		if (_statusModule != null) {
			if (_statusModule.statusAdded.HasCallback(OnStatusAdded))
				_statusModule.statusAdded.Unbind(OnStatusAdded);
			if (_statusModule.statusEnded.HasCallback(OnStatusEnded))
				_statusModule.statusEnded.Unbind(OnStatusEnded);
		}

		int count = _renderers.Count;
		for (int i = 0; i < count; ++i) {
			if (_renderers[i] != null) {
				_renderers[i].GetPropertyBlock(_propertyBlocks[i]);
				_propertyBlocks[i].SetFloat(ShaderModel.colorWarpingHeight, -1f);
				_propertyBlocks[i].SetFloat(ShaderModel.outlineHeight, -1f);
				_renderers[i].SetPropertyBlock(_propertyBlocks[i]);

				ShaderModel.DisableKeyWord(_renderers[i], ShaderModel.COLOR_WARPING_FX_KEYWORD);

				ShaderModel.PopAgentShader(targetedAgent.id, _renderers[i], _outlinedStealthShader);
				ShaderModel.PopAgentShader(targetedAgent.id, _renderers[i], _outlinedInGameCharacterShader);
				_renderers[i].material.shader = ShaderModel.PeekAgentShader(targetedAgent.id, _renderers[i]);
			}
		}

		if (_particleSystem != null)
			_particleSystem.Stop();

		if (_endingParticleSystem != null)
			_endingParticleSystem.Stop();

		if (_timer != null) {
			if (_timer.stopped.HasCallback(OnTimerStopped))
				_timer.stopped.Unbind(OnTimerStopped);

			_timer.Dispose();
			_timer.Stop();
		}

		_isPlaying = false;
		_isWarping = false;
		_isEnding = false;
	}

	/// <summary>
	/// Warp phase example: with _speedFactor 2 the sweep lasts until _elapsedWarpTime reaches 0.5
	/// s, and the curve is sampled at _elapsedWarpTime * 2, so it covers 0 to 1.
	/// </summary>
	private void Update() {
		if (_isPaused)
			return;

		if (_isPlaying) {
			int count = _renderers.Count;
			
			if (count == 0)
				return;

			if (_isEnding) {
				// Blink: _elapsedBlinkTime grows by deltaTime * factor * curve(_elapsedTime), and
				// past 1 the outline height flips between CHARACTERS_HEIGHT + _width/2 and -1.
				// With factor 4 and curve 1, the outline flips about every 0.25 s.
				if (_elapsedBlinkTime > 1f) {
					for (int i = 0; i < count; ++i) {
						_renderers[i].GetPropertyBlock(_propertyBlocks[i]);
						_propertyBlocks[i].SetFloat(ShaderModel.outlineWidth, _outlineWidth);
						_propertyBlocks[i].SetFloat(ShaderModel.outlineHeight, _propertyBlocks[i].GetFloat(ShaderModel.outlineHeight) < 0f ? CHARACTERS_HEIGHT + (_width * .5f) : -1f);
						_propertyBlocks[i].SetColor(ShaderModel.outlineColor, _color);
						_renderers[i].SetPropertyBlock(_propertyBlocks[i]);
					}

					_elapsedBlinkTime = 0f;
				} else {
					_elapsedBlinkTime += Time.deltaTime * _blinkingSpeedFactor * _blinkingSpeedCurve.Evaluate(_elapsedTime);
				}

				_elapsedTime += Time.deltaTime;
			} else {
				// Trigger the last 2 seconds blinking
				if (_elapsedTime > _shieldModule.constants[ConstantIdHelper.SHIELD_DURATION] - 2) {
					_elapsedTime = 0f;
					_isEnding = true;
				}

				if (_isWarping) {
					if (_elapsedWarpTime >= 1f / _speedFactor) {
						_isWarping = false;
					} else {
						for (int i = 0; i < count; ++i) {
							_renderers[i].GetPropertyBlock(_propertyBlocks[i]);
							_propertyBlocks[i].SetFloat(ShaderModel.colorWarpingWidth, _width);
							_propertyBlocks[i].SetFloat(ShaderModel.colorWarpingHeight, (CHARACTERS_HEIGHT + _width) * _speedCurve.Evaluate(_elapsedWarpTime * _speedFactor));
							_propertyBlocks[i].SetColor(ShaderModel.colorWarpingColor, _color);

							if (!_alreadyShielded) {
								_propertyBlocks[i].SetFloat(ShaderModel.outlineWidth, _outlineWidth);
								_propertyBlocks[i].SetFloat(ShaderModel.outlineHeight, (CHARACTERS_HEIGHT + _width * .5f) * _speedCurve.Evaluate(_elapsedWarpTime * _speedFactor));
								_propertyBlocks[i].SetColor(ShaderModel.outlineColor, _color);
							}

							_renderers[i].SetPropertyBlock(_propertyBlocks[i]);
						}

						_elapsedWarpTime += Time.deltaTime;
					}
				}
			}

			_elapsedTime += Time.deltaTime;
		}
	}

	public override void Pause() {
		_isPaused = true;
	}

	public override void Resume() {
		_isPaused = false;
	}

	#endregion
	#region Public & protected methods
	#endregion
	#region Private methods
	#endregion
}

}
