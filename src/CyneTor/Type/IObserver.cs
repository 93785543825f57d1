/*
 * Observer contract with isMandatory, settable isAttached, OnModelsReady, and Agent bind and
 * unbind methods.
 */
namespace CyneTor.Type
{
  public interface IObserver
  {
    bool isMandatory { get; }
    bool isAttached { get; set; }

    void OnModelsReady();
    void BindAgent(Fentanor.AI.Core.Msa.Agent agent);
    void UnbindAgent(Fentanor.AI.Core.Msa.Agent agent);
  }
}
