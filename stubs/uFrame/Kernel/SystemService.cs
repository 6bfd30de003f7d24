// Stand-in for uFrame (uFrame.Kernel): services held by the kernel and the loaders that add plain ones.
using UnityEngine;

namespace uFrame.Kernel
{
    public interface ISystemService
    {
        void Setup();
        void KernelLoaded();
    }

    /// <summary>A service that is a plain object: a SystemLoader on the kernel creates it with AddService.</summary>
    public abstract class SystemService : ISystemService
    {
        public virtual void Setup()
        {
        }

        public virtual void KernelLoaded()
        {
        }

        public UniRx.IObservable<TEvent> OnEvent<TEvent>()
        {
            return new EventStream<TEvent>(uFrameKernel.Instance);
        }

        public void Publish(object eventMessage)
        {
            EventHub.Publish(eventMessage);
        }
    }

    /// <summary>A service that is a component on the kernel object or one of its children.</summary>
    public abstract class SystemServiceMonoBehavior : uFrameComponent, ISystemService
    {
        public virtual void Setup()
        {
        }
    }

    /// <summary>A component on the kernel object whose Load runs first in the kernel's loading.</summary>
    public class SystemLoader : MonoBehaviour
    {
        public virtual void Load()
        {
        }

        public T AddService<T>() where T : SystemService, new()
        {
            var service = new T();
            uFrameKernel.Instance.AddService(service);
            return service;
        }
    }
}
