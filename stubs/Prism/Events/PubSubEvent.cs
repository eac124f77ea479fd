// Stand-in for Prism (Prism.Events): only what this library and its programs call; see README.md.
namespace Prism.Events
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    /// <summary>
    /// An event with a payload; subscribers may filter it and choose the thread they run on.
    /// Subscribing, unsubscribing and publishing are safe from any thread.
    /// </summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        /// <summary>
        /// With keepSubscriberReferenceAlive false the action's and filter's targets are held weakly,
        /// so a subscriber that is otherwise unreferenced is collected and dropped (a lambda over a
        /// closure is then collected at once as well). The filter runs on the publishing thread.
        /// </summary>
        public virtual void Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            var subscription = new Subscription
            {
                Action = new DelegateReference(action, keepSubscriberReferenceAlive),
                Filter = filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive),
                Context = threadOption == ThreadOption.UIThread ? SynchronizationContext.Current : null
            };
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }
        }

        public virtual void Unsubscribe(Action<TPayload> action)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => !s.Action.IsAlive || s.Action.Matches(action));
            }
        }

        public virtual void Publish(TPayload payload)
        {
            List<Subscription> subscriptions;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => !s.Action.IsAlive || (s.Filter != null && !s.Filter.IsAlive));
                subscriptions = new List<Subscription>(_subscriptions);
            }
            foreach (var subscription in subscriptions)
            {
                subscription.Invoke(payload);
            }
        }

        private sealed class Subscription
        {
            public DelegateReference Action;
            public DelegateReference Filter;
            public SynchronizationContext Context;

            public void Invoke(TPayload payload)
            {
                var action = (Action<TPayload>)Action.Delegate;
                var filter = (Predicate<TPayload>)Filter?.Delegate;
                if (action == null || (Filter != null && filter == null) || (filter != null && !filter(payload)))
                {
                    return;
                }
                if (Context != null)
                {
                    Context.Post(_ => action(payload), null);
                }
                else
                {
                    action(payload);
                }
            }
        }
    }
}
