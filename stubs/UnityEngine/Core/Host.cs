// Stand-in for Unity's engine (not Unity): the player loop, coroutines, time and scene loading.
// Host itself is the stand-in's own class: Unity has no such class. It does the host's part:
// the frames, the scenes the start registers, and a reset of the whole world between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Host
    {
        public static float frameTime = 0.02f;
        public static bool quitRequested;
        public static readonly List<string> logs = new List<string>();
        public static readonly List<Exception> errors = new List<Exception>();
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static Action<int> onSceneLoaded;
        public static int scene = -1;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool inFrame;
        static bool building;
        static bool loading;
        static int pendingScene = -1;

        static partial void TickInput();
        static partial void ResetInput();
        static partial void StepAgents(float dt);
        static partial void StepPhysics(float dt);
        static partial void ResetEngine();
        static partial void ResetUI();

        // One frame of the player loop
        public static void Frame()
        {
            inFrame = true;
            Time.frameCount++;
            // Each frame advances time by exactly frameTime, 0.02 s by default, whatever real time
            // passed; Unity measures the real time between frames.
            Time.unscaledDeltaTime = frameTime;
            Time.unscaledTime += frameTime;
            Time.deltaTime = frameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            TickInput();
            RunStarts();
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs once per frame, with that frame's deltaTime; Unity runs it zero
                // or more times per frame on fixed steps of fixedDeltaTime, so frame and physics
                // rates can differ there.
                Each("FixedUpdate");
                StepAgents(Time.deltaTime);
                StepPhysics(Time.deltaTime);
            }
            RunStarts();
            Each("Update");
            RunCoroutines();
            EndOfFrame();
            inFrame = false;
        }

        // Frames for the given seconds of unscaled time
        public static void Run(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / frameTime - 0.001f);
            for (int i = 0; i < frames && !quitRequested; i++)
                Frame();
        }

        // Empties the world and the stand-in's state
        public static void Reset()
        {
            // What the last world held is gone, as when the game quits: references to it equal null
            foreach (Object o in objects.Concat<Object>(components))
                o.destroyed = true;
            objects.Clear();
            components.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            scenes.Clear();
            logs.Clear();
            errors.Clear();
            onSceneLoaded = null;
            scene = -1;
            pendingScene = -1;
            quitRequested = false;
            inFrame = false;
            building = false;
            loading = false;
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            Cursor.visible = true;
            Random.Reset();
            ResetEngine();
            ResetInput();
            ResetUI();
        }

        // A prefab: an object kept out of the world, whose clones are active
        public static GameObject Prefab(string name, params Type[] types)
        {
            GameObject go = new GameObject(name);
            go.isPrefab = true;
            foreach (Type t in types)
                go.AddComponent(t);
            return go;
        }

        // Debug.Log's lines: standard output, and kept for the tests
        internal static void Log(string line)
        {
            logs.Add(line);
            Console.WriteLine(line);
        }

        internal static void Error(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            errors.Add(e);
            Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo m))
                return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            messages[(type, name)] = m;
            return m;
        }

        // Calls a message by name on a script, private ones too
        internal static void Send(Component c, string name, object arg = null)
        {
            if (!(c is MonoBehaviour mb) || c.destroyed)
                return;
            MethodInfo m = Message(c.GetType(), name);
            if (m == null)
                return;
            try
            {
                object r = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator routine)
                    StartCoroutine(mb, routine);
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        internal static void SendToObject(GameObject go, string name, object arg)
        {
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b && b.isActiveAndEnabled)
                    Send(c, name, arg);
        }

        // Awake, OnEnable and OnDisable for objects whose active state changed
        internal static void Activation(List<GameObject> tree, bool[] before, Component only = null)
        {
            if (building || loading)
                return;
            for (int i = 0; i < tree.Count; i++)
            {
                GameObject g = tree[i];
                bool now = g.activeInHierarchy;
                if (now == before[i])
                    continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (only != null && c != only)
                        continue;
                    Behaviour b = c as Behaviour;
                    if (now)
                    {
                        if (!c.awoken)
                        {
                            c.awoken = true;
                            Send(c, "Awake");
                        }
                        if (b != null && b.isEnabled && g.activeInHierarchy)
                            Send(c, "OnEnable");
                    }
                    else
                    {
                        if (b != null && b.isEnabled && c.awoken)
                            Send(c, "OnDisable");
                        if (c is MonoBehaviour mb)
                            StopCoroutines(mb);
                    }
                }
            }
        }

        static void RunStarts()
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
        }

        static void Each(string name)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled)
                    Send(mb, name);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                // Here this is an ordinary log line and nothing goes into errors; Unity reports it
                // as an error.
                Log("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner)
                    co.done = true;
        }

        static void Step(Coroutine co)
        {
            co.frame = Time.frameCount;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Error(e);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                        co.done = true;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = top.Current;
                co.resumeAt = top.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (co.frame >= Time.frameCount)
                return false;
            switch (co.wait)
            {
                case WaitForSeconds _:
                    return Time.time >= co.resumeAt - 0.0001f;
                case Coroutine other:
                    return other.done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy))
                    co.done = true;
                if (!co.done && Ready(co))
                    Step(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            if (pendingScene >= 0)
            {
                int n = pendingScene;
                pendingScene = -1;
                LoadNow(n);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed)
                return;
            if (o is GameObject g)
            {
                foreach (GameObject d in g.transform.Tree())
                {
                    foreach (Component c in d.components.ToArray())
                        DestroyComponent(c, d.activeInHierarchy);
                    d.destroyed = true;
                    objects.Remove(d);
                }
                g.transform.parent?.children.Remove(g.transform);
            }
            else if (o is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.awoken)
            {
                if (active && c is Behaviour b && b.isEnabled)
                    Send(c, "OnDisable");
                Send(c, "OnDestroy");
            }
            if (c is MonoBehaviour mb)
                StopCoroutines(mb);
            c.destroyed = true;
            components.Remove(c);
        }

        internal static void LoadScene(int n)
        {
            // Outside a frame the scene is built at once, before LoadScene returns; Unity loads it
            // in the next frame.
            if (inFrame)
                pendingScene = n;
            else
                LoadNow(n);
        }

        // Every object not kept by DontDestroyOnLoad goes, then the scene's builder runs;
        // as a scene file is read whole, Awake and OnEnable come once it is built
        static void LoadNow(int n)
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.transform.parent == null && !g.keep)
                    DestroyNow(g);
            scene = n;
            List<GameObject> before = objects.ToList();
            loading = true;
            try
            {
                scenes[n]();
            }
            finally
            {
                loading = false;
            }
            List<GameObject> built = objects.Except(before).ToList();
            Activation(built, new bool[built.Count]);
            onSceneLoaded?.Invoke(n);
        }

        // Instantiate: the whole hierarchy is cloned, references into it point at the clones
        internal static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            building = true;
            GameObject root;
            try
            {
                root = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                    if (pair.Key is Component c && !(c is Transform))
                        CopyFields(c, (Component)pair.Value, map);
                root.name = source.name + "(Clone)";
                root.transform.SetParent(parent, false);
                if (placed)
                {
                    root.transform.position = position;
                    root.transform.rotation = rotation;
                }
            }
            finally
            {
                building = false;
            }
            List<GameObject> tree = root.transform.Tree();
            Activation(tree, new bool[tree.Count]);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            if (source.transform is RectTransform)
                go.AddComponent(typeof(RectTransform));
            go.tag = source.tag;
            go.layer = source.layer;
            go.active = source.active;
            map[source] = go;
            map[source.transform] = go.transform;
            Transform t = go.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            if (source.transform is RectTransform sr)
                ((RectTransform)t).sizeDelta = sr.sizeDelta;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                if (c is Behaviour b)
                    ((Behaviour)copy).isEnabled = b.isEnabled;
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children.ToArray())
                CloneTree(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        // The fields Unity would serialize: public ones and [SerializeField] ones
        static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        f.SetValue(copy, CloneValue(f.GetValue(source), map));
                }
            }
        }

        static object CloneValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object m) ? m : o;
                case Array a when a.Rank == 1:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                        arr.SetValue(CloneValue(a.GetValue(i), map), i);
                    return arr;
                case Array a:
                    return a.Clone();
                case IList list when v.GetType().IsGenericType:
                    IList copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in list)
                        copy.Add(CloneValue(item, map));
                    return copy;
                case Events.UnityEventBase e:
                    return e.Copy();
                default:
                    // Other reference values, such as instances of plain serializable classes or
                    // dictionaries, end up shared by the original and the clone. Unity gives a
                    // clone its own copy of a serializable class, and it does not copy fields of a
                    // type it cannot serialize, so such a clone keeps its field initializer's
                    // value.
                    return v;
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Here fixedDeltaTime is the frame's scaled deltaTime and cannot be set; in Unity it is a
        /// settable fixed interval, 0.02 by default, separate from deltaTime.
        /// </summary>
        public static float fixedDeltaTime => deltaTime;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int frame;
        internal bool done;
    }

    // Waits the given seconds of scaled time
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Log(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            // Warnings go out as ordinary log lines here; Unity logs them with the warning type.
            Log(message);
        }
    }

    public static class Cursor
    {
        /// <summary>
        /// Only stored: setting it shows or hides no cursor, unlike Unity.
        /// </summary>
        public static bool visible = true;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// These attributes drop their arguments; Unity's keep them in public fields (header, tooltip,
    /// height, showAlpha, hdr) for the Inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height = 8)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ColorUsageAttribute : Attribute
    {
        public ColorUsageAttribute(bool showAlpha, bool hdr)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        /// <summary>
        /// Only the build index is kept, as a writable field; Unity's Scene gives it as a read-only
        /// property beside others such as its name and path.
        /// </summary>
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Host.LoadScene(sceneBuildIndex);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Host.scene };
        }
    }
}
