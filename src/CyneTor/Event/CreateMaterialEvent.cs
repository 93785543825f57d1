/*
 * Event that carries a Material and a float height under CREATE_NEW; the constructor requires both
 * values.
 */
using Valmetec.Event;
using UnityEngine;

namespace CyneTor.Event
{
    public class CreateMaterialEvent : ValmetecEvent
    {
        public static readonly int CREATE_NEW = EventIdProvider.GetNextId("CreateMaterialEvent.CREATE_NEW");

        public Material material;
        public float    height;
        
        public CreateMaterialEvent(int eventId, Material material, float height) : base(eventId)
        {
            this.material = material;
            this.height = height;
        }
    }
}
