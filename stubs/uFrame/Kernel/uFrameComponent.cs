// Stand-in for uFrame (uFrame.Kernel): the MonoBehaviour base that talks to the kernel.
using System.Collections;
using UnityEngine;

namespace uFrame.Kernel
{
    public class uFrameComponent : MonoBehaviour
    {
        /// <summary>Messages of exactly this type; the subscription ends with this component.</summary>
        public UniRx.IObservable<TEvent> OnEvent<TEvent>()
        {
            return new EventStream<TEvent>(this);
        }

        public void Publish(object eventMessage)
        {
            EventHub.Publish(eventMessage);
        }

        /// <summary>KernelLoaded runs now when the kernel is loaded, else the kernel calls it when it is.</summary>
        protected virtual IEnumerator Start()
        {
            uFrameKernel.ComponentStarted(this);
            yield break;
        }

        public virtual void KernelLoaded()
        {
        }

        protected virtual void OnDestroy()
        {
        }
    }
}
