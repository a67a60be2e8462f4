// Stand-in for UnityEngine.Splines.SplineKnotIndex (Unity Splines), with KnotLinkCollection: knot addresses and the links
// between knots of different splines.
using System.Collections.Generic;

namespace UnityEngine.Splines
{
    [System.Serializable]
    public struct SplineKnotIndex : System.IEquatable<SplineKnotIndex>
    {
        public int Spline;
        public int Knot;
        public SplineKnotIndex(int spline, int knot) { Spline = spline; Knot = knot; }
        public bool Equals(SplineKnotIndex other) => Spline == other.Spline && Knot == other.Knot;
        public override bool Equals(object obj) => obj is SplineKnotIndex o && Equals(o);
        public override int GetHashCode() => (Spline, Knot).GetHashCode();
    }

    [System.Serializable]
    public sealed class KnotLinkCollection
    {
        readonly List<List<SplineKnotIndex>> _links = new List<List<SplineKnotIndex>>();
        public int Count => _links.Count;
        public void Link(SplineKnotIndex knotA, SplineKnotIndex knotB)
        {
            var a = _links.Find(l => l.Contains(knotA));
            var b = _links.Find(l => l.Contains(knotB));
            if (a == null && b == null) _links.Add(new List<SplineKnotIndex> { knotA, knotB });
            else if (a == null) b.Add(knotA);
            else if (b == null) a.Add(knotB);
            else if (a != b) { a.AddRange(b); _links.Remove(b); }
        }
        public void Clear() => _links.Clear();
        public bool TryGetKnotLinks(SplineKnotIndex knotIndex, out IReadOnlyList<SplineKnotIndex> linkedKnots)
        {
            linkedKnots = _links.Find(l => l.Contains(knotIndex));
            return linkedKnots != null;
        }
    }
}
