// Position selectors: the nearest of a set of points (2D or 3D distance), a transform's position, and a random pick among selectors (flattened to 2D or not).
using System.IO;
using TalviNex.Utility.Selector;
using UnityEngine;

namespace TalviNex.Player
{
    public static class SelectorsJob
    {
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Boot.Start("Garden", _ => { });
            var from = new GameObject("Cat").transform;
            from.position = new Vector3(0f, 0f, 0f);
            // From the cat at the origin, (3,0,0) is 3 away by either measure. (1,1,9) is about
            // 1.41 away in x and y but about 9.11 with z included, and (-2,2,0) is about 2.83
            // away, so the nearest point changes between the two measures.
            var points = new object[] { new Vector3(3f, 0f, 0f), new Vector3(1f, 1f, 9f), new Vector3(-2f, 2f, 0f) };
            var nearest2D = UIJobs.Add<NearestVectorFromTransformsSelector>(new GameObject("Nearest2D"), "_targets", points, "_measureDistanceFrom", from);
            var nearest3D = UIJobs.Add<NearestVectorFromTransformsSelector>(new GameObject("Nearest3D"), "_targets", points, "_measureDistanceFrom", from, "_isUsing2D", false);
            output.WriteLine($"nearest in 2D: {nearest2D.Select()}, in 3D: {nearest3D.Select()}");
            var bowl = new GameObject("Bowl");
            bowl.transform.position = new Vector3(4f, 5f, 6f);
            // flat keeps the component's default settings. deep reads the same bowl with
            // _isUsingVector2D false, so the two differ only in that flag.
            var flat = bowl.AddComponent<TransformPositionToVectorSelector>();
            var deep = UIJobs.Add<TransformPositionToVectorSelector>(new GameObject("Deep"), "_transform", bowl.transform, "_isUsingVector2D", false);
            output.WriteLine($"bowl position, 2D: {flat.Select()}, 3D: {deep.Select()}");
            var any = UIJobs.Add<VectorArraySelector>(new GameObject("Any"), "_selectors", new object[] { flat, deep }, "_isUsingVector2D", false);
            // Seeding makes the 20 draws repeatable. The sorted set drops repeats and orders the
            // values, so the output lists only which distinct values came up.
            Random.InitState(1);
            var picks = new System.Collections.Generic.SortedSet<string>();
            for (int i = 0; i < 20; i++) picks.Add(any.Select().ToString());
            output.WriteLine($"random pick among both, 20 draws: {string.Join(" ", picks)}");
            // The flag is changed on the existing selector, and one more draw is printed.
            Rows.Set(any, "_isUsingVector2D", true);
            output.WriteLine($"flattened: {any.Select()}");
            return 0;
        }
    }
}
