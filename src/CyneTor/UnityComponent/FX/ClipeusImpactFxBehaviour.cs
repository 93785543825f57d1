/*
 * Plays an impact particle on the targeted agent each time its health changes with a negative
 * lastDamageDelta. It cycles through the configured particle systems, so consecutive impacts play
 * on different systems until the list wraps. Reset stops them all, restarts the cycle at the first
 * system and listens to the agent's health module. Stop removes that listener.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
  public class ClipeusImpactFxBehaviour : AbstractInGameFxBehaviour
  {
    #region Serialize Fields

    [SerializeField] private List<ParticleSystem> _particleSystems;

    #endregion

    private int _particleSystemCount;
    private int _nextIdx;

    private HealthModule _healthModule;

    #region MonoBehaviour Methods

    public ClipeusImpactFxBehaviour()
    { }

    public override void Initialize()
    {
      // Cached once, so changes to the list after Initialize are not seen by the loops or the
      // cycle.
      _particleSystemCount = _particleSystems.Count;
    }

    public override void Reset()
    {
      base.Reset();

      gameObject.SetActive(true);

      for (int i = 0; i < _particleSystemCount; i++)
      {
        _particleSystems[i].Stop(false);
      }
      _nextIdx = 0;

      _healthModule = targetedAgent.GetModule<HealthModule>();
      _healthModule.healthChanged.Bind(OnHealthChanged);
    }

    public override void Stop()
    {
      base.Stop();
      if (_healthModule != null)
      {
        if (_healthModule.healthChanged.HasCallback(OnHealthChanged))
        {
          _healthModule.healthChanged.Unbind(OnHealthChanged);
        }
      }
    }
    #endregion

    #region Listeners

    private void OnHealthChanged(HealthModule b)
    {
      if (_healthModule.lastDamageDelta < 0f)
      {
        _particleSystems[_nextIdx].Clear();
        _particleSystems[_nextIdx].Play();
        // Wraps to 0 after the last system, so with three systems the order is 0, 1, 2, 0.
        _nextIdx = _nextIdx + 1 < _particleSystemCount ? _nextIdx + 1 : 0;
      }
    }
    #endregion

    public override void Pause()
    {
      for (int i = 0; i < _particleSystemCount; i++)
      {
        if (_particleSystems[i].isPlaying)
        {
          _particleSystems[i].Pause();
        }
      }
    }

    public override void Resume()
    {
      for (int i = 0; i < _particleSystemCount; i++)
      {
        if (_particleSystems[i].isPaused)
        {
          _particleSystems[i].Play();
        }
      }
    }
  }
}
