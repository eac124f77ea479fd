// Stand-in for Prism (Prism.Events): only what this library and its programs call; see README.md.
namespace Prism.Events
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Hands out one event instance per event type; safe to call from any thread.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEvent GetEvent<TEvent>() where TEvent : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEvent), out var found))
                {
                    found = new TEvent();
                    _events.Add(typeof(TEvent), found);
                }
                return (TEvent)found;
            }
        }
    }
}
