// Stand-in for the Unity engine (not Unity itself), written from the game's callers: the host's side (not Unity API),
// the frame loop, lifecycle messages, coroutines, serialization-like field filling and copying, scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// What Unity's player does. Scenes are builders that create GameObjects; what they create is awoken when they are done.
    /// A GameObject registered as a resource is an asset (a prefab): inactive, kept across loads, never sent messages;
    /// build it inside a scene builder so it is never awoken. Exceptions thrown by messages and coroutines are printed.
    /// UI objects: new GameObject(name, typeof(RectTransform)), or add an Image/Text/Button/ScrollRect/Canvas, which swaps
    /// the Transform for a RectTransform (take gameObject.transform after that).
    /// </summary>
    public static class Host
    {
        /// <summary>The display's resolution, Screen.currentResolution.</summary>
        public static Resolution Display { get; set; } = new Resolution { width = 1920, height = 1080 };
        public static bool QuitRequested { get; internal set; }

        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static int suspend, frame;
        internal static double time, unscaledTime;
        internal static string activeScene = "";

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void RegisterResource(string path, Object asset)
        {
            if (asset is GameObject g)
                g.asset = g.kept = true;
            Resources.assets[path] = asset;
        }

        public static void LoadFirstScene(string name) => Load(name);

        public static void PressKey(KeyCode key) => pressed.Add(key);

        /// <summary>One frame: Start, Update, coroutines, LateUpdate, end-of-frame coroutines, then due scene loads.</summary>
        public static void Step(float seconds = 0.05f)
        {
            frame++;
            Time.unscaledDeltaTime = seconds;
            // The step is used as given, while Unity also caps deltaTime at Time.maximumDeltaTime.
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            unscaledTime += seconds;
            Input.keys = pressed;
            pressed = new HashSet<KeyCode>();
            while (starts.Count > 0)
            {
                var m = starts[0];
                starts.RemoveAt(0);
                if (m.enabledFired && !m.started)
                {
                    m.started = true;
                    Call(m, "Start");
                }
            }
            // No FixedUpdate is sent here, unlike in Unity; only Update and LateUpdate reach
            // started, enabled MonoBehaviours.
            Each("Update");
            foreach (var r in routines.Where(r => r.frame < frame && Ready(r)).ToList())
                Advance(r);
            Each("LateUpdate");
            foreach (var r in routines.Where(r => r.wait is WaitForEndOfFrame).ToList())
                Advance(r);
            while (loads.Count > 0 && loads[0].allowSceneActivation && loads[0].frame < frame)
            {
                var op = loads[0];
                loads.RemoveAt(0);
                Load(op.scene);
                op.isDone = true;
            }
        }

        /// <summary>Forgets everything without sending messages: objects (they compare equal to null), scenes, resources,
        /// prefs, time, input, the quit flag, sceneLoaded handlers, the screen.</summary>
        public static void Reset()
        {
            foreach (var g in all)
            {
                g.destroyed = true;
                g.comps.ForEach(c => c.destroyed = true);
            }
            routines.ForEach(r => r.dead = true);
            all.Clear();
            pending.Clear();
            starts.Clear();
            routines.Clear();
            loads.Clear();
            scenes.Clear();
            Resources.assets.Clear();
            PlayerPrefs.ints.Clear();
            suspend = frame = 0;
            time = unscaledTime = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1;
            pressed.Clear();
            Input.keys.Clear();
            QuitRequested = false;
            SceneManager.Clear();
            activeScene = "";
            Display = new Resolution { width = 1920, height = 1080 };
            Screen.SetResolution(1920, 1080, true);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }

        internal static AsyncOperation Queue(string name, int after)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.Log($"Scene '{name}' couldn't be loaded because it has not been registered");
                return null;
            }
            var op = new AsyncOperation { scene = name, frame = after };
            loads.Add(op);
            return op;
        }

        static void Load(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.Log($"Scene '{name}' couldn't be loaded because it has not been registered");
                return;
            }
            foreach (var g in all.ToArray())
                if (g.transform.up == null && !g.kept)
                    Object.Destroy(g);
            activeScene = name;
            Build(build);
            SceneManager.Loaded(name);
        }

        /// <summary>Runs the action with lifecycle held back, then: OnAfterDeserialize of every new MonoBehaviour, then Awake and OnEnable of each.</summary>
        internal static void Build(Action action)
        {
            suspend++;
            try
            {
                action();
            }
            finally
            {
                suspend--;
            }
            if (suspend > 0)
                return;
            var list = pending.ToArray();
            pending.Clear();
            foreach (var m in list)
                m.pending = false;
            foreach (var m in list)
                if (!m.destroyed && m is ISerializationCallbackReceiver r)
                    Try(r.OnAfterDeserialize);
            foreach (var m in list)
                Wake(m);
        }

        internal static void Wake(MonoBehaviour m)
        {
            if (m.destroyed || m.pending || !m.gameObject.activeInHierarchy)
                return;
            if (!m.awoken)
            {
                m.awoken = true;
                Call(m, "Awake");
            }
            if (m.enabled && !m.enabledFired && !m.destroyed && m.gameObject.activeInHierarchy)
            {
                m.enabledFired = true;
                Call(m, "OnEnable");
                starts.Add(m);
            }
        }

        internal static void Disable(MonoBehaviour m)
        {
            if (!m.enabledFired)
                return;
            m.enabledFired = false;
            Call(m, "OnDisable");
        }

        internal static void Changed(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (now && !was)
                Activate(g);
            else if (was && !now)
                Deactivate(g);
        }

        static void Activate(GameObject g)
        {
            foreach (var m in g.comps.OfType<MonoBehaviour>().ToArray())
                Wake(m);
            foreach (var k in g.transform.kids.ToArray())
                if (k.gameObject.on)
                    Activate(k.gameObject);
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (var m in g.comps.OfType<MonoBehaviour>().ToArray())
            {
                Stop(m);
                Disable(m);
            }
            foreach (var k in g.transform.kids.ToArray())
                Deactivate(k.gameObject);
        }

        internal static void Kill(GameObject g)
        {
            foreach (var m in g.comps.OfType<MonoBehaviour>().Where(m => m.awoken).ToArray())
                Call(m, "OnDestroy");
            g.destroyed = true;
            all.Remove(g);
            g.comps.ForEach(c => c.destroyed = true);
            g.transform.kids.ForEach(k => Kill(k.gameObject));
        }

        static void Each(string message)
        {
            foreach (var m in all.SelectMany(g => g.comps).OfType<MonoBehaviour>().ToArray())
                if (m.started && m.enabledFired)
                    Call(m, message);
        }

        /// <summary>The parameterless method of that name, private too, looked up from the most derived type down; an IEnumerator result runs as a coroutine.</summary>
        internal static void Call(MonoBehaviour m, string name)
        {
            var type = m.GetType();
            if (!methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, name)] = method;
            }
            if (method != null && !m.destroyed)
                Try(() =>
                {
                    if (method.Invoke(m, BindingFlags.DoNotWrapExceptions, null, null, null) is IEnumerator e)
                        m.StartCoroutine(e);
                });
        }

        internal static void Try(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        internal static Coroutine Run(MonoBehaviour m, IEnumerator routine)
        {
            if (m.destroyed || !m.gameObject.activeInHierarchy)
            {
                Debug.Log($"Coroutine couldn't be started because the game object '{m.name}' is inactive!");
                return null;
            }
            var r = new Coroutine { owner = m };
            r.stack.Push(routine);
            routines.Add(r);
            Advance(r);
            return r;
        }

        internal static void Stop(MonoBehaviour m)
        {
            foreach (var r in routines.Where(r => r.owner == m).ToList())
                End(r);
        }

        static void End(Coroutine r)
        {
            r.dead = true;
            routines.Remove(r);
        }

        static bool Ready(Coroutine r) => r.wait switch
        {
            WaitForEndOfFrame _ => false,
            WaitForSeconds _ => time + 1e-5 >= r.until,
            WaitForSecondsRealtime _ => unscaledTime + 1e-5 >= r.until,
            Coroutine c => c.dead,
            AsyncOperation op => op.isDone,
            _ => true,
        };

        /// <summary>Runs the coroutine to its next yield; a yielded IEnumerator runs nested.</summary>
        static void Advance(Coroutine r)
        {
            while (!r.dead)
            {
                var e = r.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception x)
                {
                    Console.WriteLine(x);
                    End(r);
                    return;
                }
                if (r.dead)
                    return;
                if (!more)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0)
                        End(r);
                    continue;
                }
                if (e.Current is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                r.wait = e.Current;
                r.frame = frame;
                r.until = r.wait is WaitForSeconds w ? time + w.seconds : r.wait is WaitForSecondsRealtime u ? unscaledTime + u.seconds : 0;
                return;
            }
        }

        internal static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(null);

        /// <summary>A plain [Serializable] class of the game's (or a UnityEvent): Unity fills and copies these by value.</summary>
        static bool IsData(Type t) => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
            && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);

        /// <summary>The fields Unity serializes: public or [SerializeField], not readonly, not [NonSerialized].</summary>
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        yield return f;
        }

        /// <summary>As Unity's deserialization does: null strings, arrays, lists and plain serializable objects become empty ones.</summary>
        internal static void Fill(object o, int depth)
        {
            if (depth > 7)
                return;
            foreach (var f in Fields(o.GetType()))
            {
                var v = f.GetValue(o);
                var t = f.FieldType;
                if (v == null)
                {
                    v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
                        : (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || IsData(t) ? New(t) : null;
                    if (v == null)
                        continue;
                    f.SetValue(o, v);
                }
                if (IsData(v.GetType()))
                    Fill(v, depth + 1);
                else if (v is IList l)
                    foreach (var e in l)
                        if (e != null && IsData(e.GetType()))
                            Fill(e, depth + 1);
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map, depth));
        }

        /// <summary>Objects of the copied tree map to their copies (so do delegates on them); lists and plain serializable objects are copied.</summary>
        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v is Object o)
                return map.TryGetValue(o, out var copy) ? copy : o;
            // Unity does not serialize delegate fields, so its instantiated copy gets them as
            // null; here a delegate is kept, and it is rebound to the copy when its target is in
            // the copied tree.
            if (v is Delegate d)
                return d.Target != null && map.TryGetValue(d.Target, out var target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
            if (v == null || depth > 7)
                return v;
            if (v is IList l && (v is Array || v.GetType().IsGenericType))
            {
                var c = v is Array a ? (IList)a.Clone() : (IList)New(v.GetType());
                for (int i = 0; i < l.Count; i++)
                {
                    var e = Copy(l[i], map, depth + 1);
                    if (v is Array)
                        c[i] = e;
                    else
                        c.Add(e);
                }
                return c;
            }
            if (!IsData(v.GetType()))
                return v;
            var k = New(v.GetType());
            if (k != null)
                CopyFields(v, k, map, depth + 1);
            return k ?? v;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    /// <summary>Scenes are the builders registered with Host.RegisterScene.</summary>
    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };

        /// <summary>Loads at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) => Host.Queue(sceneName, -1);

        /// <summary>Loads at the end of a later frame, once allowSceneActivation is true; progress is 0.9 until then.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) => Host.Queue(sceneName, Host.frame);

        internal static void Loaded(string name)
        {
            // Every load reports LoadSceneMode.Single, since there is no additive loading here.
            foreach (var handler in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
                Host.Try(() => ((Action<Scene, LoadSceneMode>)handler)(new Scene { name = name }, LoadSceneMode.Single));
        }

        internal static void Clear() => sceneLoaded = null;
    }
}
