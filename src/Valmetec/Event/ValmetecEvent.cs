namespace Valmetec.Event
{
    /// <summary>
    /// Events are a mean to communicate between models, services, controllers and views.
    /// Mutations may only be performed by controllers that respond to an event. Events can also cause services to update.
    /// </summary>
    public class ValmetecEvent : IEvent
    {
        private int _eventId = 0;

        public ValmetecEvent(int eventId)
        {
            // Ids from EventIdProvider start at 1, so 0 never names a registered event.
            _eventId = eventId;
        }

        public int id
        {
            get { return _eventId; }
        }
    }

    /// <summary>
    /// Events are a mean to communicate between models, services, controllers and views.
    /// Mutations may only be performed by controllers that respond to an event. Events can also cause services to update.
    /// </summary>
    public class ValmetecEvent<T> : IEvent
    {
        private T _content = default(T);
        private int _eventId = 0;

        public ValmetecEvent(int eventId, T content)
        {
            _eventId = eventId;
            // The content is set only here, and the event exposes no way to replace it.
            _content = content;
        }

        public int id
        {
            get { return _eventId; }
        }

        public T content
        {
            get { return _content; }
        }
    }
}
