/*
 * Base for in-game soldier views; subclasses receive an environment and agent pair through
 * SetAgent and keep it in the shared fields.
 */
using Fentanor.AI.Core.Msa;
using Valmetec.View;
using UnityEngine;

namespace CyneTor.View.InGame{
  public abstract class AbstractSoldierView : AbstractView{
    protected Environment _environment;
    protected Agent _agent;

    public abstract void SetAgent(Environment environment, Agent agent);
  }
}
