// Stand-in for uFrame (uFrame.Kernel): the kernel object that loads the services and drives the scene events.
using System;
using System.Collections;
using System.Collections.Generic;
using uFrame.IOC;
using UnityEngine;

namespace uFrame.Kernel
{
    /// <summary>
    /// Lives on the Kernel object of the kernel scene (kept across scene loads). At its Start it runs the
    /// SystemLoaders on it, collects the services on it and its children plus the ones the loaders added,
    /// registers them in the container by type, fills their [Inject] fields, calls Setup on each, then marks
    /// the kernel loaded and calls KernelLoaded on the services and on every uFrameComponent waiting for it.
    /// </summary>
    public class uFrameKernel : MonoBehaviour
    {
        private static uFrameKernel instance;
        private static UFrameContainer container;
        private static readonly List<uFrameComponent> waitingComponents = new List<uFrameComponent>();
        private static readonly List<Scene> waitingScenes = new List<Scene>();

        private readonly List<ISystemService> services = new List<ISystemService>();
        private readonly List<Scene> scenes = new List<Scene>();
        private bool loaded;

        /// <summary>Host-facing (not uFrame API): called with every published message before its subscribers.</summary>
        public static Action<object> EventPublished;

        public static uFrameKernel Instance
        {
            get { return instance != null ? instance : null; }
        }

        public static bool IsKernelLoaded
        {
            get { return instance != null && instance.loaded; }
        }

        public static IUFrameContainer Container
        {
            get
            {
                if (container == null)
                    container = new UFrameContainer();
                return container;
            }
        }

        public void Publish(object eventMessage)
        {
            EventHub.Publish(eventMessage);
        }

        public UniRx.IObservable<TEvent> OnEvent<TEvent>()
        {
            return new EventStream<TEvent>(this);
        }

        private void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }

            instance = this;
            container = new UFrameContainer();
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            if (instance != this)
                return;

            foreach (SystemLoader loader in GetComponentsInChildren<SystemLoader>())
                loader.Load();
            services.AddRange(GetComponentsInChildren<ISystemService>());

            foreach (ISystemService service in services)
                container.RegisterInstance(service.GetType(), service);
            foreach (ISystemService service in services)
            {
                // Base classes of the project's own are registered too; the stand-in bases are not.
                for (Type type = service.GetType().BaseType; type != typeof(object) && type.Assembly != typeof(uFrameKernel).Assembly; type = type.BaseType)
                {
                    if (!container.IsRegistered(type))
                        container.RegisterInstance(type, service);
                }
            }

            foreach (ISystemService service in services)
                container.Inject(service);
            foreach (ISystemService service in services)
                service.Setup();

            loaded = true;
            foreach (ISystemService service in services)
                service.KernelLoaded();

            // Scenes that awoke before the kernel are instantiated before their components hear KernelLoaded.
            Scene[] awoken = waitingScenes.ToArray();
            waitingScenes.Clear();
            foreach (Scene scene in awoken)
            {
                if (scene != null)
                    InstantiateScene(scene);
            }

            uFrameComponent[] waiting = waitingComponents.ToArray();
            waitingComponents.Clear();
            foreach (uFrameComponent component in waiting)
            {
                if (component != null && !services.Contains(component as ISystemService))
                    component.KernelLoaded();
            }
        }

        internal void AddService(SystemService service)
        {
            services.Add(service);
        }

        /// <summary>From uFrameComponent.Start: KernelLoaded now if the kernel is loaded, else when it is.</summary>
        internal static void ComponentStarted(uFrameComponent component)
        {
            if (!IsKernelLoaded)
                waitingComponents.Add(component);
            else if (!instance.services.Contains(component as ISystemService))
                component.KernelLoaded();
        }

        /// <summary>From Scene.Awake: the scene is instantiated now if the kernel is loaded, else when it is.</summary>
        internal static void SceneAwoke(Scene scene)
        {
            if (IsKernelLoaded)
                instance.InstantiateScene(scene);
            else
                waitingScenes.Add(scene);
        }

        private void InstantiateScene(Scene scene)
        {
            scenes.Add(scene);
            Publish(new SceneLoaderEvent { SceneRoot = scene, State = SceneState.Instantiated });
        }

        /// <summary>Runs the scene's loader, then publishes Loaded.</summary>
        internal IEnumerator LoadScene(Scene scene)
        {
            if (!scenes.Contains(scene))
                InstantiateScene(scene);

            ISceneLoader loader = FindLoader(scene);
            if (loader != null)
            {
                IEnumerator steps = loader.Load(scene, (progress, message) => { });
                while (steps.MoveNext())
                    yield return steps.Current;
            }

            // A scene destroyed while loading has already been unloaded.
            if (scenes.Contains(scene))
                Publish(new SceneLoaderEvent { SceneRoot = scene, State = SceneState.Loaded });
        }

        /// <summary>From Scene.OnDestroy: runs the loader's unload, then publishes Unloaded.</summary>
        internal void UnloadScene(Scene scene)
        {
            if (scenes.Remove(scene))
                StartCoroutine(RunUnload(scene));
        }

        private IEnumerator RunUnload(Scene scene)
        {
            ISceneLoader loader = FindLoader(scene);
            if (loader != null)
            {
                IEnumerator steps = loader.Unload(scene, (progress, message) => { });
                while (steps.MoveNext())
                    yield return steps.Current;
            }

            Publish(new SceneLoaderEvent { SceneRoot = scene, State = SceneState.Unloaded });
        }

        private ISceneLoader FindLoader(Scene scene)
        {
            foreach (ISceneLoader loader in GetComponentsInChildren<ISceneLoader>())
            {
                if (loader.SceneType.IsInstanceOfType(scene))
                    return loader;
            }
            return null;
        }
    }
}
