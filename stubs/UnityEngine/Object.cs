// A plain stand-in for Unity's API (not a rebuild of Unity): Object, GameObject, Component,
// Transform, Behaviour and MonoBehaviour. Player.cs runs their lifetime, messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661 // == follows Unity (a destroyed object equals null); Equals stays by reference
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
        }

        internal static bool IsNull(Object o) { return o is null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original) { return Player.Instantiate(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Player.Instantiate(original, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Player.Instantiate(original, null, null); }
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Player.DestroyLater(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Player.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // This stub marks the root of the given object as kept, while Unity keeps only root
            // objects and warns when it is given a child.
            if (go != null) go.transform.root.gameObject.kept = true;
        }
        public static Object FindObjectOfType(Type type) { return Player.Find(type); }
        public static T FindObjectOfType<T>() where T : Object { return (T)Player.Find(typeof(T)); }
    }
#pragma warning restore CS0660, CS0661

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true, template, kept;

        internal GameObject(string name, Type transformType, bool template)
        {
            this.name = name;
            this.template = template;
            Player.Register(this);
            Attach((Component)Activator.CreateInstance(transformType));
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy
        {
            get { return !template && self && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// No OnEnable or OnDisable is sent in this stub, unlike Unity; turning an object on only
        /// sends Awake to behaviours in its tree that were not yet awoken.
        /// </summary>
        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            if (template || destroyed) return;
            if (value) Player.AwakeTree(this);
            else Player.StopCoroutines(mb => mb.transform.IsChildOf(transform));
        }

        internal Component Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            Player.Register(c);
            return c;
        }

        internal Component Add(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) Add(r.m_Type0);
            return Attach((Component)Activator.CreateInstance(type, true));
        }

        public T AddComponent<T>() where T : Component
        {
            Component c = Add(typeof(T));
            Player.AwakeTree(this);
            return (T)c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(transform, found, includeInactive);
            return found.ToArray();
        }
        static void Collect<T>(Transform t, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.self) return;
            found.AddRange(t.gameObject.components.Where(c => !c.destroyed).OfType<T>());
            foreach (Transform child in t.children) Collect(child, found, includeInactive);
        }

        public static GameObject Find(string name) { return Player.FindGameObject(name); }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        /// <summary>
        /// Changing enabled sends no OnEnable or OnDisable in this stub, unlike Unity.
        /// </summary>
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Transform root { get { return parentTransform is null ? this : parentTransform.root; } }
        public void SetParent(Transform p) { SetParent(p, true); }
        /// <summary>
        /// worldPositionStays is ignored and position is left as it was, since this stub keeps one
        /// position per transform, unlike Unity, which keeps either the world or the local
        /// position.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (parentTransform is not null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p is not null) p.children.Add(this);
        }
        public bool IsChildOf(Transform t) { return ReferenceEquals(this, t) || (parentTransform is not null && parentTransform.IsChildOf(t)); }
    }

    public class RectTransform : Transform { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Player.FindMethod(GetType(), methodName, 0);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Player.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }
        public void StopCoroutine(string methodName) { Player.StopCoroutines(mb => mb == this, methodName); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
