// Stand-in (plain) for Unity's engine, which can't run here: the object model of UnityEngine
// (Object, GameObject, Component, Behaviour, MonoBehaviour), enough for the app's scripts to run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        private string _name = "";

        internal bool IsDestroyed;

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        public static implicit operator bool(Object obj) => !IsNull(obj);

        public static bool operator ==(Object a, Object b)
        {
            var aNull = IsNull(a);
            var bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => $"{name} ({GetType().FullName})";

        internal static bool IsNull(Object obj) => obj is null || obj.IsDestroyed;

        /// <summary>
        /// Destroys the object at the end of the frame (a GameObject with its children and
        /// components).
        /// </summary>
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
            {
                Engine.QueueDestroy(obj, t);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // Unity applies this only to root objects or to components on them, and warns
                // otherwise. This stub instead moves the whole hierarchy of the target's root into
                // the DontDestroyOnLoad scene.
                go.transform.root.gameObject.MoveToScene(SceneRecord.DontDestroy);
            }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        /// <summary>
        /// Deep-clones a GameObject (or a component's GameObject) with its children and
        /// components; references that point inside the original point into the clone.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            switch (original)
            {
                case GameObject go:
                    return Cloner.Clone(go);
                case Component component:
                    var clone = Cloner.Clone(component.gameObject);
                    // If the object holds two components of the same type, this returns the
                    // clone's first one, whereas Unity returns the copy of the very component
                    // passed in.
                    return clone.GetComponent(component.GetType());
                default:
                    return (Object)original.MemberwiseClone();
            }
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in SceneRecord.AllLoadedObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    return go;
                }
                var component = go.GetComponent(type);
                if (component != null)
                {
                    return component;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A node of the scene: a name, an active flag, a Transform and components.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal SceneRecord SceneField;
        internal bool ActiveSelfField = true;

        /// <summary>
        /// The active-in-hierarchy state last applied to the components (lifecycle calls made).
        /// </summary>
        internal bool LiveActive;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var transformType = components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
            var transformComponent = (Transform)Activator.CreateInstance(transformType);
            Attach(transformComponent);
            transform = transformComponent;
            SceneField = SceneRecord.Creation;
            SceneField.Roots.Add(this);
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
            Engine.RefreshActive(this);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public int layer { get; set; }

        public string tag { get; set; } = "Untagged";

        public bool activeSelf => ActiveSelfField;

        public bool activeInHierarchy
        {
            get
            {
                if (IsDestroyed || !ActiveSelfField)
                {
                    return false;
                }
                var parent = transform.parent;
                return parent == null ? SceneField.IsLoaded : parent.gameObject.activeInHierarchy;
            }
        }

        public Scene scene => new Scene(transform.root.gameObject.SceneField);

        public void SetActive(bool value)
        {
            if (ActiveSelfField == value)
            {
                return;
            }
            ActiveSelfField = value;
            Engine.RefreshActive(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (IsDestroyed)
            {
                throw new MissingReferenceException($"The object of type 'GameObject' has been destroyed but you are still trying to access it. ({name})");
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type) == null)
                {
                    AddComponent(require.m_Type);
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            if (LiveActive)
            {
                Engine.Activate(component);
            }
            return component;
        }

        internal void Attach(Component component)
        {
            component.GameObjectField = this;
            Components.Add(component);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => Components.FirstOrDefault(c => !c.IsDestroyed && type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => Components.Where(c => !c.IsDestroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform.Children.ToList())
            {
                CollectInChildren(child.gameObject, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>() => GetComponentsInParent<T>(false).FirstOrDefault();

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var found = new List<T>();
            for (var t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    found.AddRange(t.gameObject.GetComponents<T>());
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Finds an active object of that name (or path "a/b") in the loaded scenes.
        /// </summary>
        public static GameObject Find(string name)
        {
            // Leading slashes are trimmed, so "/a/b" matches any b under an object named a at any
            // depth. In Unity, a leading slash requires the first name to be a root object.
            var parts = name.Trim('/').Split('/');
            foreach (var go in SceneRecord.AllLoadedObjects())
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
                {
                    continue;
                }
                var t = go.transform;
                var matches = true;
                for (var i = parts.Length - 2; i >= 0 && matches; i--)
                {
                    t = t.parent;
                    matches = t != null && t.name == parts[i];
                }
                if (matches)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// Puts a root object into another scene (engine use: loading, DontDestroyOnLoad).
        /// </summary>
        internal void MoveToScene(SceneRecord scene)
        {
            SceneField.Roots.Remove(this);
            SceneField = scene;
            scene.Roots.Add(this);
            Engine.RefreshActive(this);
        }
    }

    public sealed class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Base of everything attached to a GameObject.
    /// </summary>
    public class Component : Object
    {
        internal GameObject GameObjectField;
        internal bool Awoken;
        internal bool Started;
        internal bool EnableCalled;

        public GameObject gameObject => GameObjectField;

        public Transform transform => GameObjectField.transform;

        public override string name
        {
            get => GameObjectField?.name;
            set => GameObjectField.name = value;
        }

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public Component GetComponent(Type type) => gameObject.GetComponent(type);

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        public T[] GetComponentsInParent<T>(bool includeInactive) => gameObject.GetComponentsInParent<T>(includeInactive);
    }

    /// <summary>
    /// A component that can be turned on and off.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool EnabledField = true;

        public bool enabled
        {
            get => EnabledField;
            set
            {
                if (EnabledField == value)
                {
                    return;
                }
                EnabledField = value;
                Engine.RefreshEnabled(this);
            }
        }

        public bool isActiveAndEnabled => EnabledField && gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Base of the scripts: lifecycle messages, coroutines and Invoke.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);

        public void StopAllCoroutines() => Engine.StopAllCoroutines(this);

        /// <summary>
        /// Calls the named method after the delay; it fires on an inactive object too.
        /// </summary>
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);

        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);

        public void CancelInvoke() => Engine.CancelInvoke(this, null);

        public static void print(object message) => Debug.Log(message);
    }
}
