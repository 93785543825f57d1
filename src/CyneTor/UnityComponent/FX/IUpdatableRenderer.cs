/*
 * Exposes a settable list of Unity Renderer components.
 */
namespace CyneTor.UnityComponent.FX
{
  using UnityEngine;
  using System.Collections.Generic;

  public interface IUpdatableRenderer
  {
    List<Renderer> renderers { get; set; } 
  }
}
