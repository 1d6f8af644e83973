// Stand-in for the Unity engine's object model and player loop (UnityEngine.Object, GameObject, Component,
// MonoBehaviour, coroutines, messages by reflection). Not Unity's code: a plain replacement that lets the game's
// scripts run on .NET. Engine is for the host only (the example and the tests): it runs frames and clears the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => (bool)a ? ReferenceEquals(a, b) : !(bool)b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, null, default);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
            Clone(original, parent, instantiateInWorldSpace, null, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Clone(original, parent, true, position, rotation);

        /// <summary>Destroys the object at the end of the frame in which t seconds of game time have passed.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj is not null) Engine.destroys.Add((obj, Time.time + t));
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is not null) Engine.DestroyNow(obj);
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c is not null);

        /// <summary>
        /// Clones the whole hierarchy. Engine fields are copied, and the public fields of scripts, as Unity serializes
        /// them; references inside the hierarchy point at the clones, arrays and lists are copied, events start empty.
        /// </summary>
        static T Clone<T>(T original, Transform parent, bool worldSpace, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map, true);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map) CopyFields(pair.Key, pair.Value, map);
            copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.SetPositionAndRotation(position.Value, rotation);
            else if (worldSpace) copy.transform.SetPositionAndRotation(source.transform.position, source.transform.rotation);
            copy.SetActive(source.activeSelf);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, bool root)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.active = false;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1)) map[c] = copy.AddComponent(c.GetType());
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map, false).transform.SetParent(copy.transform, false);
            if (!root) copy.active = source.active;
            return copy;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            if (from is GameObject go)
            {
                ((GameObject)to).tag = go.tag;
                return;
            }
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && (f.IsPublic || t.Assembly == typeof(Object).Assembly))
                        f.SetValue(to, Map(f.GetValue(from), map));
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case Events.UnityEvent _:
                    return new Events.UnityEvent();
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    if (array.Rank == 1)
                        for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(Map(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) listCopy.Add(Map(item, map));
                    return listCopy;
                default:
                    return value;
            }
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal bool active = true;
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Engine.Activate(this);
            if (was && !value) Physics2D.Forget();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.behaviours.Add(behaviour);
                if (activeInHierarchy) Engine.Wake(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>Depth first, this object first; objects inactive in the hierarchy are left out.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            void Collect(GameObject go)
            {
                if (!go.activeInHierarchy) return;
                found.AddRange(go.components.OfType<T>());
                foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject);
            }
            Collect(this);
            return found.ToArray();
        }

        public void SendMessage(string methodName, object value = null) =>
            Engine.Send(this, methodName, value == null ? Array.Empty<object>() : new[] { value });
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name => owner.name;
        public string tag => owner.tag;

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public bool CompareTag(string tag) => owner.tag == tag;
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (value && this is MonoBehaviour behaviour && gameObject.activeInHierarchy) Engine.Wake(behaviour);
                if (!value && this is Collider2D) Physics2D.Forget();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        /// <summary>Runs the body up to its first yield before it returns.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add(coroutine);
            Engine.Advance(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var asset = (T)Activator.CreateInstance(typeof(T));
            asset.name = typeof(T).Name;
            return asset;
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
    public sealed class RequireComponentAttribute : Attribute { public RequireComponentAttribute(Type type) { } }
    public sealed class HideInInspector : Attribute { }
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public sealed class ExecuteInEditMode : Attribute { }

    /// <summary>
    /// The host's side of the engine. One frame is 1/60 s of real time: Start of new behaviours, fixed steps
    /// (FixedUpdate, then physics) as scaled time accrues, Update, coroutines, end-of-frame coroutines, destroys.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static float fixedClock;
        static int frameCount;

        /// <summary>Every object in the scene, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        public static void Frame()
        {
            frameCount++;
            Time.unscaledDeltaTime = 1f / 60f;
            Time.realtimeSinceStartup += Time.unscaledDeltaTime;
            float delta = Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += delta;

            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.started && Live(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }

            for (fixedClock += delta; Time.fixedDeltaTime > 0 && fixedClock >= Time.fixedDeltaTime; fixedClock -= Time.deltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Time.fixedTime += Time.deltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.deltaTime);
            }
            Time.deltaTime = delta;
            Broadcast("Update");

            foreach (Coroutine c in coroutines.ToArray())
                if (!(c.wait is WaitForEndOfFrame) && c.frame < frameCount && Ready(c)) Advance(c);
            foreach (Coroutine c in coroutines.ToArray())
                if (c.wait is WaitForEndOfFrame) Advance(c);
            coroutines.RemoveAll(c => c.done);

            var due = destroys.Where(d => d.time <= Time.time).ToList();
            destroys.RemoveAll(d => d.time <= Time.time);
            foreach ((Object target, float _) in due) DestroyNow(target);
            Input.wasTouching = Input.touching;
        }

        /// <summary>Destroys every object at once, with OnDestroy, and resets time and input: an empty scene.</summary>
        public static void Clear()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent is null).ToArray()) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroys.Clear();
            Physics2D.contacts.Clear();
            fixedClock = 0;
            frameCount = 0;
            Time.time = Time.fixedTime = Time.realtimeSinceStartup = 0;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            Input.touching = Input.wasTouching = false;
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && Live(b)) Call(b, message);
        }

        static bool Ready(Coroutine c) => c.wait switch
        {
            WaitForSeconds _ => Time.time >= c.until,
            WaitForSecondsRealtime _ => Time.realtimeSinceStartup >= c.until,
            _ => true
        };

        internal static void Advance(Coroutine c)
        {
            if (c.done) return;
            if (!c.owner || !c.owner.gameObject.activeInHierarchy || !c.routine.MoveNext())
            {
                c.done = true;
                return;
            }
            c.frame = frameCount;
            c.wait = c.routine.Current;
            c.until = c.wait switch
            {
                WaitForSeconds w => Time.time + w.seconds,
                WaitForSecondsRealtime w => Time.realtimeSinceStartup + w.seconds,
                _ => 0
            };
        }

        /// <summary>Awake the first time, then OnEnable when enabled.</summary>
        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.destroyed) Call(b, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray()) Wake(b);
            foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void Send(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray()) Call(b, message, args);
        }

        internal static void Call(MonoBehaviour b, string message, params object[] args)
        {
            if (!methods.TryGetValue((b.GetType(), message, args.Length), out MethodInfo method))
            {
                for (Type t = b.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length >= args.Length
                                             && m.GetParameters().Count(p => !p.IsOptional) <= args.Length);
                methods[(b.GetType(), message, args.Length)] = method;
            }
            if (method == null) return;
            object[] values = method.GetParameters().Select((p, i) => i < args.Length ? args[i] : p.DefaultValue).ToArray();
            method.Invoke(method.IsStatic ? null : b, BindingFlags.DoNotWrapExceptions, null, values, null);
        }

        internal static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray()) DestroyNow(b);
                foreach (Component c in go.components) c.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
                return;
            }
            target.destroyed = true;
            if (target is Component component && !(component is Transform))
            {
                component.gameObject.components.Remove(component);
                if (component is MonoBehaviour b)
                {
                    behaviours.Remove(b);
                    if (b.awoken) Call(b, "OnDestroy");
                }
            }
        }
    }
}
