/*
 * Effect that attaches to a root and Agent, detaches from an Agent, and has a settable Vector3
 * offset.
 */
namespace CyneTor.UnityComponent.FX
{
  using UnityEngine;
  using Fentanor.AI.Core.Msa;

  public interface IMovableFx
  {
    void Attach(GameObject root, Agent target);
    void Detach(Agent target);

    Vector3 offset { get; set; } 
  }
}
