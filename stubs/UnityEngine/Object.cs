// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and transforms,
// all held in the one scene that the host plays through EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        int id = ++lastId;
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public int GetInstanceID() { return id; }

        static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

        public static bool operator ==(Object a, Object b) { return Alive(a) ? (object)a == (object)b : !Alive(b); }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return Alive(o); }

        public static void Destroy(Object obj, float t = 0f) { EngineLoop.DestroyAt(obj, Time.time + t); }

        public static void DestroyImmediate(Object obj) { if (Alive(obj)) obj.Kill(); }

        /// <summary>
        /// This does nothing in this stub, unlike Unity, which keeps the object from being
        /// destroyed when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        internal virtual void Kill() { destroyed = true; }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Copy(source, parent, map);
            foreach (Component c in map.Values.OfType<Component>().ToList()) Remap(c, map);
            foreach (MonoBehaviour b in map.Values.OfType<MonoBehaviour>().ToList()) b.Send("Awake");
            return (T)map[original];
        }

        static void Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.SetActive(source.activeSelf);
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.localEulerAngles = source.transform.localEulerAngles;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var k = (Component)c.MemberwiseClone();
                k.id = ++lastId;
                k.gameObject = copy;
                if (k is MonoBehaviour b) b.started = false;
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in source.transform.children.ToList()) Copy(child.gameObject, copy.transform, map);
        }

        // References to objects of the copied hierarchy, listeners included, point into the copy.
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object to)) f.SetValue(c, to);
                    else if (v is UnityEvent e) f.SetValue(c, e.Remap(map));
                    else if (v is Object[] a)
                    {
                        var b = (Object[])a.Clone();
                        for (int i = 0; i < b.Length; i++) if (b[i] is Object x && map.TryGetValue(x, out Object y)) b[i] = y;
                        f.SetValue(c, b);
                    }
                }
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
        /// behaviours when it becomes active or inactive.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            components.Add(c);
            (c as MonoBehaviour)?.Send("Awake");
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public static GameObject Find(string name)
        {
            if (!name.Contains('/')) return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            string[] parts = name.Trim('/').Split('/');
            GameObject at = all.FirstOrDefault(g => g.transform.parent == null && g.name == parts[0] && g.activeSelf);
            for (int i = 1; i < parts.Length && at != null; i++)
                at = at.transform.children.Select(t => t.gameObject).FirstOrDefault(g => g.name == parts[i] && g.activeSelf);
            return at;
        }

        public void SendMessage(string methodName, object value = null)
        {
            // A method that no behaviour has is skipped silently here; Unity's SendMessage by
            // default logs an error when nothing receives it.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                if (value == null) b.Send(methodName); else b.Send(methodName, value);
        }

        internal override void Kill()
        {
            base.Kill();
            foreach (Transform child in transform.children.ToList()) child.gameObject.Kill();
            foreach (Component c in components) c.destroyed = true;
            transform.SetParent(null, false);
            all.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal override void Kill()
        {
            base.Kill();
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }

        public static void print(object message) { Debug.Log(message); }

        internal void Send(string method, params object[] args)
        {
            var key = (GetType(), method, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            try { m?.Invoke(this, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        internal Transform() { }

        public Vector3 position
        {
            // Only local positions are summed here, so a parent's scale and rotation are ignored,
            // unlike Unity.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        /// <summary>
        /// The angles are simply added here; Unity composes the rotation, in local space by
        /// default.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) { localEulerAngles += new Vector3(xAngle, yAngle, zAngle); }

        /// <summary>
        /// relativeTo is ignored here and the move is always along world axes, while Unity with
        /// Space.Self uses the object's own axes.
        /// </summary>
        public void Translate(Vector3 translation, Space relativeTo) { position += translation; }
    }
}
