// Stand-in for Unity's engine: Transform (hierarchy, lookup by path, positions without rotation).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // World position here only sums the parents' positions, whereas Unity also applies
            // each parent's rotation and scale.
            get => p is null ? localPosition : p.position + localPosition;
            set => localPosition = p is null ? value : value - p.position;
        }

        public Transform parent { get => p; set => SetParent(value); }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            var w = position;
            p?.kids.Remove(this);
            p = parent;
            parent?.kids.Add(this);
            if (worldPositionStays) position = w;
            gameObject.Sync();
        }

        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];

        public Transform Find(string name)
        {
            var t = this;
            foreach (var n in name.Split('/'))
                if ((t = t.kids.FirstOrDefault(k => k.name == n)) is null) return null;
            return t;
        }

        public Transform FindChild(string name) => Find(name);

        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
    }
}
