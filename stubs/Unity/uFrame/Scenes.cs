// Stand-in (working replacement) for uFrame's scenes, which can't be had here: a Scene component
// loads the kernel scene when the kernel is not up, then the scene loader for its type runs.
using System;
using System.Collections;
using UnityEngine;

namespace uFrame.Kernel
{
    /// <summary>
    /// Marks a scene's root; its type selects the SceneLoader that runs when it loads.
    /// </summary>
    public class Scene : uFrameComponent
    {
        protected object _SettingsObject;

        public virtual string DefaultKernelScene => "KernelScene";

        protected override void Start()
        {
            base.Start();
            if (!uFrameKernel.IsKernelLoaded && !uFrameKernel.IsKernelLoading)
            {
                uFrameKernel.IsKernelLoading = true;
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(DefaultKernelScene, UnityEngine.SceneManagement.LoadSceneMode.Additive);
            }
        }

        public override void KernelLoaded()
        {
            base.KernelLoaded();
            uFrameKernel.RunSceneLoader(this);
        }
    }

    /// <summary>
    /// Settings of a scene type.
    /// </summary>
    public class SceneSettings<T> where T : Scene
    {
    }

    internal interface ISceneLoader
    {
        Type SceneType { get; }

        IEnumerator Load(Scene scene);

        IEnumerator Unload(Scene scene);
    }

    /// <summary>
    /// Runs when a scene of type T has loaded (LoadScene) and before it is unloaded (UnloadScene).
    /// </summary>
    public abstract class SceneLoader<T> : MonoBehaviour, ISceneLoader where T : Scene
    {
        public Type SceneType => typeof(T);

        IEnumerator ISceneLoader.Load(Scene scene) => LoadScene((T)scene, (progress, message) => { });

        IEnumerator ISceneLoader.Unload(Scene scene) => UnloadScene((T)scene, (progress, message) => { });

        protected abstract IEnumerator LoadScene(T scene, Action<float, string> progressDelegate);

        protected abstract IEnumerator UnloadScene(T scene, Action<float, string> progressDelegate);
    }
}
