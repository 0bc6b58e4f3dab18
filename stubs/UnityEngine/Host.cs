// Stand-in for the Unity engine (UnityEngine): the player loop that runs the scripts (frames, Awake/Start/Update,
// coroutines, Invoke, physics, destroys, scene loads), cloning and serializer defaults, written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float resumeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Only isDone exists here; Unity's AsyncOperation also has progress, priority,
    /// allowSceneActivation and a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction { public bool isDone { get; internal set; } }

    /// <summary>
    /// What the engine does between and inside frames; the host (a program or a test) calls Frame, Run and Reset.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Every frame lasts exactly this long, so Run(1) steps 60 frames, whereas Unity's delta
        /// time follows the real time each frame took.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        static readonly List<Pending> destroys = new List<Pending>();
        internal static int suspended;
        internal static int frame;
        static bool endOfFrame;
        internal static string sceneToLoad;
        internal static AsyncOperation sceneLoad;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Pending
        {
            public Object target; public string method; public float due; public int frame = Host.frame;
            public Pending(Object target, string method, float due) { this.target = target; this.method = method; this.due = due; }
        }

        public static IEnumerable<GameObject> Roots { get { return roots.ToArray(); } }

        public static void Run(float seconds)
        {
            for (int i = 0; i < (int)Math.Round(seconds * 60f); i++) Frame();
        }

        public static void Frame()
        {
            frame++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += FrameTime;
            foreach (MonoBehaviour mb in Behaviours()) if (!mb.started) Start(mb);
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                if (!mb.started) Start(mb);
                // Only Update is called in this loop; Unity also calls FixedUpdate and LateUpdate
                // on scripts, which this host never does.
                Call(mb, "Update");
            }
            foreach (Coroutine c in coroutines.ToArray()) if (!(c.wait is WaitForEndOfFrame) && Ready(c)) Step(c);
            foreach (Pending p in invokes.ToArray())
            {
                if (p.frame >= frame || Time.time < p.due) continue;
                invokes.Remove(p);
                if (!p.target.destroyed) Call(p.target, p.method);
            }
            // Physics steps once per frame, after Update, coroutines and invokes, using the
            // frame's scaled delta; Unity runs physics in fixed steps, zero or more per frame,
            // before Update.
            Physics.Step(Time.deltaTime);
            endOfFrame = true;
            foreach (Coroutine c in coroutines.ToArray()) if (c.wait is WaitForEndOfFrame && c.waitFrame <= frame) Step(c);
            endOfFrame = false;
            foreach (Pending p in destroys.ToArray())
            {
                if (p.due > Time.time) continue;
                destroys.Remove(p);
                DestroyNow(p.target);
            }
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                AsyncOperation op = sceneLoad;
                sceneToLoad = null;
                SceneManagement.SceneManager.LoadScene(name);
                op.isDone = true;
            }
        }

        /// <summary>
        /// Destroys every object, DontDestroyOnLoad ones too, and starts time again, for a fresh run.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            sceneToLoad = null;
            Time.time = Time.unscaledTime = 0;
            Time.timeScale = 1;
            AudioListener.volume = 1;
        }

        static void Start(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) return;
            mb.started = true;
            Call(mb, "Start");
        }

        internal static IEnumerable<GameObject> AllObjects(bool activeOnly)
        {
            var list = new List<GameObject>();
            void Walk(GameObject go)
            {
                if (go.destroyed || (activeOnly && !go.activeSelf)) return;
                list.Add(go);
                foreach (Transform t in go.transform.children.ToArray()) Walk(t.gameObject);
            }
            foreach (GameObject go in roots.ToArray()) Walk(go);
            return list;
        }

        static List<MonoBehaviour> Behaviours()
        {
            return AllObjects(true).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            return methods[(type, name)] = found;
        }

        internal static void Call(Object target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m != null) Call(target, m);
        }

        // Runs a script callback; an exception is printed and play goes on, as in Unity.
        internal static object Call(object target, MethodInfo m, params object[] args)
        {
            try { return m.Invoke(target, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }

        internal static void LogException(Exception e)
        {
            Console.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }

        // Awake (once) then OnEnable, when a component becomes active in the hierarchy.
        internal static void Awaken(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Awaken(c);
            }
            foreach (Transform t in go.transform.children.ToArray())
                if (t.gameObject.activeSelf && go.activeInHierarchy) Activate(t.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                coroutines.RemoveAll(c => c.owner == (object)mb);
                if (mb.awoken && mb.enabled && !mb.destroyed) Call(mb, "OnDisable");
            }
            foreach (Transform t in go.transform.children.ToArray())
                if (t.gameObject.activeSelf) Deactivate(t.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, method = method };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static bool Ready(Coroutine c)
        {
            if (c.waitFrame >= frame) return false;
            if (c.wait is WaitForSeconds) return Time.time >= c.resumeAt;
            if (c.wait is WaitForSecondsRealtime) return Time.unscaledTime >= c.resumeAt;
            if (c.wait is AsyncOperation op) return op.isDone;
            if (c.wait is Coroutine other) return other.done;
            return true;
        }

        // Runs the coroutine to its next yield, through nested enumerators.
        static void Step(Coroutine c)
        {
            // One stopped earlier in this frame stays stopped.
            if (!coroutines.Contains(c)) return;
            while (true)
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Finish(c); return; }
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e); Finish(c); return; }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                if (top.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = top.Current;
                c.waitFrame = c.wait is WaitForEndOfFrame && endOfFrame ? frame + 1 : frame;
                if (c.wait is WaitForSeconds ws) c.resumeAt = Time.time + ws.seconds;
                if (c.wait is WaitForSecondsRealtime wr) c.resumeAt = Time.unscaledTime + wr.seconds;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            destroys.Add(new Pending(obj, null, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabled && c.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                coroutines.RemoveAll(co => co.owner == (object)c);
                return;
            }
            if (go.activeInHierarchy) Deactivate(go);
            MarkDestroyed(go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform); else roots.Remove(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                c.destroyed = true;
                coroutines.RemoveAll(co => co.owner == (object)c);
            }
            foreach (Transform t in go.transform.children.ToArray()) MarkDestroyed(t.gameObject);
            go.destroyed = true;
        }

        internal static Component CreateComponent(Type type, GameObject go)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            return c;
        }

        #region Serialized fields
        static bool IsSerializedType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializedType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializedType(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType || t.Namespace?.StartsWith("System") == true) return false;
            // Any value type outside the System namespaces counts here, even without
            // [Serializable]; Unity needs that attribute on a custom struct.
            return t.IsDefined(typeof(SerializableAttribute), false) || t.IsValueType;
        }

        // The fields Unity's serializer keeps: public or [SerializeField], not static, not [NonSerialized].
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && IsSerializedType(f.FieldType))
                        yield return f;
        }

        internal static object NewInstance(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>
        /// Gives null serialized fields what Unity's serializer gives them: "" for strings, empty arrays and lists,
        /// new instances of serializable classes (recursively).
        /// </summary>
        internal static void FillDefaults(object obj, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (!typeof(Object).IsAssignableFrom(t)) v = NewInstance(t);
                    f.SetValue(obj, v);
                }
                if (v != null && !t.IsValueType && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsGenericType)
                    FillDefaults(v, depth + 1);
            }
        }

        // A copy of a serialized value: Unity objects inside the clone map to their clones, others are kept.
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return copy;
            }
            if (v is IList list)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list) copy.Add(CopyValue(e, map, depth));
                return copy;
            }
            if (depth > 10) return null;
            object result = v.GetType().IsValueType ? v : NewInstance(v.GetType());
            CopyFields(v, result, map, depth + 1);
            return result;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.activeSelfValue = src.activeSelfValue;
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Component c in src.components)
                if (!(c is Transform) && !c.destroyed) map[c] = CreateComponent(c.GetType(), go);
            foreach (Transform t in src.transform.children) CloneTree(t.gameObject, go.transform, map);
            return go;
        }

        /// <summary>
        /// Instantiate: clones the whole hierarchy with its serialized fields; references inside it point at the clones.
        /// </summary>
        internal static Object Clone(Object original, Transform parent, Tuple<Vector3, Quaternion> at)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            suspended++;
            GameObject root;
            try
            {
                root = CloneTree(src, null, map);
                foreach (var pair in map.ToArray()) if (!(pair.Key is GameObject)) CopyFields(pair.Key, pair.Value, map, 0);
                root.name = src.name + "(Clone)";
                if (at != null) { root.transform.localPosition = at.Item1; root.transform.localRotation = at.Item2; }
                // Given a position, the clone keeps it in the world; else it keeps its local place under the parent.
                if (parent != null) root.transform.SetParent(parent, at != null);
            }
            finally { suspended--; }
            if (suspended == 0 && root.activeInHierarchy) Activate(root);
            return map[original];
        }
        #endregion
    }
}
