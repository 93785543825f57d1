using UnityEngine;
using Signal;

namespace Valmetec.Model
{
    public enum ModelState
    {
        INITALIZE,
        READY,
        DESTROY
    };

    public interface IWaitableModel
    {
        Signal<ModelState> stateChanged { get; }
        ModelState state { get; set; }
    }
}
