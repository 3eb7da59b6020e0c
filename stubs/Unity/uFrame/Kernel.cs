// Stand-in (working replacement) for uFrame's kernel, which can't be had here: the kernel boots its
// loaders and services in the kernel scene, injects and sets them up, then tells every
// uFrameComponent that the kernel is loaded; an event bus on UniRx subjects; scenes and their
// loaders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using uFrame.IOC;
using UniRx;
using UnityEngine;

namespace uFrame.Kernel
{
    /// <summary>
    /// The kernel: lives in the kernel scene and is kept across scene loads.
    /// </summary>
    public class uFrameKernel : MonoBehaviour
    {
        private static readonly Dictionary<Type, object> Subjects = new Dictionary<Type, object>();
        private static readonly List<uFrameComponent> Waiting = new List<uFrameComponent>();

        public static UFrameContainer Container { get; private set; } = new UFrameContainer();

        public static bool IsKernelLoaded { get; private set; }

        internal static bool IsKernelLoading;

        public static uFrameKernel Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Boots: the loaders' Load, then the MonoBehaviour services under the kernel are
        /// registered; all services are injected, set up in registration order, then Loaded;
        /// then every waiting component gets KernelLoaded.
        /// </summary>
        private void Start()
        {
            foreach (var loader in GetComponentsInChildren<SystemLoader>(true))
            {
                loader.Container = Container;
                loader.Load();
            }
            foreach (var service in GetComponentsInChildren<SystemServiceMonoBehavior>(true))
            {
                Container.RegisterService(service);
            }
            var services = Container.Services.ToList();
            services.ForEach(Container.Inject);
            services.ForEach(s => ((ISystemService)s).Setup());
            services.ForEach(s => ((ISystemService)s).Loaded());

            OnEvent<LoadSceneCommand>().Subscribe(c => UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(c.SceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive));
            OnEvent<UnloadSceneCommand>().Subscribe(c => StartCoroutine(UnloadScene(c.SceneName)));

            IsKernelLoaded = true;
            IsKernelLoading = false;
            foreach (var component in Waiting.ToList())
            {
                Waiting.Remove(component);
                if (component != null)
                {
                    component.OnKernelReady();
                }
            }
        }

        /// <summary>
        /// Forgets the kernel, its services and subscriptions (the engine's fresh start).
        /// </summary>
        internal static void Reset()
        {
            Subjects.Clear();
            Waiting.Clear();
            Container = new UFrameContainer();
            IsKernelLoaded = false;
            IsKernelLoading = false;
            Instance = null;
        }

        internal static void WhenLoaded(uFrameComponent component)
        {
            if (IsKernelLoaded)
            {
                component.OnKernelReady();
            }
            else
            {
                Waiting.Add(component);
            }
        }

        internal static void RunSceneLoader(Scene scene)
        {
            var loader = Instance.GetComponentsInChildren<ISceneLoader>(true).FirstOrDefault(l => l.SceneType == scene.GetType());
            if (loader != null)
            {
                Instance.StartCoroutine(loader.Load(scene));
            }
        }

        private IEnumerator UnloadScene(string sceneName)
        {
            var scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(sceneName);
            var sceneComponent = scene.isLoaded ? scene.GetRootGameObjects().SelectMany(g => g.GetComponentsInChildren<Scene>(true)).FirstOrDefault() : null;
            var loader = sceneComponent == null ? null : GetComponentsInChildren<ISceneLoader>(true).FirstOrDefault(l => l.SceneType == sceneComponent.GetType());
            if (loader != null)
            {
                yield return loader.Unload(sceneComponent);
            }
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(sceneName);
        }

        internal static void Publish<TEvent>(TEvent eventMessage)
        {
            if (Subjects.TryGetValue(eventMessage.GetType(), out var subject))
            {
                ((IObserver<TEvent>)subject).OnNext(eventMessage);
            }
        }

        internal static IObservable<TEvent> OnEvent<TEvent>()
        {
            if (!Subjects.TryGetValue(typeof(TEvent), out var subject))
            {
                Subjects[typeof(TEvent)] = subject = new Subject<TEvent>();
            }
            return (IObservable<TEvent>)subject;
        }
    }

    public interface ISystemService
    {
        void Setup();

        void Loaded();
    }

    /// <summary>
    /// A script that can use the kernel: it is injected and gets KernelLoaded once the kernel is
    /// up (at once if it already is).
    /// </summary>
    public class uFrameComponent : MonoBehaviour
    {
        internal readonly List<IDisposable> Disposables = new List<IDisposable>();

        protected virtual void Start()
        {
            uFrameKernel.WhenLoaded(this);
        }

        internal void OnKernelReady()
        {
            uFrameKernel.Container.Inject(this);
            KernelLoaded();
        }

        public virtual void KernelLoaded()
        {
        }

        protected virtual void OnDestroy()
        {
            Disposables.ForEach(d => d.Dispose());
            Disposables.Clear();
        }

        public void Publish<TEvent>(TEvent eventMessage) => uFrameKernel.Publish(eventMessage);

        public IObservable<TEvent> OnEvent<TEvent>() => uFrameKernel.OnEvent<TEvent>();
    }

    /// <summary>
    /// A service that is not a MonoBehaviour, registered by a loader.
    /// </summary>
    public class SystemService : ISystemService
    {
        public virtual void Setup()
        {
        }

        public virtual void Loaded()
        {
        }

        public void Publish<TEvent>(TEvent eventMessage) => uFrameKernel.Publish(eventMessage);

        public IObservable<TEvent> OnEvent<TEvent>() => uFrameKernel.OnEvent<TEvent>();
    }

    /// <summary>
    /// A service that lives on an object under the kernel.
    /// </summary>
    public class SystemServiceMonoBehavior : uFrameComponent, ISystemService
    {
        public virtual void Setup()
        {
        }

        public virtual void Loaded()
        {
        }
    }

    /// <summary>
    /// Registers services in the container when the kernel boots.
    /// </summary>
    public class SystemLoader : MonoBehaviour
    {
        public UFrameContainer Container { get; set; }

        public virtual void Load()
        {
        }
    }

    public static class DisposableExtensions
    {
        /// <summary>
        /// Ends the subscription when the component is destroyed.
        /// </summary>
        public static IDisposable DisposeWith(this IDisposable disposable, uFrameComponent component)
        {
            component.Disposables.Add(disposable);
            return disposable;
        }
    }

    public class LoadSceneCommand
    {
        public string SceneName { get; set; }
    }

    public class UnloadSceneCommand
    {
        public string SceneName { get; set; }
    }
}
