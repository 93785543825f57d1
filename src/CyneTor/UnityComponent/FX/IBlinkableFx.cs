/*
 * Blinking effect contract: renderer setup from a root GameObject, Start with environment,
 * lifetime and blink lifetime, then Stop, Pause and Resume.
 */
namespace CyneTor.UnityComponent.FX
{
  using UnityEngine;
  
  public interface IBlinkableFx
  {
    void InitializeRenderers(GameObject root);
    void Start(Fentanor.AI.Core.Msa.Environment environment, float lifetime, float blinkLifetime);
    void Stop();
    void Pause();
    void Resume();
  }
}
