// Stand-in for uFrame (uFrame.Kernel): the event aggregator behind Publish and OnEvent<T>().
using System;
using System.Collections.Generic;

namespace uFrame.Kernel
{
    /// <summary>
    /// Synchronous aggregator: a published message reaches every subscriber of exactly its type.
    /// A subscription made for a Unity object ends when that object is destroyed.
    /// </summary>
    internal static class EventHub
    {
        private class Subscription : IDisposable
        {
            public Type Type;
            public UnityEngine.Object Owner;
            public bool HasOwner;
            public Action<object> Handler;
            public bool Disposed;

            public bool IsDead
            {
                get { return Disposed || (HasOwner && Owner == null); }
            }

            public void Dispose()
            {
                Disposed = true;
                List<Subscription> list;
                if (subscriptions.TryGetValue(Type, out list))
                    list.Remove(this);
            }
        }

        private static readonly Dictionary<Type, List<Subscription>> subscriptions = new Dictionary<Type, List<Subscription>>();

        public static IDisposable Subscribe(Type type, UnityEngine.Object owner, Action<object> handler)
        {
            List<Subscription> list;
            if (!subscriptions.TryGetValue(type, out list))
            {
                list = new List<Subscription>();
                subscriptions.Add(type, list);
            }

            var subscription = new Subscription
            {
                Type = type,
                Owner = owner,
                HasOwner = !ReferenceEquals(owner, null),
                Handler = handler
            };
            list.Add(subscription);
            return subscription;
        }

        public static void Publish(object message)
        {
            if (message == null)
                return;

            // The host hook sees every non-null message, even one that no subscriber takes.
            if (uFrameKernel.EventPublished != null)
                uFrameKernel.EventPublished(message);

            List<Subscription> list;
            if (!subscriptions.TryGetValue(message.GetType(), out list))
                return;

            list.RemoveAll(s => s.IsDead);
            foreach (Subscription subscription in list.ToArray())
            {
                if (!subscription.IsDead)
                    subscription.Handler(message);
            }
        }
    }

    internal class EventStream<TEvent> : UniRx.IObservable<TEvent>
    {
        private readonly UnityEngine.Object owner;

        public EventStream(UnityEngine.Object owner)
        {
            this.owner = owner;
        }

        public IDisposable Subscribe(IObserver<TEvent> observer)
        {
            return EventHub.Subscribe(typeof(TEvent), owner, message => observer.OnNext((TEvent)message));
        }
    }
}
