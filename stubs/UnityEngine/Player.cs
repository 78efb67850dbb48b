// A plain stand-in for Unity's player loop (not a rebuild of Unity): the build settings' scene
// table, the inspector's filling of scene objects and prefabs, frames, messages, coroutines,
// Instantiate and Destroy. host/ drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object wait;
        internal long resumeFrame;
        internal double resumeTime;
        internal bool done;
    }

    public static class Player
    {
        static IDictionary<string, IList<KeyValuePair<string, Type>>> scenes = new Dictionary<string, IList<KeyValuePair<string, Type>>>();
        static IDictionary<Type, Type[]> extras = new Dictionary<Type, Type[]>();
        static IList<Type> prefabBaseTypes = new List<Type>();
        static IDictionary<string, Action<GameObject>> dressing = new Dictionary<string, Action<GameObject>>();

        static List<Object> live = new List<Object>();            // GameObjects and components, creation order
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        static List<AsyncOperation> loads = new List<AsyncOperation>();
        static Dictionary<(Type, string), Object> prefabs = new Dictionary<(Type, string), Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> copiedFields = new Dictionary<Type, FieldInfo[]>();
        internal static double clock;
        internal static float delta;
        internal static long frame;

        public static void Configure(IDictionary<string, IList<KeyValuePair<string, Type>>> scenes,
                                     IDictionary<Type, Type[]> extras, IList<Type> prefabBaseTypes,
                                     IDictionary<string, Action<GameObject>> dressing = null)
        {
            Player.dressing = dressing ?? new Dictionary<string, Action<GameObject>>();
            Player.scenes = scenes;
            Player.extras = extras;
            Player.prefabBaseTypes = prefabBaseTypes;
        }

        public static IEnumerable<Component> LiveComponents
        {
            get { return live.Where(o => !o.destroyed).OfType<Component>().ToList(); }
        }

        internal static bool HasScene(string scene) { return scenes.ContainsKey(scene); }

        public static void Open(string scene)
        {
            if (!HasScene(scene)) { Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings"); return; }
            foreach (GameObject g in Roots().Where(g => !g.kept).ToList()) DestroyNow(g);
            Application.level = scene;
            var roots = new List<GameObject>();
            foreach (var entry in scenes[scene])
            {
                var g = new GameObject(entry.Key, typeof(Transform), false);
                roots.Add(g);
                if (entry.Value != null) AddWithExtras(g, entry.Value);
            }
            var filled = new HashSet<Component>();
            foreach (GameObject g in roots)
                foreach (Component c in g.components.ToList()) Fill(c, false, filled);
            foreach (GameObject g in roots) AwakeTree(g);
        }

        /// <summary>
        /// Each frame here sends only Start and Update and resumes coroutines; Unity's FixedUpdate,
        /// LateUpdate, OnEnable and other loop messages are never sent by this stub.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            frame++;
            delta = deltaTime;
            clock += deltaTime;
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.awoken && !mb.started && mb.isEnabled && mb.gameObject.activeInHierarchy && !mb.destroyed)
                {
                    mb.started = true;
                    if (Send(mb, "Start") is IEnumerator e) StartCoroutine(mb, e, null);
                }
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.isEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "Update");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && !(c.wait is WaitForEndOfFrame) && Ready(c)) Step(c);
            foreach (Coroutine c in coroutines.Where(c => c.wait is WaitForEndOfFrame).ToList())
                if (!c.done) Step(c);
            for (int i = 0; i < doomed.Count; i++)
                if (doomed[i].Value <= clock) { DestroyNow(doomed[i].Key); doomed.RemoveAt(i--); }
            foreach (AsyncOperation op in loads) op.progress = 0.9f;
            if (loads.Count > 0 && loads[0].allowSceneActivation)
            {
                AsyncOperation op = loads[0];
                loads.RemoveAt(0);
                Open(op.scene);
                op.progress = 1f;
                op.done = true;
            }
            coroutines.RemoveAll(c => c.done);
            live.RemoveAll(o => o.destroyed);
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnApplicationPause", paused);
        }

        /// <summary>
        /// Quit only saves PlayerPrefs here and sends no OnApplicationQuit, unlike Unity.
        /// </summary>
        public static void Quit() { PlayerPrefs.Save(); }

        public static void Reset()
        {
            foreach (GameObject g in Roots().ToList()) DestroyNow(g);
            live.Clear();
            coroutines.Clear();
            doomed.Clear();
            loads.Clear();
            prefabs.Clear();
            Application.level = "";
            clock = 0;
            delta = 0;
            frame = 0;
            PlayerPrefs.Drop();
        }

        // ---- lifetime ----

        internal static void Register(Object o)
        {
            GameObject g = o as GameObject ?? ((Component)o).gameObject;
            if (!g.template) live.Add(o);
        }

        static IEnumerable<MonoBehaviour> Behaviours() { return live.OfType<MonoBehaviour>().ToList(); }
        static IEnumerable<GameObject> Roots() { return live.OfType<GameObject>().Where(g => !g.destroyed && g.transform.parent is null); }

        internal static Object Find(Type type)
        {
            foreach (Object o in live)
                if (!o.destroyed && type.IsInstanceOfType(o) && (o is GameObject g ? g : ((Component)o).gameObject).activeInHierarchy) return o;
            return null;
        }

        internal static GameObject FindGameObject(string name)
        {
            return live.OfType<GameObject>().FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
        }

        internal static void AwakeTree(GameObject g)
        {
            if (g.template || g.destroyed || !g.activeInHierarchy) return;
            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                if (!mb.awoken && !mb.destroyed && g.activeInHierarchy)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
            foreach (Transform child in g.transform.children.ToList()) AwakeTree(child.gameObject);
        }

        internal static void DestroyLater(Object o, float t) { doomed.Add(new KeyValuePair<Object, double>(o, clock + t)); }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            if (o is GameObject g)
            {
                var tree = new List<GameObject>();
                Collect(g, tree);
                foreach (GameObject each in tree)
                    foreach (MonoBehaviour mb in each.components.OfType<MonoBehaviour>().ToList()) Gone(mb);
                foreach (GameObject each in tree)
                {
                    foreach (Component c in each.components) c.destroyed = true;
                    each.destroyed = true;
                }
                g.transform.SetParent(null);
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb) Gone(mb);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else if (!(o is Component)) o.destroyed = true;
        }

        static void Collect(GameObject g, List<GameObject> tree)
        {
            tree.Add(g);
            foreach (Transform child in g.transform.children) Collect(child.gameObject, tree);
        }

        static void Gone(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            StopCoroutines(x => x == mb);
            if (mb.awoken) Send(mb, "OnDestroy");
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return methods[(type, name, parameters)] = found;
        }

        static object Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, args.Length);
            if (m == null) return null;
            try { return m.Invoke(mb, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(Func<MonoBehaviour, bool> which, string methodName = null)
        {
            foreach (Coroutine c in coroutines)
                if (!c.done && (methodName == null || c.methodName == methodName) && which(c.owner)) c.done = true;
        }

        static bool Ready(Coroutine c)
        {
            if (frame < c.resumeFrame) return false;
            switch (c.wait)
            {
                case WaitForSeconds _: return clock >= c.resumeTime;
                case WWW www: return www.isDone;
                case Coroutine inner: return inner.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || c.done) { c.done = true; return; }
            object y = c.routine.Current;
            if (y is IEnumerator nested) y = StartCoroutine(c.owner, nested, null);
            c.wait = y;
            c.resumeFrame = frame + 1;
            if (y is WaitForSeconds w) c.resumeTime = clock + w.seconds;
        }

        // ---- scenes ----

        internal static AsyncOperation Load(string scene)
        {
            var op = new AsyncOperation { scene = scene };
            loads.Add(op);
            return op;
        }

        // ---- the inspector ----

        static Component AddWithExtras(GameObject g, Type type)
        {
            Component c = typeof(Transform).IsAssignableFrom(type) ? g.transform : g.GetComponent(type) ?? g.Add(type);
            foreach (var pair in extras)
                if (pair.Key.IsAssignableFrom(type))
                    foreach (Type t in pair.Value)
                        if (g.GetComponent(t) == null) g.Add(t);
            return c;
        }

        /// <summary>
        /// Unlike Unity, which leaves an unassigned reference null, this stub fills each null,
        /// writable, non-abstract public field: a UnityEvent gets a new instance; a GameObject or
        /// component field named ...Prefab, or of a prefab base type, gets a shared template;
        /// another game-defined component type takes the first live one; anything else, or any
        /// field of a template, gets a new child object under c. Private [SerializeField] fields
        /// are left alone.
        /// </summary>
        static void Fill(Component c, bool template, HashSet<Component> filled)
        {
            if (!(c is MonoBehaviour) || !filled.Add(c)) return;
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type t = f.FieldType;
                if (f.IsInitOnly || t.IsAbstract || f.GetValue(c) != null) continue;
                object value = null;
                if (typeof(Events.UnityEventBase).IsAssignableFrom(t)) value = Activator.CreateInstance(t);
                else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
                {
                    if (f.Name.EndsWith("Prefab") || prefabBaseTypes.Any(b => b.IsAssignableFrom(t))) value = Prefab(f, filled);
                    else if (!template && t != typeof(GameObject) && t.Assembly != typeof(Object).Assembly)
                        value = live.OfType<Component>().FirstOrDefault(x => !x.destroyed && t.IsInstanceOfType(x));
                    value = value ?? Make(f.Name, t, c.transform, template, filled);
                    if (value is Component made && dressing.TryGetValue(c.GetType().Name + "." + f.Name, out Action<GameObject> dress)) dress(made.gameObject);
                }
                if (value != null) f.SetValue(c, value);
            }
        }

        static Object Make(string name, Type type, Transform parent, bool template, HashSet<Component> filled)
        {
            var g = new GameObject(name, type == typeof(RectTransform) ? type : typeof(Transform), template);
            g.transform.SetParent(parent, false);
            if (type == typeof(GameObject)) return g;
            Component c = AddWithExtras(g, type);
            foreach (Component each in g.components.ToList()) Fill(each, template, filled);
            return c;
        }

        /// <summary>
        /// Templates are cached by declaring type and field name, so all instances of a class share
        /// one template per field; being templates, they stay out of the live list, are never
        /// active and get no Awake, whereas in Unity each such reference points to an asset made in
        /// the editor.
        /// </summary>
        static Object Prefab(FieldInfo f, HashSet<Component> filled)
        {
            var key = (f.DeclaringType, f.Name);
            if (prefabs.TryGetValue(key, out Object found)) return found;
            Type t = f.FieldType;
            var g = new GameObject(t == typeof(GameObject) ? f.Name : t.Name, t == typeof(RectTransform) ? t : typeof(Transform), true);
            Object made = t == typeof(GameObject) ? g : AddWithExtras(g, t);
            prefabs[key] = made;
            foreach (Component each in g.components.ToList()) Fill(each, true, filled);
            return made;
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only GameObjects and components are cloned in this stub; Unity's Instantiate also
            // clones other objects such as materials or ScriptableObjects.
            if (!(original is GameObject) && !(original is Component))
                throw new ArgumentException("Only GameObjects and components can be instantiated here.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copy(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (Object o in map.Values)
                if (o is Component c && !(c is Transform))
                    foreach (FieldInfo f in CopiedFields(c.GetType()))
                        if (f.GetValue(c) is Object target && map.TryGetValue(target, out Object mapped)) f.SetValue(c, mapped);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            AwakeTree(copy);
            return map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name, source.transform.GetType(), false) { self = source.template || source.self };
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.position = source.transform.position;
            g.transform.rotation = source.transform.rotation;
            g.transform.SetParent(parent, false);
            foreach (Component from in source.components)
            {
                if (from is Transform || from.destroyed) continue;
                var to = (Component)Activator.CreateInstance(from.GetType(), true);
                // Every instance field declared on the component's own classes, down to
                // MonoBehaviour, Behaviour or Component, is copied, private ones included, and
                // arrays, lists and other references are shared with the source; Unity copies only
                // serialized fields and gives the clone its own arrays and lists. A UnityEvent
                // here becomes a new, empty instance, where Unity keeps its persistent listeners.
                foreach (FieldInfo f in CopiedFields(from.GetType()))
                {
                    object value = f.GetValue(from);
                    f.SetValue(to, value is Events.UnityEventBase ? Activator.CreateInstance(value.GetType()) : value);
                }
                if (from is Behaviour b) ((Behaviour)to).isEnabled = b.isEnabled;
                map[from] = g.Attach(to);
            }
            foreach (Transform child in source.transform.children.ToList()) Copy(child.gameObject, g.transform, map);
            return g;
        }

        static FieldInfo[] CopiedFields(Type type)
        {
            if (copiedFields.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return copiedFields[type] = list.ToArray();
        }
    }
}
