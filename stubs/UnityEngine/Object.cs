// Stand-in for the Unity engine (not Unity itself), written from the game's callers: objects, hierarchy, components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 660, 661
namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; } = "";

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override string ToString() => name + " (" + GetType().Name + ")";

        /// <summary>Immediate: OnDisable and (for a GameObject) OnDestroy run, coroutines stop, and the object compares equal to null from now on.</summary>
        public static void Destroy(Object obj)
        {
            // Unity delays the actual destruction until after the current Update loop and logs an
            // error for a Transform; here destruction happens during the call, and a Transform is
            // skipped without a message.
            if (!obj || obj is Transform)
                return;
            if (obj is GameObject g)
            {
                if (g.activeInHierarchy)
                    Host.Deactivate(g);
                g.transform.up?.kids.Remove(g.transform);
                Host.Kill(g);
            }
            else if (obj is Component c)
            {
                // Unity also sends OnDestroy to a destroyed component, while here only OnDisable
                // runs for it.
                if (c is MonoBehaviour m)
                {
                    Host.Stop(m);
                    Host.Disable(m);
                }
                c.gameObject.comps.Remove(c);
                c.destroyed = true;
            }
            else
                obj.destroyed = true;
        }

        /// <summary>Keeps the root of the target's hierarchy across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g)
                g.transform.root.gameObject.kept = true;
        }

        /// <summary>Copies the whole tree; serialized fields pointing into it are remapped to the copy. The copy is awoken at once.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<object, object>();
            var src = original as GameObject ?? ((Component)(Object)original).gameObject;
            Host.Build(() =>
            {
                var copy = Clone(src, null, map);
                foreach (var p in map)
                    if (p.Key is Component c)
                        Host.CopyFields(c, p.Value, map, 0);
                copy.name = src.name + "(Clone)";
                copy.transform.localPosition = src.transform.position;
            });
            return (T)map[original];
        }

        static GameObject Clone(GameObject s, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(s.name, 0) { on = s.on };
            map[s] = g;
            foreach (var c in s.comps)
            {
                var k = (Component)Host.New(c.GetType());
                map[c] = k;
                g.Attach(k);
            }
            g.transform.up = parent;
            parent?.kids.Add(g.transform);
            foreach (var k in s.transform.kids)
                Clone(k.gameObject, g.transform, map);
            return g;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>Components of active objects (enabled ones only), in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.all.Where(g => g.activeInHierarchy).SelectMany(g => g.comps)
                .Where(c => !(c is Behaviour b) || b.enabled).OfType<T>().ToArray();
    }

    /// <summary>new GameObject(name, typeof(RectTransform)) gives it a RectTransform; so does adding a UI component.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool on = true, kept, asset;

        public GameObject(string name = "New Game Object", params Type[] components) : this(name, 0)
        {
            Add(typeof(Transform));
            foreach (var t in components)
                Add(t);
        }

        internal GameObject(string name, int bare)
        {
            this.name = name;
            Host.all.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => on;
        public bool activeInHierarchy => on && (transform.up == null ? !asset : transform.up.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (on == value)
                return;
            bool was = activeInHierarchy;
            on = value;
            Host.Changed(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)Add(typeof(T));

        internal Component Add(Type t)
        {
            if (typeof(IRect).IsAssignableFrom(t) || t == typeof(RectTransform))
                MakeRect();
            if (typeof(Transform).IsAssignableFrom(t) && transform != null)
                return transform;
            var c = (Component)Host.New(t);
            Host.Fill(c, 0);
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            comps.Add(c);
            if (c is Transform t)
                transform = t;
            if (c is MonoBehaviour m)
            {
                m.pending = Host.suspend > 0;
                if (m.pending)
                    Host.pending.Add(m);
                else
                    Host.Wake(m);
            }
        }

        void MakeRect()
        {
            var o = transform;
            if (o is RectTransform)
                return;
            var r = new RectTransform { gameObject = this, up = o.up, kids = o.kids, localPosition = o.localPosition, localScale = o.localScale, localRotation = o.localRotation };
            r.kids.ForEach(k => k.up = r);
            if (o.up != null)
                o.up.kids[o.up.kids.IndexOf(o)] = r;
            comps[comps.IndexOf(o)] = r;
            transform = r;
            o.destroyed = true;
        }

        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => Scan(true, includeInactive).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Scan(true, includeInactive).OfType<T>().ToArray();
        public T GetComponentInParent<T>(bool includeInactive = false) => Scan(false, includeInactive).OfType<T>().FirstOrDefault();

        IEnumerable<Component> Scan(bool down, bool inactive)
        {
            var own = inactive || activeInHierarchy ? comps.ToArray() : new Component[0];
            var next = down ? transform.kids.ToArray() : transform.up == null ? new Transform[0] : new[] { transform.up };
            return own.Concat(next.SelectMany(k => k.gameObject.Scan(down, inactive)));
        }

        /// <summary>Calls the parameterless method of that name on each MonoBehaviour here.</summary>
        public void SendMessage(string methodName)
        {
            // Unity logs an error when no component has the method, because SendMessage requires a
            // receiver by default; here nothing happens in that case.
            foreach (var m in comps.OfType<MonoBehaviour>().ToArray())
                Host.Call(m, methodName);
        }

        /// <summary>Active objects only; "a/b" matches b under a, "/a/b" needs a to be a root.</summary>
        public static GameObject Find(string name)
        {
            var p = name.Split('/');
            return Host.all.FirstOrDefault(g => g.activeInHierarchy && Match(g.transform, p));
        }

        static bool Match(Transform t, string[] p)
        {
            for (int i = p.Length - 1; i >= 0; i--, t = t?.up)
            {
                if (i == 0 && p[0] == "" && p.Length > 1)
                    return t == null;
                if (t == null || t.name != p[i])
                    return false;
            }
            return true;
        }
    }

    internal interface IRect
    {
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => gameObject.GetComponentInParent<T>(includeInactive);
    }

    /// <summary>Translation only: position = parent's position + localPosition.</summary>
    public class Transform : Component
    {
        internal Transform up;
        internal List<Transform> kids = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get => up; set => SetParent(value); }
        internal Transform root => up == null ? this : up.root;
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];

        public Vector3 position
        {
            get => up == null ? localPosition : up.position + localPosition;
            set => localPosition = up == null ? value : value - up.position;
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            bool was = gameObject.activeInHierarchy;
            var world = position;
            up?.kids.Remove(this);
            up = parent;
            parent?.kids.Add(this);
            if (worldPositionStays)
                position = world;
            Host.Changed(gameObject, was);
        }

        /// <summary>Direct children, inactive ones too; "a/b" walks down.</summary>
        public Transform Find(string n)
        {
            var t = this;
            foreach (var s in n.Split('/'))
                if ((t = t.kids.Find(k => k.name == s)) == null)
                    return null;
            return t;
        }
    }

    /// <summary>anchoredPosition is localPosition's x and y.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value)
                    return;
                on = value;
                if (this is MonoBehaviour m)
                {
                    if (value)
                        Host.Wake(m);
                    else
                        Host.Disable(m);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledFired, started, pending;

        /// <summary>Runs to the first yield now; stops with StopAllCoroutines or when the object goes inactive or is destroyed.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Host.Run(this, routine);
        public void StopAllCoroutines() => Host.Stop(this);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // Unity sends Awake and OnEnable to a new ScriptableObject, while here neither is
            // called and its fields are only filled.
            var o = (T)Host.New(typeof(T));
            Host.Fill(o, 0);
            return o;
        }
    }
}
