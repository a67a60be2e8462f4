/*
 * Builds a flat strip mesh along every spline in the container and hands it to the particle
 * system's shape module, so particles are emitted along the strip's edges. Each spline gives a
 * ribbon that is sampled about _segmentPerUnit times per unit of length. The width follows a sine
 * curve that is zero at both ends and _maxWidth at the middle. When the spline's first knot is
 * linked to another spline, the start is widened to meet that spline. All splines are appended
 * into shared vertex, normal and index lists and then uploaded in one mesh. The mesh is rebuilt on
 * validation, on enable, and on any add, remove, reorder or knot change of the container's
 * splines, through static events that are subscribed in OnEnable and removed in OnDisable.
 */
using System.Collections.Generic;
using System.Linq;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Splines;
using static Unity.Mathematics.math;

namespace TalviNex.EntityEnvironmentVFX.Effects
{
    /// <summary>
    /// ExecuteAlways lets the mesh be rebuilt and shown in edit mode as the spline is edited.
    /// </summary>
    [ExecuteAlways]
    [RequireComponent(typeof(SplineContainer), typeof(ParticleSystem))]
    public class ParticleSystemSplineShapeGenerator : MonoBehaviour
    {
        /// <summary>
        /// Sampling density along the spline, in segments per unit of spline length.
        /// </summary>
        [SerializeField]
        [Range(1, 5)]
        private int _segmentPerUnit = 3;

        /// <summary>
        /// Full width at the widest point. OnValidate clamps it to 0.001..10.
        /// </summary>
        [SerializeField]
        private float _maxWidth = 1.0f;
        [SerializeField]
        private SplineContainer _splineContainer;
        [SerializeField]
        private ParticleSystem _particleEmitter;

        /// <summary>
        /// Created once and reused across rebuilds. OnDestroy destroys it.
        /// </summary>
        private Mesh _generatedMesh;

        #region MONOBEHAVIOUR_CALLBACK
        void OnValidate()
        {
            _maxWidth = Mathf.Clamp(_maxWidth, 0.001f, 10.0f);
            UpdateScatterArea();
        }

        void OnEnable()
        {
            // Uses the serialized reference, then a component on the same object, and adds one
            // only if neither exists.
            if (!_splineContainer && !TryGetComponent(out _splineContainer))
            {
                _splineContainer = gameObject.AddComponent<SplineContainer>();
            }

            if (!_particleEmitter && !TryGetComponent(out _particleEmitter))
            {
                _particleEmitter = gameObject.AddComponent<ParticleSystem>();
            }

            // 스플라인 컨테이너의 변경 감지
            SplineContainer.SplineAdded += OnSplineContainerAdded;
            // These events are static and fire for every SplineContainer, so each one must be
            // removed in OnDisable. Otherwise a disabled or destroyed instance keeps receiving
            // them.
            SplineContainer.SplineRemoved += OnSplineContainerRemoved;
            SplineContainer.SplineReordered += OnSplineContainerReordered;

            // 스플라인 자체의 변경 감지 (뒤늦게 생성했을 때 대비)
            Spline.Changed += OnSplineChanged;

            // Builds once on enable, so the shape is correct even if no event fires afterwards.
            UpdateScatterArea();
        }

        void OnDisable()
        {
            // 스플라인 컨테이너의 변경 감지
            SplineContainer.SplineAdded -= OnSplineContainerAdded;
            SplineContainer.SplineRemoved -= OnSplineContainerRemoved;
            SplineContainer.SplineReordered -= OnSplineContainerReordered;

            // 스플라인 자체의 변경 감지 (뒤늦게 생성했을 때 대비)
            Spline.Changed -= OnSplineChanged;
        }
        #endregion MONOBEHAVIOUR_CALLBACK

        #region MONOBEHAVIOUR_CALLBACK
        private void OnSplineContainerAdded(SplineContainer container, int index)
        {
            OnSplineContainerChanged(container);
        }

        private void OnSplineContainerRemoved(SplineContainer container, int index)
        {
            OnSplineContainerChanged(container);
        }

        private void OnSplineContainerReordered(SplineContainer container, int previousIndex, int newIndex)
        {
            OnSplineContainerChanged(container);
        }

        /// <summary>
        /// Static events report changes from any container, so changes from other containers are
        /// ignored here.
        /// </summary>
        void OnSplineContainerChanged(SplineContainer container)
        {
            if (container != _splineContainer)
            {
                return;
            }

            UpdateScatterArea();
        }

