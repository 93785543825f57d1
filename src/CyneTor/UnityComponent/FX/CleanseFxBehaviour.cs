/*
 * For each debuff removed from the targeted agent, shows an icon of its parent stat and then a
 * particle burst, one parent stat at a time. OnBuffRemoved queues unique parent stat ids. Play
 * shows the head of the queue as a textured mesh that follows the agent for
 * _parentStatIconLifetime. The icon then hides and the particles play for their main duration.
 * When that timer ends, the head is dequeued and the next id plays, or Stop ends everything and
 * clears the queue.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
  public class CleanseFxBehaviour : AbstractInGameFxBehaviour
  {
    #region Serialize Fields

    [Space]
    [SerializeField] private float _parentStatIconLifetime = 1f;
    [SerializeField] private Texture _offenseParentStatTexture;
    [SerializeField] private Texture _defenseParentStatTexture;
    [SerializeField] private Texture _specialParentStatTexture;
    [Space]
    [SerializeField] private MeshRenderer _meshRenderer;
    [SerializeField] private ParticleSystem _particleSystem;

    #endregion

    IMovableFx _moving = new MovingFx(Vector3.zero);

    List<Texture> _parentStatTextures;
    /// <summary>
    /// Parent stat ids waiting to be shown. The head stays queued while it plays and is removed
    /// only when its particles end.
    /// </summary>
    Queue<int> _fxToPlay = new Queue<int>();
    StatModule _statModule;
    Timer _parentStatTimer;
    Timer _particleSystemTimer;

    /// <summary>
    /// True from Play until the particle timer ends or Stop runs.
    /// </summary>
    bool _isPlaying = false;

    #region MonoBehaviour Methods

    public override void Initialize()
    {
      // This order must match Stat.PARENT_STAT_IDS, because Play picks the texture at the same
      // index as the id.
      _parentStatTextures = new List<Texture>()
      {
        _offenseParentStatTexture,
        _defenseParentStatTexture,
        _specialParentStatTexture
      };
    }

    public override void Reset()
    {
      base.Reset();

      _statModule = targetedAgent.GetModule<StatModule>();
      _statModule.buffRemoved.Bind(OnBuffRemoved);
      _meshRenderer.enabled = false;
    }
    #endregion

    #region Listeners

    private void OnBuffRemoved(StatModule a, Buff buff)
    {
      if (buff.isDebuff)
      {
        var parentStatId = Stat.STAT_ID_TO_PARENT_STAT_ID[buff.statIndex];
        // Because the playing id is still queued, a second debuff of the same parent stat arriving
        // while it plays is ignored.
        if (!_fxToPlay.Contains(parentStatId))
        {
          _fxToPlay.Enqueue(parentStatId);
          if (!_isPlaying)
          {
            Play();
          }
        }
      }
    }
    #endregion

    private void Play()
    {
      _moving.Attach(gameObject, targetedAgent);
      
      // Each timer is created once and rebound on every play.
      if(_parentStatTimer == null)
      {
        _parentStatTimer = new Timer(_parentStatIconLifetime, false, targetedAgent.environment);
      }
      _parentStatTimer.stopped.Bind(OnParentStatTimerStopped);
      _parentStatTimer.Start();

      // Cleared first, so an id missing from PARENT_STAT_IDS or without a texture shows the mesh
      // with no texture.
      _meshRenderer.material.mainTexture = null;
      var parentStatId = _fxToPlay.Peek();
      var idCount = Stat.PARENT_STAT_IDS.Count;
      for (int i = 0; i < idCount; i++)
      {
        if (parentStatId == Stat.PARENT_STAT_IDS[i])
        {
          if(i < _parentStatTextures.Count)
          {
            _meshRenderer.material.mainTexture = _parentStatTextures[i];
          }
          break;
        }
      }
      _meshRenderer.enabled = true;
      _isPlaying = true;
    }

    public override void Stop()
    {
      base.Stop();
      if (_statModule != null)
      {
        if (_statModule.buffRemoved.HasCallback(OnBuffRemoved))
        {
          _statModule.buffRemoved.Unbind(OnBuffRemoved);
        }
      }

      _moving.Detach(targetedAgent);

      if (_parentStatTimer != null)
      {
        if (_parentStatTimer.stopped.HasCallback(OnParentStatTimerStopped))
        {
          _parentStatTimer.stopped.Unbind(OnParentStatTimerStopped);
        }
        _parentStatTimer.Dispose();
        _parentStatTimer.Stop();
      }

      if (_particleSystemTimer != null)
      {
        if (_particleSystemTimer.stopped.HasCallback(OnParticleSystemTimerStopped))
        {
          _particleSystemTimer.stopped.Unbind(OnParticleSystemTimerStopped);
        }
        _particleSystemTimer.Dispose();
        _particleSystemTimer.Stop();
      }

      if (_particleSystem != null)
      {
        _particleSystem.Stop();
      }

      if (_meshRenderer != null)
      {
        _meshRenderer.enabled = false;
      }

      _fxToPlay.Clear();
      _isPlaying = false;
    }

    #region Listeners

    private void OnParentStatTimerStopped(Timer a)
    {
      _parentStatTimer.stopped.Unbind(OnParentStatTimerStopped);
      _parentStatTimer.Dispose();
      _parentStatTimer.Stop();

      // The agent is followed only while the icon is visible; the particles play wherever the
      // object is left.
      _moving.Detach(targetedAgent);
      
      if(_particleSystemTimer == null)
      {
        _particleSystemTimer = new Timer(_particleSystem.main.duration, false, targetedAgent.environment);
      }

      _particleSystemTimer.stopped.Bind(OnParticleSystemTimerStopped);
      _particleSystemTimer.Start();

      _meshRenderer.enabled = false;
        
      // play FX
      _particleSystem.Play(false);
    }

    private void OnParticleSystemTimerStopped(Timer a)
    {
      _particleSystemTimer.stopped.Unbind(OnParticleSystemTimerStopped);
      _particleSystemTimer.Dispose();
      _particleSystemTimer.Stop();

      // Removes the id that has just finished playing.
      _fxToPlay.Dequeue();
      _particleSystem.Stop(false);

      _isPlaying = false;
      if (_fxToPlay.Count > 0)
      {
        Play();
      }
      else
      {
        // With nothing queued, Stop also unbinds buffRemoved, so later removals are ignored until
        // the next Reset.
        Stop();
      }
    }
    #endregion

    /// <summary>
    /// Only the particle system is paused here; the timers are not touched.
    /// </summary>
    public override void Pause()
    {
      if (_particleSystem.isPlaying)
      {
        _particleSystem.Pause();
      }
    }

    public override void Resume()
    {
      if (_particleSystem.isPaused)
      {
        _particleSystem.Play(false);
      }
    }
  }
}
