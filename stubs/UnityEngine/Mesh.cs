// Stand-in for UnityEngine.Mesh (Unity engine), with MeshTopology and CombineInstance: vertex, normal and index lists kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class Mesh : Object
    {
        List<Vector3> _vertices = new List<Vector3>();
        List<Vector3> _normals = new List<Vector3>();
        List<Vector2> _uv = new List<Vector2>();
        List<int>[] _indices = { new List<int>() };
        public Bounds bounds { get; set; }
        public bool isReadable { get; private set; } = true;
        public int vertexCount => _vertices.Count;
        public int subMeshCount
        {
            get => _indices.Length;
            set { var a = new List<int>[value]; for (int i = 0; i < value; i++) a[i] = i < _indices.Length ? _indices[i] : new List<int>(); _indices = a; }
        }
        public Vector3[] vertices { get => _vertices.ToArray(); set { _vertices = new List<Vector3>(value); RecalculateBounds(); } }
        public Vector3[] normals { get => _normals.ToArray(); set => _normals = new List<Vector3>(value); }
        public Vector2[] uv { get => _uv.ToArray(); set => _uv = new List<Vector2>(value); }
        public int[] triangles { get => _indices[0].ToArray(); set => _indices[0] = new List<int>(value); }
        public void Clear() => Clear(true);
        public void Clear(bool keepVertexLayout) { _vertices.Clear(); _normals.Clear(); _uv.Clear(); foreach (var l in _indices) l.Clear(); bounds = default; }
        public void SetVertices(List<Vector3> inVertices) { _vertices = new List<Vector3>(inVertices); RecalculateBounds(); }
        public void SetVertices(Vector3[] inVertices) => SetVertices(new List<Vector3>(inVertices));
        public void GetVertices(List<Vector3> vertices) { vertices.Clear(); vertices.AddRange(_vertices); }
        public void SetNormals(List<Vector3> inNormals) => _normals = new List<Vector3>(inNormals);
        public void SetNormals(Vector3[] inNormals) => _normals = new List<Vector3>(inNormals);
        /// <summary>
        /// Channels other than 0 are ignored, unlike Unity, which also stores UV sets for the
        /// higher channels.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) _uv = new List<Vector2>(uvs); }
        public void SetTriangles(List<int> triangles, int submesh, bool calculateBounds = true, int baseVertex = 0) => SetIndices(triangles, MeshTopology.Triangles, submesh, calculateBounds, baseVertex);
        public void SetTriangles(int[] triangles, int submesh) => SetIndices(new List<int>(triangles), MeshTopology.Triangles, submesh);
        /// <summary>
        /// Topology, calculateBounds and baseVertex are ignored, and an out-of-range submesh grows
        /// subMeshCount, whereas Unity logs an error and leaves the mesh unchanged.
        /// </summary>
        public void SetIndices(List<int> indices, MeshTopology topology, int submesh, bool calculateBounds = true, int baseVertex = 0)
        {
            if (submesh >= _indices.Length) subMeshCount = submesh + 1;
            _indices[submesh] = new List<int>(indices);
        }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds = true, int baseVertex = 0) => SetIndices(new List<int>(indices), topology, submesh, calculateBounds, baseVertex);
        public int[] GetIndices(int submesh) => _indices[submesh].ToArray();
        public int[] GetTriangles(int submesh) => _indices[submesh].ToArray();
        public void RecalculateBounds()
        {
            if (_vertices.Count == 0) { bounds = default; return; }
            var b = new Bounds(_vertices[0], Vector3.zero);
            foreach (var v in _vertices) b.Encapsulate(v);
            bounds = b;
        }
        /// <summary>
        /// Sets every normal to Vector3.back instead of deriving it from the triangles as Unity
        /// does, so every normal points along -Z whatever the geometry.
        /// </summary>
        public void RecalculateNormals() { _normals = new List<Vector3>(); foreach (var _ in _vertices) _normals.Add(Vector3.back); }
        public void RecalculateTangents() { }
        public void MarkDynamic() { }
        public void Optimize() { }
        public void UploadMeshData(bool markNoLongerReadable) { if (markNoLongerReadable) isReadable = false; }
        public void CombineMeshes(CombineInstance[] combine) => CombineMeshes(combine, true, true);
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices = true)
        {
            Clear();
            foreach (var ci in combine)
            {
                if (ci.mesh == null) continue;
                int offset = _vertices.Count;
                // Only positions go through the matrix; normals are copied untransformed, UVs are
                // dropped and all indices land in submesh 0 whatever mergeSubMeshes says, unlike
                // Unity.
                foreach (var v in ci.mesh._vertices) _vertices.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
                _normals.AddRange(ci.mesh._normals);
                foreach (var i in ci.mesh._indices[ci.subMeshIndex < ci.mesh._indices.Length ? ci.subMeshIndex : 0]) _indices[0].Add(i + offset);
            }
            RecalculateBounds();
        }
    }
}
