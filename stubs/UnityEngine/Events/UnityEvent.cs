// Stand-in for UnityEngine.Events (Unity engine): events with runtime listeners, called in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        protected void AddDelegate(Delegate call)
        {
            listeners.Add(call);
        }

        /// <summary>A snapshot, so listeners may add or remove listeners while being called.</summary>
        protected Delegate[] Listeners()
        {
            return listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Only AddListener exists here; Unity's events also have RemoveListener and
        /// RemoveAllListeners.
        /// </summary>
        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in Listeners())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Listeners())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
