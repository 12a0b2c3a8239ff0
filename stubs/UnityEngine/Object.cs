// Stand-in for Unity's engine: Object (fake null, Destroy, Find, Instantiate) and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool dead;
        string _name;
        public virtual string name { get => _name; set => _name = value; }

        public static bool operator ==(Object a, Object b) => a is null || a.dead ? b is null || b.dead : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.dead;
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        internal virtual void Kill() => dead = true;

        /// <summary>
        /// Destruction takes effect at once here, so the object equals null right after the call;
        /// Unity defers it to the end of the frame. Destroying a Transform silently does nothing,
        /// whereas Unity reports an error.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                g.transform.p?.kids.Remove(g.transform);
                g.Kill();
            }
            else if (o is Component c && !(c is Transform))
            {
                c.Kill();
                c.gameObject.comps.Remove(c);
            }
            else if (!(o is Component)) o.Kill();
        }

        public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).keep = true;

        public static Object FindObjectOfType(Type t) =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).FirstOrDefault(t.IsInstanceOfType);

        /// <summary>
        /// Here parent must not be null, because parent.kids is used directly. Unity's Instantiate
        /// places the copy at the root when parent is null.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var root = Copy(original, map);
            root.name = original.name + "(Clone)";
            root.transform.p = parent;
            parent.kids.Add(root.transform);
            foreach (var kv in map)
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map);
            root.Sync();
            return root;
        }

        static GameObject Copy(GameObject s, Dictionary<Object, Object> m)
        {
            var g = new GameObject(s.name) { self = s.self };
            m[s] = g;
            m[s.transform] = g.transform;
            g.transform.localPosition = s.transform.localPosition;
            g.transform.localScale = s.transform.localScale;
            foreach (var c in s.comps)
            {
                if (c is Transform) continue;
                var k = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)k).en = b.en;
                g.Attach(k);
                m[c] = k;
            }
            foreach (var t in s.transform.kids)
            {
                var ch = Copy(t.gameObject, m).transform;
                ch.p = g.transform;
                g.transform.kids.Add(ch);
            }
            return g;
        }

        const BindingFlags All = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static void CopyFields(object a, object b, Dictionary<Object, Object> m)
        {
            for (var t = a.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(All)) f.SetValue(b, Remap(f.GetValue(a), m));
        }

        // Object references into the original hierarchy point to the copies, also inside arrays, lists,
        // [Serializable] classes of the game and delegates bound to a copied object.
        static object Remap(object v, Dictionary<Object, Object> m)
        {
            var t = v?.GetType();
            switch (v)
            {
                case null: return null;
                case Object o: return m.TryGetValue(o, out var c) ? c : o;
                case Delegate d: return d.Target is Object dt && m.TryGetValue(dt, out var c2) ? Delegate.CreateDelegate(t, c2, d.Method) : d;
                case Array a:
                    a = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), m), i);
                    return a;
                case IList l when t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>):
                    var n = (IList)Activator.CreateInstance(t, l);
                    for (int i = 0; i < n.Count; i++) n[i] = Remap(n[i], m);
                    return n;
            }
            if (!t.IsClass || !t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(object).Assembly) return v;
            var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, m);
            return copy;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Only components of GameObjects in GameObject.all are searched, so asking for GameObject
        /// or asset types gives an empty array. Unity also returns those.
        /// </summary>
        public static Object[] FindObjectsOfTypeAll(Type t)
        {
            var l = GameObject.all.SelectMany(g => g.comps).Where(t.IsInstanceOfType).ToArray();
            var a = Array.CreateInstance(t, l.Length);
            Array.Copy(l, a, l.Length);
            return (Object[])a;
        }
    }
}
