// Stand-in for uFrame (uFrame.Kernel): scene roots, their settings and loaders, and the scene events.
using System;
using System.Collections;
using UnityEngine;

namespace uFrame.Kernel
{
    public interface IScene
    {
    }

    public interface ISceneSettings
    {
    }

    public class SceneSettings<T> : ISceneSettings where T : IScene
    {
    }

    public enum SceneState
    {
        Instantiated,
        Loaded,
        Unloaded
    }

    public class SceneLoaderEvent
    {
        public IScene SceneRoot { get; set; }

        public SceneState State { get; set; }
    }

    /// <summary>
    /// The root component of a scene. When it awakes the kernel publishes Instantiated (at once, or when the
    /// kernel has loaded); at its Start it loads DefaultKernelScene additively if there is no kernel, waits
    /// for the kernel, then the kernel runs the scene's loader and publishes Loaded. Destroying the root
    /// publishes Unloaded.
    /// </summary>
    public class Scene : uFrameComponent, IScene
    {
        private static Scene kernelRequester;

        public ISceneSettings _SettingsObject { get; set; }

        public virtual string DefaultKernelScene { get; set; }

        private void Awake()
        {
            uFrameKernel.SceneAwoke(this);
        }

        protected override IEnumerator Start()
        {
            if (uFrameKernel.Instance == null && kernelRequester == null && !string.IsNullOrEmpty(DefaultKernelScene))
            {
                kernelRequester = this;
                Application.LoadLevelAdditive(DefaultKernelScene);
            }

            // Loaded comes a frame later at least, after every component of the scene has started.
            do
            {
                yield return null;
            }
            while (!uFrameKernel.IsKernelLoaded);

            KernelLoaded();
            uFrameKernel.Instance.StartCoroutine(uFrameKernel.Instance.LoadScene(this));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (uFrameKernel.Instance != null)
                uFrameKernel.Instance.UnloadScene(this);
        }
    }

    internal interface ISceneLoader
    {
        Type SceneType { get; }

        IEnumerator Load(IScene scene, Action<float, string> progressDelegate);

        IEnumerator Unload(IScene scene, Action<float, string> progressDelegate);
    }

    /// <summary>A component on the kernel object that prepares scenes of type T (LoadScene) and tears them down (UnloadScene).</summary>
    public abstract class SceneLoader<T> : uFrameComponent, ISceneLoader where T : IScene
    {
        Type ISceneLoader.SceneType
        {
            get { return typeof(T); }
        }

        IEnumerator ISceneLoader.Load(IScene scene, Action<float, string> progressDelegate)
        {
            return LoadScene((T)scene, progressDelegate);
        }

        IEnumerator ISceneLoader.Unload(IScene scene, Action<float, string> progressDelegate)
        {
            return UnloadScene((T)scene, progressDelegate);
        }

        protected abstract IEnumerator LoadScene(T scene, Action<float, string> progressDelegate);

        protected abstract IEnumerator UnloadScene(T scene, Action<float, string> progressDelegate);
    }
}
