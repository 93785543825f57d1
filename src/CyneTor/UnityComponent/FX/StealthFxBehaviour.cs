/*
 * Applies a stealth shader to the targeted agent's renderers and animates its transition in and
 * out. Reset binds to the end of the stealth status, takes the halo-layer smart object from
 * _smartObjectModule.Cease, pushes the stealth shader onto each renderer through ShaderModel's
 * stack, and seeds one property block per renderer. Update fades _stealthParams.w from 1 to 0 over
 * the first second and then advances a separate blink clock every frame. When stealth ends, a
 * positive lifetime starts a one-second reverse fade before Stop; otherwise Stop runs at once.
 * Stop neutralises the blocks, pops the shader, hands the halo object back through Use and raises
 * _stopped.
 */
using System.Collections.Generic;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using UnityEngine;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;

namespace CyneTor.UnityComponent.FX {

public class StealthFxBehaviour : AbstractInGameFxBehaviour, IUpdatableRenderer {
	#region Variables

	[Space, SerializeField] private Color _stealthColor = Color.white;
	/// <summary>
	/// x and y go into _stealthParams.x and .y, and _innerWidth goes into .z.
	/// </summary>
	[SerializeField] private Vector2 _outerWidth = new Vector2(0f, .5f);
	[SerializeField] private float _innerWidth = .1f;

	[SerializeField] private Shader _stealthShader;

	[SerializeField] private Texture _noiseTexture;

	private StatusModule _statusModule;
	private SmartObjectModule _smartObjectModule;
	private SmartObject _haloSmartObject;

	private List<Renderer> _renderers = new List<Renderer>();

	private List<MaterialPropertyBlock> _propertyBlocks;

	/// <summary>
	/// Packs the widths into x, y and z; w is the transition progress that Update animates.
	/// </summary>
	private Vector4 _stealthParams = Vector4.zero;

	private bool _isPaused;

	private bool _isStarting;
	private bool _isEnding;

	private float _elapsedTime;
	private float _blinkElapsedTime;

	#endregion

	#region Properties

	public List<Renderer> renderers { get { return _renderers; } set {} }

	#endregion


	#region My callbacks
	#endregion

	#region Engine callbacks

	public override void Initialize() {
	}

	public override void Reset() {
		base.Reset();

		_stealthParams.x = _outerWidth.x;
		_stealthParams.y = _outerWidth.y;
		_stealthParams.z = _innerWidth;
		// w starts at 0, and on its first frame Update sets it to 1 - 0 = 1.
		_stealthParams.w = 0f;

		_statusModule = targetedAgent.GetModule<StatusModule>();
		_statusModule.statusEnded.Bind(OnStatusEnded);

		_smartObjectModule = targetedAgent.GetModule<SmartObjectModule>();
		// Kept so Stop can return the same object through Use.
		_haloSmartObject = _smartObjectModule.Cease(SmartObjectHelper.HALO_LAYER);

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

			// As in the shield effect, a changed renderer count means the blocks are rebuilt;
			// otherwise each block is reinitialised by index.
			if (count != _propertyBlocks.Count) {
				if(_propertyBlocks.Count > 0)
					_propertyBlocks.Clear();

				for (int i = 0; i < count; ++i) {
					ShaderModel.InitAgentShader(targetedAgent.id, _renderers[i], _renderers[i].material.shader);
					ShaderModel.PushAgentShader(targetedAgent.id, _renderers[i], _stealthShader, 0);
					_renderers[i].material.shader = ShaderModel.PeekAgentShader(targetedAgent.id, _renderers[i]);
					
					ShaderModel.EnableKeyWord(_renderers[i], ShaderModel.STEALTH_TRANSITION_FX_KEYWORD);
					
					MaterialPropertyBlock block = new MaterialPropertyBlock();

					InitializeMaterialPropertyBlock(_renderers[i], block);

					_propertyBlocks.Add(block);
				}

			} else {
				for (int i = 0; i < count; ++i) {
					ShaderModel.InitAgentShader(targetedAgent.id, _renderers[i], _renderers[i].material.shader);
					ShaderModel.PushAgentShader(targetedAgent.id, _renderers[i], _stealthShader, 0);
					_renderers[i].material.shader = ShaderModel.PeekAgentShader(targetedAgent.id, _renderers[i]);

					ShaderModel.EnableKeyWord(_renderers[i], ShaderModel.STEALTH_TRANSITION_FX_KEYWORD);

					InitializeMaterialPropertyBlock(_renderers[i], _propertyBlocks[i]);
				}
			}
		}

		// Reset fx state
		_elapsedTime = 0f;
		_blinkElapsedTime = 0f;

		_isStarting = true;
		_isEnding = false;

		_isPaused = false;
	}