        /// <summary>
        /// Spline.Changed fires for every spline in the scene. Only splines held by this container
        /// trigger a rebuild.
        /// </summary>
        private void OnSplineChanged(Spline spline, int knotIndex, SplineModification modification)
        {
            if (!_splineContainer
                || !_splineContainer.Splines.Contains(spline))
            {
                return;
            }

            UpdateScatterArea();
        }
        #endregion MONOBEHAVIOUR_CALLBACK

        public void UpdateScatterArea()
        {
            if (_particleEmitter)
            {
                // The shape is detached from the mesh here and reattached at the end, after the
                // mesh is cleared and refilled.
                var emitterShape = _particleEmitter.shape;
                emitterShape.mesh = null;
            }

            if (!_generatedMesh)
            {
                _generatedMesh = new Mesh();
            }

            List<Vector3> vertexPositions = new();
            List<Vector3> vertexNormals = new();
            List<int> triangleIndices = new();

            // Appends one ribbon for a single spline to the shared lists. Two vertices are added
            // per sample and two triangles per segment.
            void GenerateScatterArea(Spline spline, int splineIndex)
            {
                // With fewer than two knots there is no path to follow, so the spline adds
                // nothing.
                if (spline == null
                    || spline.Count < 2
                )
                {
                    return;
                }
                
                float totalSplineLength = spline.GetLength();
                // Very short splines are skipped to avoid a near-zero length in the step size
                // below.
                if (totalSplineLength <= 0.001f)
                {
                    return;
                }

                float extraWidthEndCap = 0;
                {
                    // If knot 0 of this spline is linked to another knot, the second entry of the
                    // link list is used. The start width becomes sin(π × that knot's normalized
                    // position on its spline). A link halfway along the other spline (0.5) gives
                    // sin(π/2) = 1, so the ribbon starts at full width.
                    if (_splineContainer.KnotLinkCollection.TryGetKnotLinks(new SplineKnotIndex(splineIndex, 0), out var links) 
                        && links.Count > 1
                    )
                    {
                        var otherLink = links.Skip(1).First();
                        extraWidthEndCap = sin(_splineContainer.Splines[otherLink.Spline].ConvertIndexUnit(otherLink.Knot, PathIndexUnit.Knot, PathIndexUnit.Normalized) * PI);
                    }
                }

                // Example: length 2.5 with 3 segments per unit gives 7.5, rounded up to 8
                // segments. Each step is (1/3)/2.5 ≈ 0.1333 in normalized t. That gives 9 samples,
                // 18 vertices and 48 indices. The last step would reach about 1.067, but the
                // min(1, …) below holds it at 1.
                float segmentsPerUnit = _segmentPerUnit * totalSplineLength;
                float distPerStep = (1.0f / _segmentPerUnit) / totalSplineLength;
                int segments = Mathf.CeilToInt(segmentsPerUnit);

                int iterationCount = segments + 1;
                int vertexCount = iterationCount * 2;
                int triangleIndexCount = segments * 6/* 주사위벽 */;

                // The first vertex index of this ribbon. Earlier splines' vertices come before it
                // in the shared lists.
                int offsetPositions = vertexPositions.Count;

                vertexPositions.Capacity += vertexCount;
                vertexNormals.Capacity += vertexCount;
                triangleIndices.Capacity += triangleIndexCount;

                float point = 0;
                for (int i = 0; i < iterationCount; ++i)
                {
                    spline.Evaluate(point, out float3 position, out float3 tangent, out float3 upVector);
                    // A zero tangent (for example at a degenerate knot) is replaced by the
                    // direction to a point 0.01 ahead. If that is also zero, it uses the reversed
                    // direction to a point 0.01 behind, and finally +Z, so the cross product below
                    // has a direction.
                    if (length(tangent) == 0)
                    {
                        tangent = normalizesafe(spline.GetPointAtLinearDistance(point, 0.01f, out float d) - position);
                        if (length(tangent) == 0)
                        {
                            tangent = -normalizesafe(spline.GetPointAtLinearDistance(point, -0.01f, out d) - position);
                        }
                        if (length(tangent) == 0)
                        {
                            tangent = new float3(0, 0, 1);
                        }
                    }

                    // Each axis of the sideways direction is divided by the transform's
                    // lossyScale, cancelling that scale per axis.
                    float3 posOffset = (float3)transform.lossyScale;
                    float3 biTangent = normalizesafe(cross(upVector, tangent)) * new float3(1.0f / posOffset.x, 1.0f / posOffset.y, 1.0f / posOffset.z);
                    // Goes from 0 at the first sample to 1 at the last. With 9 samples, sample 4
                    // gives 0.5.
                    float widthRatio = clamp(((float)i) / (iterationCount - 1), 0, 1);

                    float width = 0;
                    // Over the first half of the ribbon the width blends from the linked start
                    // width to the sine curve, reaching the sine at widthRatio 0.5. Example: start
                    // width 1 at ratio 0.25 gives lerp(1, sin(π/4) ≈ 0.707, 0.5) ≈ 0.854.
                    if (extraWidthEndCap > 0)
                    {
                        width = lerp(extraWidthEndCap, sin(widthRatio * PI), clamp(widthRatio * 2, 0, 1));
                    }
                    else
                    {
                        // Without a linked start, the sine curve is 0 at both ends and 1 at the
                        // middle sample.
                        width = sin(widthRatio * PI);
                    }
                    // Halved because each side is offset by width, so the two vertices end up
                    // _maxWidth × curve apart.
                    width *= _maxWidth / 2;

                    // Vertex order per sample is left then right. The triangle loop below depends
                    // on this pairing.
                    vertexPositions.Add(position - biTangent * width);
                    vertexPositions.Add(position + biTangent * width);

                    // Both vertices of a sample share the spline's up vector as their normal.
                    vertexNormals.Add(upVector);
                    vertexNormals.Add(upVector);

                    point = min(1, point + distPerStep);
                }

                // For segment k starting at vertex v (left of k), v+1 is right of k, v+2 is left
                // of k+1 and v+3 is right of k+1. The two triangles (v+2, v+1, v) and (v+2, v+3,
                // v+1) cover the quad between the two samples.
                for (int i = 0, currentVertex = offsetPositions; i < triangleIndexCount; i += 6, currentVertex += 2)
                {
                    // 주사위벽 면 하나 짜리 인덱스 순서에 맞추어
                    // 2개의 삼각형을 이용해서 주사위벽을 짬

                    triangleIndices.Add((currentVertex + 2) % (offsetPositions + vertexCount));
                    triangleIndices.Add((currentVertex + 1) % (offsetPositions + vertexCount));
                    triangleIndices.Add((currentVertex + 0) % (offsetPositions + vertexCount));

                    triangleIndices.Add((currentVertex + 2) % (offsetPositions + vertexCount));
                    triangleIndices.Add((currentVertex + 3) % (offsetPositions + vertexCount));
                    triangleIndices.Add((currentVertex + 1) % (offsetPositions + vertexCount));
                }
            }

            // Spline indices are passed along so the knot-link lookup above can address knot 0 of
            // each spline.
            var splines = _splineContainer.Splines;
            for (int i = 0; i < splines.Count; i++)
            {
                GenerateScatterArea(splines[i], i);
            }

            // Clear before SetVertices so the old index buffer never points past a shorter vertex
            // list.
            _generatedMesh.Clear();
            _generatedMesh.SetVertices(vertexPositions);
            _generatedMesh.SetNormals(vertexNormals);
            _generatedMesh.subMeshCount = 1;
            // Passing true recalculates the mesh bounds from the new vertices.
            _generatedMesh.SetIndices(triangleIndices, MeshTopology.Triangles, 0, true, 0);
            // Passing false keeps the CPU copy of the mesh readable after upload.
            _generatedMesh.UploadMeshData(false);

            if (_particleEmitter)
            {
                var shape = _particleEmitter.shape;
                // When every spline was skipped the mesh is empty and the shape module is turned
                // off.
                shape.enabled = _generatedMesh.vertexCount > 0;
                shape.mesh = _generatedMesh;
                shape.shapeType = ParticleSystemShapeType.Mesh;
                // Edge mode spawns particles along the mesh's triangle edges rather than over its
                // faces.
                shape.meshShapeType = ParticleSystemMeshShapeType.Edge;
            }
        }

        /// <summary>
        /// Detaches the mesh from the particle shape, then destroys it. DestroyImmediate is used
        /// outside play mode because Destroy is not allowed in edit mode.
        /// </summary>
        void OnDestroy()
        {
            if (_particleEmitter)
            {
                var emitterShape = _particleEmitter.shape;
                emitterShape.mesh = null;
            }

            if (Application.isPlaying)
                Destroy(_generatedMesh);
            else
                DestroyImmediate(_generatedMesh);
        }
    }
}
