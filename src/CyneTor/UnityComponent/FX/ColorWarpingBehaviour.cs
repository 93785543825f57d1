/*
 * Sweeps a colored band up the targeted agent's renderers using per-renderer material property
 * blocks, and repeats the sweep in bursts. Reset gathers the actor's renderers outside the FX
 * layer and writes width, color and a height of -1 to each. It also enables the color warping
 * keyword, starts a repeating timer when both lifetime and _burstDelay are positive, and starts
 * the first sweep at once. Update animates the band height during each sweep and decides when to
 * stop. Stop restores height -1 and disables the keyword.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using CyneTor.Model;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
  public class ColorWarpingBehaviour : AbstractInGameFxBehaviour, IUpdatableRenderer
  {
    /// <summary>
    /// Added to _width to set how far the band travels over one sweep.
    /// </summary>
    private static readonly float CHARACTERS_HEIGHT = 2f;

    [SerializeField] private ParticleSystem _particleSystem;
    [Space]
    [SerializeField] private float _burstDelay = 1f;
    [Space]
    [SerializeField] private Color _color = Color.magenta;
    [SerializeField] private float _width = 1f;
    [SerializeField] private AnimationCurve _speedCurve = new AnimationCurve();
    [SerializeField] private float _speedFactor = 1f;

    IMovableFx _moving = new MovingFx(Vector3.zero);

    List<Renderer> _renderers = new List<Renderer>();
    List<MaterialPropertyBlock> _propertyBlocks;
    Timer _timer;

    bool _isPaused = false;
    bool _isPlaying = false;
    bool _isWarping = false;

    float _elapsedTime = 0f;
    float _elapsedWarpTime = 0f;

    #region Public Properties

    /// <summary>
    /// Assignments are ignored; only Reset fills the list.
    /// </summary>
    public List<Renderer> renderers
    {
      get { return _renderers; }
      set { }
    }
    #endregion

    #region MonoBehaviour Methods

    public override void OnDestroy()
    {
      base.OnDestroy();
      if (_timer != null)
      {
        _timer.Dispose();
        _timer.Stop();
      }
    }

    public override void Initialize()
    { }

    public override void Reset()
    {
      base.Reset();

      _moving.Attach(gameObject, targetedAgent);

      #region Fx's Renderers & Materials
      // Rebuilt on every Reset, and includes inactive children because GetComponentsInChildren is
      // called with true.
      _renderers.Clear();
      Renderer[] renderers = targetedAgent.actor.gameObject.GetComponentsInChildren<Renderer>(true);
      int rendCount = renderers.Length;
      for (var i = 0; i < rendCount; i++)
      {
        // Excluding FX layer renderers
        if (renderers[i].gameObject.layer != LayerMask.NameToLayer(ShaderModel.FX_LAYER_NAME))
        {
          _renderers.Add(renderers[i]);
        }
      }

      rendCount = _renderers.Count;
      if (rendCount > 0)
      {
        #region Material Property Block
        if (_propertyBlocks == null)
        {
          _propertyBlocks = new List<MaterialPropertyBlock>(rendCount);
        }
        // Blocks are recreated only when the renderer count changes. Otherwise the existing blocks
        // are cleared and refilled, keeping one block per renderer at the same index.
        if (rendCount != _propertyBlocks.Count)
        {
          if (_propertyBlocks.Count > 0)
          {
            _propertyBlocks.Clear();
          }
          for (int i = 0; i < rendCount; i++)
          {
            MaterialPropertyBlock mpb = new MaterialPropertyBlock();
            InitializeMaterialPropertyBlock(_renderers[i], mpb);
            _propertyBlocks.Add(mpb);

            ShaderModel.EnableKeyWord(_renderers[i], ShaderModel.COLOR_WARPING_FX_KEYWORD);
          }
        }
        else
        {
          for (int i = 0; i < rendCount; i++)
          {
            _propertyBlocks[i].Clear();
            InitializeMaterialPropertyBlock(_renderers[i], _propertyBlocks[i]);

            ShaderModel.EnableKeyWord(_renderers[i], ShaderModel.COLOR_WARPING_FX_KEYWORD);
          }
        }
        #endregion

        #region Burst
        if (lifetime > 0f && _burstDelay > 0f)
        {
          if (_timer == null)
          {
            // Created once, with the lifetime and burst delay of the first Reset that reaches this
            // point; later Resets reuse it.
            _timer = new Timer(lifetime, _burstDelay, true, targetedAgent.environment);
          }
          if (!_timer.ticked.HasCallback(OnTimerTicked))
          {
            _timer.ticked.Bind(OnTimerTicked);
          }
          _timer.Start();
        }
        #endregion

        _elapsedTime = 0f;
        _elapsedWarpTime = 0f;
        _isPlaying = true;
        _isWarping = false;
        _isPaused = false;

        // Called directly so the first sweep starts now rather than after a burst delay. The
        // handler ignores its argument, so it also runs when no timer was created.
        OnTimerTicked(_timer);
      }
      #endregion
    }

    private void InitializeMaterialPropertyBlock(Renderer ownerRenderer, MaterialPropertyBlock propertyBlock)
    {
      ownerRenderer.GetPropertyBlock(propertyBlock);

      propertyBlock.SetFloat(ShaderModel.colorWarpingWidth, _width);
      propertyBlock.SetFloat(ShaderModel.colorWarpingHeight, -1f);
      propertyBlock.SetColor(ShaderModel.colorWarpingColor, _color);

      ownerRenderer.SetPropertyBlock(propertyBlock);
    }
    #endregion

    #region Listeners

    /// <summary>
    /// Restarts the sweep from the start of the curve and replays the particles.
    /// </summary>
    private void OnTimerTicked(Timer a)
    {
      _isWarping = true;
      _elapsedWarpTime = 0f;

      if (_particleSystem != null)
      {
        _particleSystem.Play(false);
      }
    }
    #endregion

    public override void Stop()
    {
      base.Stop();
      _moving.Detach(targetedAgent);

      if (_timer != null)
      {
        if (_timer.ticked.HasCallback(OnTimerTicked))
        {
          _timer.ticked.Unbind(OnTimerTicked);
        }
        _timer.Dispose();
        _timer.Stop();
      }

      int rendCount = _renderers.Count;
      for (int i = 0; i < rendCount; i++)
      {
        // Renderers destroyed since Reset compare equal to null and are skipped.
        if (_renderers[i] != null)
        {
          _renderers[i].GetPropertyBlock(_propertyBlocks[i]);

          _propertyBlocks[i].SetFloat(ShaderModel.colorWarpingHeight, -1f);
          _renderers[i].SetPropertyBlock(_propertyBlocks[i]);

          ShaderModel.DisableKeyWord(_renderers[i], ShaderModel.COLOR_WARPING_FX_KEYWORD);
        }
      }

      if (_particleSystem != null)
      {
        _particleSystem.Stop();
      }

      _isPlaying = false;
      _isWarping = false;
    }

    /// <summary>
    /// While not paused, ends the effect when the total time reaches the larger of lifetime and
    /// _burstDelay, or, with a negative _burstDelay, when the first sweep ends. A sweep lasts 1 /
    /// _speedFactor seconds and samples _speedCurve from 0 to 1. Each frame, every block gets a
    /// height of (CHARACTERS_HEIGHT + _width) times the curve value. Example: _speedFactor 2,
    /// _width 1 and a curve at 0.5 halfway give a 0.5-second sweep whose height is 1.5 at 0.25
    /// seconds.
    /// </summary>
    private void Update()
    {
      if (_isPaused)
      {
        return;
      }

      if (_isPlaying)
      {
        if (_burstDelay >= 0f && _elapsedTime >= Mathf.Max(lifetime, _burstDelay))
        {
          Stop();
        }

        if (_isWarping)
        {
          int renderersCount = _renderers.Count;
          if (_elapsedWarpTime >= (1f / _speedFactor))
          {
            _isWarping = false;
            if (_burstDelay < 0f)
            {
              Stop();
            }
          }
          else
          {
            for (int i = 0; i < renderersCount; i++)
            {
              _renderers[i].GetPropertyBlock(_propertyBlocks[i]);

              _propertyBlocks[i].SetFloat(ShaderModel.colorWarpingWidth, _width);
              _propertyBlocks[i].SetFloat(ShaderModel.colorWarpingHeight, (CHARACTERS_HEIGHT + _width) * _speedCurve.Evaluate(_elapsedWarpTime * _speedFactor));
              _propertyBlocks[i].SetColor(ShaderModel.colorWarpingColor, _color);

              _renderers[i].SetPropertyBlock(_propertyBlocks[i]);
            }
            _elapsedWarpTime += Time.deltaTime;
          }
        }
        _elapsedTime += Time.deltaTime;
      }
    }

    /// <summary>
    /// Setting _isPaused freezes Update's timers; the particle system is paused only if it is
    /// playing.
    /// </summary>
    public override void Pause()
    {
      _isPaused = true;
      if (_particleSystem.isPlaying)
      {
        _particleSystem.Pause();
      }
    }

    public override void Resume()
    {
      _isPaused = false;
      if (_particleSystem.isPaused)
      {
        _particleSystem.Play(false);
      }
    }
  }
}
