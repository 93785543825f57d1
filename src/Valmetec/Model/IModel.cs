/*
 * Contract every bound model meets: it can be reset and destroyed.
 */
using Valmetec.Event;
using Valmetec.EventDispatcher;
using Valmetec.Service;
using Valmetec.View;
using Valmetec.Controller;

namespace Valmetec.Model
{
    public interface IModel 
    {
        void Reset();
        void Destroy();
    }
}
