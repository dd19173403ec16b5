// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour): not the engine, only what lets the game's scripts run in a console
// host. Components live on GameObjects, the engine's messages are sent by reflection, and a
// destroyed object compares equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name;

        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }

        /// <summary>
        /// The rotation argument is ignored here and in the generic overload; Unity applies it to
        /// the clone.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, null); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, position, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, null, parent); }

        /// <summary>
        /// Destruction happens at once here, and a removed component gets no OnDestroy; Unity
        /// defers destruction to the end of the frame and sends OnDestroy to each destroyed
        /// behaviour.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keptAcrossLoads = true;
        }

        /// <summary>
        /// Both finders here also return components on inactive objects and disabled behaviours,
        /// unlike Unity, which leaves inactive objects out unless asked.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.SceneObjects().SelectMany(go => go.components.OfType<T>()).ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in GameObject.SceneObjects())
                foreach (var c in go.components)
                    if (c is T t) return t;
            return null;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool keptAcrossLoads;
        internal bool isAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            var t = new RectTransform();
            t.gameObject = this;
            components.Add(t);
        }

        /// <summary>Host API: an object kept out of the scene, as a prefab is.</summary>
        public static GameObject CreateAsset(string name)
        {
            var go = new GameObject(name);
            go.isAsset = true;
            return go;
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeInHierarchy { get { return selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public bool activeSelf { get { return selfActive; } }
        internal bool InScene { get { return !destroyed && !transform.root.gameObject.isAsset; } }

        internal static List<GameObject> SceneObjects() { return all.Where(g => g.InScene).ToList(); }

        public static GameObject Find(string name)
        {
            foreach (var go in all)
                if (go.name == name && go.InScene && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>Host API: the active scene objects with this name.</summary>
        public static List<GameObject> SceneObjectsNamed(string name)
        {
            return all.Where(g => g.name == name && g.InScene && g.activeInHierarchy).ToList();
        }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.type) == null) AddComponent(req.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (InScene && activeInHierarchy) Messages.Wake(c);
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            components.Remove(c);
            c.destroyed = true;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            // Deactivating sends no OnDisable here, unlike Unity.
            selfActive = value;
            if (!was && activeInHierarchy && InScene) Messages.Activate(this);
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour) Messages.Send(c, methodName, value);
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour && c.awake && InScene) Messages.Send(c, "OnDestroy", null);
                c.destroyed = true;
            }
            transform.SetParent(null);
            destroyed = true;
            all.Remove(this);
        }
    }

    public class Component : Object
    {
        internal bool awake;
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

        public T GetComponentInChildren<T>()
        {
            foreach (var t in transform.SelfAndDescendants())
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components)
                        if (c is T found) return found;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var result = new List<T>();
            foreach (var t in transform.SelfAndDescendants())
                if (t.gameObject.activeInHierarchy)
                    result.AddRange(t.gameObject.components.OfType<T>());
            return result.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.components)
                    if (c is T found) return found;
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                bool was = _enabled;
                _enabled = value;
                // Turning a behaviour off sends no OnDisable here, unlike Unity.
                if (!was && value && awake && gameObject.activeInHierarchy) Messages.Send(this, "OnEnable", null);
            }
        }

        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal object waitFor;
        internal float resumeAt;
        internal int yieldFrame = -1;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Engine.coroutines.Add(co);
            Engine.Advance(co);
            return co;
        }
    }

    /// <summary>The engine's reflection messages: Awake, OnEnable, Start, Update and the rest.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            cache[(type, name)] = m;
            return m;
        }

        internal static void Send(Component c, string name, object arg)
        {
            var m = Find(c.GetType(), name);
            if (m == null || c.destroyed) return;
            object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Engine.Report(e.InnerException); }
        }

        internal static void Wake(Component c)
        {
            if (c.awake) return;
            c.awake = true;
            if (!(c is Behaviour)) return;
            Send(c, "Awake", null);
            if (((Behaviour)c).enabled && !c.destroyed) Send(c, "OnEnable", null);
        }

        internal static void Activate(GameObject root)
        {
            foreach (var t in root.transform.SelfAndDescendants().ToArray())
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components.ToArray())
                    {
                        if (!c.awake) Wake(c);
                        else if (c is Behaviour b && b.enabled) Send(c, "OnEnable", null);
                    }
        }
    }
}
