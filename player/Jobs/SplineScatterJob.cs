// A particle system scattered along splines (ParticleSystemSplineShapeGenerator): each spline of the container
// becomes a strip of quads, 3 rows a unit, as wide as the maximum width in its middle and pointed at both ends; a branch
// whose first knot is linked to the middle knot of the stream starts at full width. The emitter takes the strip as its
// edge mesh, and the strip is rebuilt when a spline changes; with no spline long enough the shape is off.
using System.IO;
using System.Linq;
using TalviNex.EntityEnvironmentVFX.Effects;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Splines;

namespace TalviNex.Player
{
    public static class SplineScatterJob
    {
        public static SplineContainer Stream;
        public static ParticleSystem Sparkles;

        public static void Setup()
        {
            Boot.Start("Lagoon", _ => { });
            var go = new GameObject("Sparkles");
            go.SetActive(false);
            Stream = go.AddComponent<SplineContainer>();
            Stream.Spline = new Spline(new[] { new BezierKnot(new float3(0, 0, 0)), new BezierKnot(new float3(1.25f, 0, 0)), new BezierKnot(new float3(2.5f, 0, 0)) });
            Sparkles = go.AddComponent<ParticleSystem>();
            UIJobs.Add<ParticleSystemSplineShapeGenerator>(go, "_maxWidth", 1f);
            go.SetActive(true);
        }

        /// <summary>The emitter's shape and, row by row, how far apart each row's two vertices are.</summary>
        public static string Shape()
        {
            var shape = Sparkles.shape;
            var v = shape.mesh.vertices;
            var spreads = Enumerable.Range(0, v.Length / 2).Select(row => (v[2 * row + 1] - v[2 * row]).magnitude.ToString("0.##"));
            return $"shape {(shape.enabled ? $"on, {shape.shapeType} {shape.meshShapeType}" : "off")}, {shape.mesh.GetIndices(0).Length} indices, row spreads [{string.Join(" ", spreads)}]";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("stream 2.5 long: " + Shape());
            var branch = new Spline(new[] { new BezierKnot(new float3(1.25f, 0, 0)), new BezierKnot(new float3(1.25f, 0, 1)) });
            Stream.KnotLinkCollection.Link(new SplineKnotIndex(1, 0), new SplineKnotIndex(0, 1));
            Stream.AddSpline(branch);
            output.WriteLine("branch 1 long from the stream's middle knot added: " + Shape());
            Stream.Spline.RemoveAt(2);
            output.WriteLine("stream shortened to 1.25: " + Shape());
            Stream.RemoveSpline(branch);
            Stream.Spline.RemoveAt(1);
            output.WriteLine("stream down to one knot: " + Shape());
            return 0;
        }
    }
}
