// Stand-in for Unity's engine: GameObject, Component and Behaviour (activation and life cycle).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, keep;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            Attach(transform = new Transform());
            all.Add(this);
        }

        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.p is null || transform.p.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            Sync();
        }

        internal void Sync()
        {
            if (dead) return;
            foreach (var c in comps.ToArray()) (c as Behaviour)?.Sync();
            foreach (var t in transform.kids.ToArray()) t.gameObject.Sync();
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            comps.Add(c);
            if (c is MonoBehaviour m) MonoBehaviour.all.Add(m);
        }

        internal override void Kill()
        {
            foreach (var t in transform.kids.ToArray()) t.gameObject.Kill();
            foreach (var c in comps.ToArray()) c.Kill();
            dead = true;
            all.Remove(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Unity refuses to add a Transform; here any Component type is created and attached.
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            (c as Behaviour)?.Sync();
            return c;
        }

        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(l, includeInactive);
            return l.ToArray();
        }

        void Collect<T>(List<T> l, bool inactive)
        {
            if (!inactive && !activeInHierarchy) return;
            l.AddRange(comps.OfType<T>());
            foreach (var t in transform.kids) t.gameObject.Collect(l, inactive);
        }

        public static GameObject Find(string name)
        {
            var s = name.Split('/');
            foreach (var g in all)
            {
                if (!g.activeInHierarchy) continue;
                var t = g.transform;
                int i = s.Length - 1;
                for (; i >= 0 && !(t is null) && s[i] == t.name; i--) t = t.p;
                if (i < 0 || i == 0 && s[0] == "" && t is null) return g;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool en = true, awoken, on, act;
        public bool enabled { get => en; set { en = value; Sync(); } }

        internal void Sync()
        {
            if (dead) return;
            if (!awoken && gameObject.activeInHierarchy)
            {
                awoken = true;
                Host.Call(this, "Awake");
                if (dead) return;
            }
            bool a = gameObject.activeInHierarchy;
            if (act && !a) (this as MonoBehaviour)?.Halt();
            act = a;
            if (on == (a && en)) return;
            on = !on;
            Host.Call(this, on ? "OnEnable" : "OnDisable");
        }

        internal override void Kill()
        {
            if (on)
            {
                on = false;
                Host.Call(this, "OnDisable");
            }
            if (awoken) Host.Call(this, "OnDestroy");
            dead = true;
        }
    }
}
