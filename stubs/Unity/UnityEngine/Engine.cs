// Stand-in (plain) for Unity's engine, which can't run here: the player loop. Engine is the
// stand-in's own frame driver (not a Unity API): the stand-in player and the tests run frames
// through it, in real time or in fixed steps. It calls the scripts' messages as Unity does.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs frames: Start, FixedUpdate, Update, coroutines, Invoke, await continuations,
    /// LateUpdate, OnGUI, end-of-frame coroutines and Destroy, in Unity's order.
    /// </summary>
    public static class Engine
    {
        private static readonly List<Behaviour> Behaviours = new List<Behaviour>();
        private static MonoBehaviour _host;
        private static readonly List<CoroutineState> Coroutines = new List<CoroutineState>();
        private static readonly List<(MonoBehaviour Owner, string Method, float Due)> Invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<(Object Target, float Due)> Destroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly MainLoopContext Context = new MainLoopContext();
        private static float _fixedAccumulator;
        private static int _pendingRequests;

        /// <summary>
        /// True once Application.Quit was called; the frame driver stops.
        /// </summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// The UI events (mouse down/up) that OnGUI receives on the next frame.
        /// </summary>
        public static readonly Queue<Event> PendingGuiEvents = new Queue<Event>();

        /// <summary>
        /// Resets the engine to a fresh state: no scenes, objects, time or input.
        /// </summary>
        public static void Reset()
        {
            foreach (var root in SceneRecord.Loaded.Concat(new[] { SceneRecord.DontDestroy }).SelectMany(scene => scene.Roots).ToList())
            {
                Guard(() => DestroyNow(root));
            }
            Behaviours.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Destroys.Clear();
            PendingGuiEvents.Clear();
            Context.Clear();
            QuitRequested = false;
            _host = null;
            _fixedAccumulator = 0;
            Time.Reset();
            Input.Reset();
            SceneRecord.Reset();
            SceneManager.ResetLoads();
            PlayerPrefs.Reload();
            DG.Tweening.DOTween.Reset();
            AssetBundles.AssetBundleManager.Reset();
            uFrame.Kernel.uFrameKernel.Reset();
            Vuforia.CameraDevice.Reset();
            SynchronizationContext.SetSynchronizationContext(Context);
        }

        /// <summary>
        /// Builds prefab assets: objects made in build belong to no scene and get no lifecycle
        /// calls until they are instantiated.
        /// </summary>
        public static void BuildAssets(Action build)
        {
            var building = SceneRecord.Building;
            SceneRecord.Building = SceneRecord.Assets;
            try
            {
                build();
            }
            finally
            {
                SceneRecord.Building = building;
            }
        }

        /// <summary>
        /// Runs frames in real time for that many seconds (or until Application.Quit), sleeping
        /// to the target frame rate.
        /// </summary>
        public static void RunRealTime(float seconds)
        {
            SynchronizationContext.SetSynchronizationContext(Context);
            var clock = Stopwatch.StartNew();
            var last = 0.0;
            while (!QuitRequested && clock.Elapsed.TotalSeconds < seconds)
            {
                var rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
                var now = clock.Elapsed.TotalSeconds;
                Frame((float)Math.Min(now - last, 0.1));
                last = now;
                var sleep = 1.0 / rate - (clock.Elapsed.TotalSeconds - now);
                if (sleep > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(sleep));
                }
            }
        }

        /// <summary>
        /// Runs frames of a fixed length (1/40 s) for that many seconds of engine time. Before each
        /// frame it waits for the web requests in flight, so a run does not depend on the
        /// machine's speed.
        /// </summary>
        public static void RunFixed(float seconds)
        {
            var frames = Math.Max(1, (int)Math.Round(seconds * 40));
            for (var i = 0; i < frames && !QuitRequested; i++)
            {
                var clock = Stopwatch.StartNew();
                while (Volatile.Read(ref _pendingRequests) > 0 && clock.Elapsed.TotalSeconds < 10)
                {
                    Thread.Sleep(1);
                }
                Frame(1f / 40);
            }
        }

        /// <summary>
        /// A hidden object kept across scene loads, on which the engine's own coroutines run.
        /// </summary>
        internal static MonoBehaviour Host
        {
            get
            {
                if (_host == null)
                {
                    var go = new GameObject("[Engine]");
                    Object.DontDestroyOnLoad(go);
                    _host = go.AddComponent<EngineHost>();
                }
                return _host;
            }
        }

        private sealed class EngineHost : MonoBehaviour
        {
        }

        internal static void RequestStarted() => Interlocked.Increment(ref _pendingRequests);

        internal static void RequestEnded() => Interlocked.Decrement(ref _pendingRequests);

        /// <summary>
        /// Runs one frame of the given length.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            SynchronizationContext.SetSynchronizationContext(Context);
            Time.BeginFrame(deltaTime);
            SceneManager.ProcessLoads();
            RunStarts();

            _fixedAccumulator += deltaTime;
            // Nothing caps the number of fixed steps in one frame. Unity limits the time fed to
            // them through Time.maximumDeltaTime; here only RunRealTime's 0.1 s cap on each frame
            // bounds them.
            while (_fixedAccumulator >= Time.fixedDeltaTime)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Time.InFixedStep = true;
                CallOnLive("FixedUpdate");
                Time.InFixedStep = false;
            }

            CallOnLive("Update");
            RunStarts();
            StepCoroutines(false);
            RunInvokes();
            Context.Drain();
            CallOnLive("LateUpdate");
            RunGui();
            StepCoroutines(true);
            RunDestroys();
            Input.EndFrame();
        }

        private static void RunStarts()
        {
            for (var round = 0; round < 10; round++)
            {
                var pending = Behaviours.Where(b => !b.Started && !b.IsDestroyed && b.isActiveAndEnabled).ToList();
                if (pending.Count == 0)
                {
                    return;
                }
                foreach (var behaviour in pending)
                {
                    if (!behaviour.Started && !behaviour.IsDestroyed && behaviour.isActiveAndEnabled)
                    {
                        behaviour.Started = true;
                        Call(behaviour, "Start");
                    }
                }
            }
        }

        private static void CallOnLive(string message)
        {
            foreach (var behaviour in Behaviours.ToList())
            {
                if (behaviour.Started && !behaviour.IsDestroyed && behaviour.isActiveAndEnabled)
                {
                    Call(behaviour, message);
                }
            }
        }

        private static void RunGui()
        {
            var events = new List<Event>(PendingGuiEvents);
            PendingGuiEvents.Clear();
            // Only the queued input events and one Repaint reach OnGUI. Unity also calls OnGUI
            // with a Layout event before each of these.
            events.Add(new Event { type = EventType.Repaint });
            foreach (var e in events)
            {
                Event.current = e;
                CallOnLive("OnGUI");
            }
            Event.current = null;
        }

        /// <summary>
        /// Finds a method of that name without parameters on the type or its base types, private
        /// ones too.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (Methods.TryGetValue((type, name), out var found))
            {
                return found;
            }
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null)
                {
                    break;
                }
            }
            Methods[(type, name)] = found;
            return found;
        }

        /// <summary>
        /// Calls a message on a script; an exception is logged, as Unity does, and the frame goes
        /// on.
        /// </summary>
        internal static void Call(Component component, string message)
        {
            var method = FindMethod(component.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                // Any message that returns an IEnumerator becomes a coroutine here. Unity does
                // this for Start but does not run Awake, Update, LateUpdate or FixedUpdate as
                // coroutines.
                var result = method.Invoke(component, null);
                if (result is IEnumerator routine && component is MonoBehaviour behaviour)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        #region Activation

        /// <summary>
        /// Applies a change of active-in-hierarchy to the object and its children: Awake and
        /// OnEnable when it becomes active, OnDisable (and the end of its coroutines) when not.
        /// </summary>
        internal static void RefreshActive(GameObject go)
        {
            if (go.IsDestroyed)
            {
                return;
            }
            var now = go.activeInHierarchy;
            if (now != go.LiveActive)
            {
                go.LiveActive = now;
                foreach (var component in go.Components.ToList())
                {
                    if (now)
                    {
                        Activate(component);
                    }
                    else
                    {
                        Deactivate(component);
                    }
                }
            }
            foreach (var child in go.transform.Children.ToList())
            {
                RefreshActive(child.gameObject);
            }
        }

        internal static void Activate(Component component)
        {
            if (component.IsDestroyed || !component.gameObject.LiveActive)
            {
                return;
            }
            if (!component.Awoken)
            {
                component.Awoken = true;
                if (component is Behaviour behaviour)
                {
                    Behaviours.Add(behaviour);
                }
                Call(component, "Awake");
            }
            if (component is Behaviour b && b.EnabledField && !b.EnableCalled && b.gameObject.LiveActive && !b.IsDestroyed)
            {
                b.EnableCalled = true;
                Call(component, "OnEnable");
            }
        }

        private static void Deactivate(Component component)
        {
            if (component is Behaviour b && b.EnableCalled)
            {
                b.EnableCalled = false;
                Call(component, "OnDisable");
            }
            if (component is MonoBehaviour behaviour)
            {
                StopAllCoroutines(behaviour);
            }
        }

        internal static void RefreshEnabled(Behaviour behaviour)
        {
            if (!behaviour.gameObject.LiveActive || !behaviour.Awoken)
            {
                return;
            }
            if (behaviour.EnabledField)
            {
                Activate(behaviour);
            }
            else if (behaviour.EnableCalled)
            {
                behaviour.EnableCalled = false;
                Call(behaviour, "OnDisable");
            }
        }

        #endregion

        #region Destroy

        internal static void QueueDestroy(Object target, float delay)
        {
            Destroys.Add((target, Time.time + delay));
        }

        private static void RunDestroys()
        {
            var due = Destroys.Where(d => d.Due <= Time.time).ToList();
            Destroys.RemoveAll(d => d.Due <= Time.time);
            foreach (var (target, _) in due)
            {
                DestroyNow(target);
            }
        }

        /// <summary>
        /// Destroys at once: OnDisable and OnDestroy of the components (children first), then the
        /// object leaves its parent or scene.
        /// </summary>
        internal static void DestroyNow(Object target)
        {
            if (Object.IsNull(target))
            {
                return;
            }
            switch (target)
            {
                case GameObject go:
                    foreach (var child in go.transform.Children.ToList())
                    {
                        DestroyNow(child.gameObject);
                    }
                    foreach (var component in go.Components.ToList())
                    {
                        DestroyComponent(component);
                    }
                    go.LiveActive = false;
                    var parent = go.transform.parent;
                    if (parent != null)
                    {
                        parent.Children.Remove(go.transform);
                    }
                    else
                    {
                        go.SceneField?.Roots.Remove(go);
                    }
                    go.IsDestroyed = true;
                    break;
                case Component component:
                    DestroyComponent(component);
                    component.gameObject.Components.Remove(component);
                    break;
                default:
                    target.IsDestroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component.IsDestroyed)
            {
                return;
            }
            Deactivate(component);
            if (component.Awoken)
            {
                Call(component, "OnDestroy");
            }
            component.IsDestroyed = true;
            if (component is Behaviour behaviour)
            {
                Behaviours.Remove(behaviour);
                Invokes.RemoveAll(i => ReferenceEquals(i.Owner, behaviour));
            }
        }

        #endregion

        #region Invoke

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            Invokes.Add((owner, method, Time.time + delay));
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            Invokes.RemoveAll(i => ReferenceEquals(i.Owner, owner) && (method == null || i.Method == method));
        }

        private static void RunInvokes()
        {
            var due = Invokes.Where(i => i.Due <= Time.time).ToList();
            foreach (var invoke in due)
            {
                Invokes.Remove(invoke);
                if (!invoke.Owner.IsDestroyed)
                {
                    Call(invoke.Owner, invoke.Method);
                }
            }
        }

        #endregion

        #region Coroutines

        private sealed class CoroutineState
        {
            public MonoBehaviour Owner;
            public readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public object Waiting;
            public int FrameStarted;
            public float ResumeAt;
            public Coroutine Handle;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.LiveActive)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var state = new CoroutineState { Owner = owner, Handle = new Coroutine() };
            state.Handle.State = state;
            state.Stack.Push(routine);
            Coroutines.Add(state);
            Advance(state);
            return state.Handle;
        }

        internal static void StopCoroutine(Coroutine routine)
        {
            if (routine?.State is CoroutineState state)
            {
                Finish(state);
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var state in Coroutines.Where(c => ReferenceEquals(c.Owner, owner)).ToList())
            {
                Finish(state);
            }
        }

        private static void Finish(CoroutineState state)
        {
            Coroutines.Remove(state);
            state.Handle.IsDone = true;
        }

        /// <summary>
        /// Steps the routine until it yields something to wait for, or ends.
        /// </summary>
        private static void Advance(CoroutineState state)
        {
            while (state.Stack.Count > 0)
            {
                var top = state.Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(state);
                    return;
                }
                if (state.Handle.IsDone)
                {
                    return;
                }
                if (!more)
                {
                    state.Stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    state.Stack.Push(nested);
                    continue;
                }
                state.Waiting = current;
                state.FrameStarted = Time.frameCount;
                state.ResumeAt = current is WaitForSeconds wait ? Time.time + wait.Seconds : 0;
                return;
            }
            Finish(state);
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (var state in Coroutines.ToList())
            {
                if (state.Handle.IsDone || state.Owner.IsDestroyed || (state.Waiting is WaitForEndOfFrame) != endOfFrame)
                {
                    continue;
                }
                if (IsReady(state))
                {
                    Advance(state);
                }
            }
        }

        private static bool IsReady(CoroutineState state)
        {
            switch (state.Waiting)
            {
                case WaitForSeconds _:
                    return Time.time >= state.ResumeAt;
                case WaitForEndOfFrame _:
                    return true;
                case Coroutine other:
                    return other.IsDone;
                case AsyncOperation operation:
                    return operation.isDone;
                case CustomYieldInstruction instruction:
                    return !instruction.keepWaiting;
                default:
                    return Time.frameCount > state.FrameStarted;
            }
        }

        #endregion

        /// <summary>
        /// Runs await continuations on the main loop, as Unity's synchronization context does.
        /// </summary>
        private sealed class MainLoopContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback, object)> _queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => _queue.Enqueue((d, state));

            /// <summary>
            /// The callback runs at once on the calling thread, whatever thread that is. Unity's
            /// context runs a Send from another thread on the main thread and blocks the caller
            /// until it is done.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) => d(state);

            public override SynchronizationContext CreateCopy() => this;

            public void Clear() => _queue.Clear();

            public void Drain()
            {
                var count = _queue.Count;
                for (var i = 0; i < count && _queue.TryDequeue(out var item); i++)
                {
                    Guard(() => item.Item1(item.Item2));
                }
            }
        }
    }
}