	/// <summary>
	/// A missing noise texture falls back to Texture2D.whiteTexture.
	/// </summary>
	private void InitializeMaterialPropertyBlock(Renderer ownerRenderer, MaterialPropertyBlock propertyBlock) {
		ownerRenderer.GetPropertyBlock(propertyBlock);

		// Init parameters
		propertyBlock.SetTexture(ShaderModel.noiseTex, _noiseTexture != null ? _noiseTexture : Texture2D.whiteTexture);
		propertyBlock.SetColor(ShaderModel.stealthColor, _stealthColor);
		propertyBlock.SetVector(ShaderModel.stealthParams, _stealthParams);

		ownerRenderer.SetPropertyBlock(propertyBlock);
	}

	private void OnStatusEnded(StatusModule a, StatusEnum statusType) {
		if (statusType == StatusEnum.STEALTH) {
			// With a positive lifetime, the keyword is re-enabled and the blocks are reset for the
			// reverse fade. _ended is raised as the fade starts, and Update calls Stop one second
			// later.
			if (lifetime > 0f) {
				_isEnding = true;
				
				int count = _renderers.Count;
				for (int i = 0; i < count; ++i) {
					if (_renderers[i] != null && _propertyBlocks[i] != null) {
						ShaderModel.EnableKeyWord(_renderers[i], ShaderModel.STEALTH_TRANSITION_FX_KEYWORD);

						InitializeMaterialPropertyBlock(_renderers[i], _propertyBlocks[i]);
					}
				}

				_ended.Execute(fxType);
			} else { // Final stop
				Stop();
			}
		}
	}

	/// <summary>
	/// Blocks return to neutral values (white texture and colour, zero params) before the stealth
	/// shader is popped, and destroyed renderers are skipped.
	/// </summary>
	public override void Stop() {
		if (_statusModule != null && _statusModule.statusEnded.HasCallback(OnStatusEnded))
			_statusModule.statusEnded.Unbind(OnStatusEnded);

		int count = _renderers.Count;
		for (int i = 0; i < count; ++i) {
			if (_renderers[i] != null) {
				_renderers[i].GetPropertyBlock(_propertyBlocks[i]);
				_propertyBlocks[i].SetTexture(ShaderModel.noiseTex, Texture2D.whiteTexture);
				_propertyBlocks[i].SetColor(ShaderModel.stealthColor, Color.white);
				_propertyBlocks[i].SetVector(ShaderModel.stealthParams, Vector4.zero);
				_renderers[i].SetPropertyBlock(_propertyBlocks[i]);

				ShaderModel.DisableKeyWord(_renderers[i], ShaderModel.STEALTH_TRANSITION_FX_KEYWORD);

				ShaderModel.PopAgentShader(targetedAgent.id, _renderers[i], _stealthShader);
				_renderers[i].material.shader = ShaderModel.PeekAgentShader(targetedAgent.id, _renderers[i]);
			}
		}

		// Reset fx state
		_elapsedTime = 0f;
		_blinkElapsedTime = 0f;

		_isStarting = false;
		_isEnding = false;

		if (_haloSmartObject != null)
			_smartObjectModule.Use(_haloSmartObject, null);

		_stopped.Execute(fxType);
	}

	/// <summary>
	/// Start example: after 0.25 s of accumulated time, w = 0.75; at 1 s, w is 0 and the transition
	/// keyword is disabled. In the ending, w equals the elapsed time, and at 1 s Stop runs.
	/// </summary>
	private void Update() {
		if (_isPaused)
			return;

		int count = _renderers.Count;
		if (count == 0)
			return;

		if (_isStarting || _isEnding) {
			if (_isStarting) {
				if (_elapsedTime >= 1f) {
					_stealthParams.w = 0f;

					_elapsedTime = 0f;
					
					_isStarting = false;

					for (int i = 0; i < count; ++i)
						ShaderModel.DisableKeyWord(_renderers[i], ShaderModel.STEALTH_TRANSITION_FX_KEYWORD);
				} else {
					_stealthParams.w = 1 - _elapsedTime;
				}
			} else { // isEnding
				if (_elapsedTime >= 1f) {
					_stealthParams.w = 0f;

					_elapsedTime = 1f;
					
					_isEnding = false;

					Stop();
				} else {
					_stealthParams.w = _elapsedTime;
				}
			}

			for (int i = 0; i < count; ++i) {
				_renderers[i].GetPropertyBlock(_propertyBlocks[i]);
				_propertyBlocks[i].SetVector(ShaderModel.stealthParams, _stealthParams);
				_renderers[i].SetPropertyBlock(_propertyBlocks[i]);
			}

			_elapsedTime += Time.deltaTime;
		}

		// Runs outside the transitions too, so CUSTOM_TIME keeps advancing; it uses its own clock,
		// so Pause freezes it.
		for (int i = 0; i < count; ++i) {
			_renderers[i].GetPropertyBlock(_propertyBlocks[i]);
			_propertyBlocks[i].SetFloat(ShaderModel.CUSTOM_TIME, _blinkElapsedTime);
			_renderers[i].SetPropertyBlock(_propertyBlocks[i]);
		}
		_blinkElapsedTime += Time.deltaTime;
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
