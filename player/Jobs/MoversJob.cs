// Movers. The fixed-update mover moves its body each physics step and slides along a blocker whose tag it
// is told to avoid; the DOTween path mover plays its path from where the object stands; the weave-around mover picks
// detour nodes in range and ahead on its path, not revisiting the last ones it took.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pathfinding;
using UnityEngine;

namespace TalviNex.Player
{
    /// <summary>
    /// Runs three mover checks in one booted scene, each returning its lines for Run to print.
    /// </summary>
    public static class MoversJob
    {
        /// <summary>
        /// Formats the transform position to two decimals, e.g. "(2.50, 0.00)".
        /// </summary>
        static string At(Component c) => $"({c.transform.position.x:0.00}, {c.transform.position.y:0.00})";

        public static List<string> Slide()
        {
            var lines = new List<string>();
            // The wall is tagged "Wall" on layer 8, centred at x = 3 and 1 wide, so its left face
            // is at x = 2.5.
            var wall = new GameObject("Wall", typeof(BoxCollider2D)) { tag = "Wall", layer = 8 };
            wall.transform.position = new Vector3(3, 0, 0);
            wall.GetComponent<BoxCollider2D>().size = new Vector2(1, 4);
            var body = new GameObject("Slime", typeof(Rigidbody2D), typeof(BoxCollider2D));
            body.SetActive(false);
            var mover = body.AddComponent<FixedUpdateMover>();
            // Mask 1 << 8 selects layer 8, the wall's layer, so the scan can see it.
            Rows.Set(mover, "PreventMoveScanLayers", (LayerMask)(1 << 8));
            mover.PreventMoveTags.Add("Wall");
            body.SetActive(true);
            mover.EnableMovement();
            mover.EnableDirectionOverride();
            mover.SetValues(Vector2.right, 4);
            // Unblocked, 4/s for 1 s would carry the slime 4 to the right. The wall face at 2.5
            // lies in that span, so the printed x shows where it stopped.
            PlayerLoopRunner.RunSeconds(1);
            lines.Add($"right at 4/s for 1 s toward the wall: {At(mover)}");
            mover.SetValues(new Vector2(1, 1), 4);
            PlayerLoopRunner.RunSeconds(0.5f);
            lines.Add($"up and right for 0.5 s: {At(mover)}");
            // With the tag no longer avoided, the same rightward move no longer slides along the
            // wall.
            mover.SetPreventMoveTagEnabled("Wall", false);
            mover.SetValues(Vector2.right, 4);
            PlayerLoopRunner.RunSeconds(0.5f);
            lines.Add($"wall tag no longer avoided, right for 0.5 s: {At(mover)}");
            // After this, the half second of stepping should leave the position printed next
            // unchanged.
            mover.DisableMovement();
            PlayerLoopRunner.RunSeconds(0.5f);
            lines.Add($"disabled: {At(mover)}");
            return lines;
        }

        public static List<string> Path()
        {
            var lines = new List<string>();
            var go = new GameObject("Platform");
            // Inactive so the path and the mover's private fields are set before the mover starts
            // with _playOnStart.
            go.SetActive(false);
            var path = go.AddComponent<DG.Tweening.DOTweenPath>();
            // Two waypoints 4 apart, played linearly in 2 s with no loops.
            path.wps = new List<Vector3> { new Vector3(0, 2, 0), new Vector3(4, 2, 0) };
            path.duration = 2;
            path.easeType = DG.Tweening.Ease.Linear;
            path.loops = 0;
            var mover = go.AddComponent<DoTweenPathLocalMover>();
            Rows.Set(mover, "_doTweenPath", path);
            Rows.Set(mover, "_rigidbody2D", go.GetComponent<Rigidbody2D>());
            Rows.Set(mover, "_playOnStart", true);
            // The start is moved to (1, 0) before activation, so the path plays from that spot.
            go.transform.localPosition = new Vector3(1, 0, 0);
            go.SetActive(true);
            PlayerLoopRunner.RunSeconds(1);
            lines.Add($"path from (1, 0) after 1 s: {At(mover)}");
            PlayerLoopRunner.RunSeconds(1.5f);
            lines.Add($"after 2.5 s: {At(mover)}");
            // Plays the path again and doubles the tween's time scale, so 0.5 s covers what took 1
            // s at normal speed.
            mover.Execute();
            mover.ChangeTweenTimeScale(2);
            PlayerLoopRunner.RunSeconds(0.5f);
            lines.Add($"played again at double speed, 0.5 s: {At(mover)}");
            // Deactivating the object follows the tween's kill; the position 1 s later shows
            // whether it kept moving.
            go.SetActive(false);
            PlayerLoopRunner.RunSeconds(1);
            lines.Add($"disabled (tween killed) 1 s later: {At(mover)}");
            return lines;
        }

        public static List<string> Weave()
        {
            var selectorObject = new GameObject("Nodes");
            selectorObject.SetActive(false);
            // Seen from the origin toward (10, 0): TooFar lies 20 away, beyond the 8 given as
            // _maxDistance below, and Behind lies at 180° from the heading, beyond the 90°
            // _maxAngle.
            foreach (var (name, x, y) in new[] { ("Near", 2f, 0.5f), ("Far", 5f, -1f), ("Behind", -2f, 0f), ("TooFar", 20f, 0f), ("Side", 3f, 1.5f) })
            {
                var node = new GameObject(name, typeof(WeaveAroundNode));
                node.transform.SetParent(selectorObject.transform);
                node.transform.position = new Vector3(x, y, 0);
            }
            var selector = selectorObject.AddComponent<WeaveAroundNodeSelector>();
            Rows.Set(selector, "_maxDistance", 8f);
            Rows.Set(selector, "_minDistance", 1f);
            Rows.Set(selector, "_maxAngle", 90f);
            Rows.Set(selector, "_startProbability", 100f);
            Rows.Set(selector, "_reducedProbability", 50f);
            selectorObject.SetActive(true);
            var mover = new GameObject("Bird").AddComponent<WeaveAroundMover>();
            // A two-slot visited array, so at most the last two picks are remembered and excluded.
            Rows.Set(mover, "_visitedNodes", new WeaveAroundNode[2]);
            mover.SetWeaveAroundNodeSelector(selector);
            // The path runs from the origin to (10, 0), and its two nodes (0, 0) and (1, 0) give
            // the mover a heading along +x.
            var toGoal = ABPath.Construct(Vector3.zero, new Vector3(10, 0, 0));
            toGoal.path.Add(new PointNode(Vector3.zero));
            toGoal.path.Add(new PointNode(new Vector3(1, 0, 0)));
            // Four picks in a row let the visited memory show. The fifth pick comes after
            // ResetVisitedNodes has cleared it.
            var picks = Enumerable.Range(0, 4).Select(_ => mover.TrySelectNodeWithPath(toGoal, out var node) ? node.name : "none").ToList();
            mover.ResetVisitedNodes();
            picks.Add(mover.TrySelectNodeWithPath(toGoal, out var again) ? again.name : "none");
            return new List<string> { $"weave-around picks toward (10, 0): {string.Join(", ", picks.Take(4))}; after a reset: {picks[4]}" };
        }

        public static List<string> Run()
        {
            Boot.Start(null, null);
            // A fixed seed makes the probability draws, and with them the weave picks, repeat on
            // every run.
            Random.InitState(5);
            return Slide().Concat(Path()).Concat(Weave()).ToList();
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
