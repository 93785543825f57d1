/*
 * Buffers start-up events in arrival order so they can be taken out one at a time later; Enqueue
 * adds to the back and Dequeue removes from the front.
 */
using Valmetec.Model;
using System.Collections.Generic;

namespace CyneTor.Model
{
    public class StartingApplicationModel : AbstractStateModel
    {
        public StartingApplicationModel() : base()
        {
        }

        private Queue<Valmetec.Event.IEvent> _startEvents = new Queue<Valmetec.Event.IEvent>();

        public void Enqueue(Valmetec.Event.IEvent startEvent)
        {
            this._startEvents.Enqueue(startEvent);
        }

        public Valmetec.Event.IEvent Dequeue()
        {
            // Returns null on an empty queue instead of letting Queue.Dequeue throw, so callers
            // can keep taking events until they get null.
            if (this._startEvents.Count > 0)
                return this._startEvents.Dequeue();
            else
                return null;
        }
    }
}
