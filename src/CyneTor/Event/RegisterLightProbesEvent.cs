/*
 * Event requesting light probe registration for an application state; the only payload is that
 * ApplicationStateEnum value.
 */
using Valmetec.Event;
using CyneTor.Type.Enum;

namespace CyneTor.Event
{
    public class RegisterLightProbesEvent : ValmetecEvent
    {
        public static readonly int REGISTER = EventIdProvider.GetNextId("RegisterLightProbesEvent.REGISTER");
        
        public ApplicationStateEnum applicationState;
        
        public RegisterLightProbesEvent(int id, ApplicationStateEnum applicationState) : base(id)
        {
            this.applicationState = applicationState;
        }
    }
}
