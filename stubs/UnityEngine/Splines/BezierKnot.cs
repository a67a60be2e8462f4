// Stand-in for UnityEngine.Splines.BezierKnot (Unity Splines): a knot position with its in and out tangents.
using Unity.Mathematics;

namespace UnityEngine.Splines
{
    [System.Serializable]
    public struct BezierKnot
    {
        public float3 Position;
        public float3 TangentIn;
        public float3 TangentOut;
        public Quaternion Rotation;
        public BezierKnot(float3 position) : this(position, 0f, 0f) { }
        public BezierKnot(float3 position, float3 tangentIn, float3 tangentOut) { Position = position; TangentIn = tangentIn; TangentOut = tangentOut; Rotation = Quaternion.identity; }
    }
}
