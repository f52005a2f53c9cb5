// Stand-in for Prism.Events (package Prism.Core, which no registry here serves): only the
// members the licensing parts call. An event aggregator keeps one event object per event type;
// a PubSubEvent calls its subscribers on the publisher's thread.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEvent GetEvent<TEvent>() where TEvent : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEvent), out var pubSubEvent))
                {
                    pubSubEvent = new TEvent();
                    _events.Add(typeof(TEvent), pubSubEvent);
                }

                return (TEvent)pubSubEvent;
            }
        }
    }

    public abstract class EventBase
    {
    }

    public class SubscriptionToken
    {
    }

    public class PubSubEvent : EventBase
    {
        private readonly List<Action> _subscribers = new List<Action>();

        public SubscriptionToken Subscribe(Action action)
        {
            lock (_subscribers)
            {
                _subscribers.Add(action ?? throw new ArgumentNullException(nameof(action)));
            }

            return new SubscriptionToken();
        }

        public void Publish()
        {
            Action[] subscribers;
            lock (_subscribers)
            {
                subscribers = _subscribers.ToArray();
            }

            foreach (var subscriber in subscribers)
            {
                subscriber();
            }
        }
    }
}
