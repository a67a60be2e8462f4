/*
 * Exercises NodeCanvas behaviour-graph tasks in two ways. Some checks run a named job through
 * Jobs.Run and search its text output for expected states, positions and clock times. Others build
 * a graph on a GameObject with Graphs.Start, seed its blackboard variables, and step the player
 * loop by frames or seconds with PlayerLoopRunner before reading the results back.
 */
using System.IO;
using NodeCanvas.Framework;
using TalviNex.Player;
using UnityEngine;
using Xunit;

namespace TalviNex.Tests
{
    public class NodeCanvasTaskTests
    {
        /// <summary>
        /// The job gets no arguments and empty input, must exit with 0, and its whole output is
        /// returned for substring checks.
        /// </summary>
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString();
        }

        [Fact]
        public void ScheduleWaitsItsGameMinutesThenSetsTheClockToTenMinuteSteps()
        {
            var text = Run("schedule");
            // The schedule starts at 08:00 with Knead playing. At 08:29:02 it is still in
            // ScheduleAction, and by 18:41:03 it has stopped with its closing time at 18:05.
            Assert.Contains("start signal from Baker at 1000/1/1 08:00:00; state ScheduleAction, playing Knead True, look x 1", text);
            Assert.Contains("08:29:02: state ScheduleAction", text);
            Assert.Contains("18:41:03: running False, closing 18:05:00", text);
        }

        [Fact]
        public void MovementFollowsThePathThenWalksHome()
        {
            var text = Run("movement");
            Assert.Contains("path to (3.00, 4.00, 0.00): 2 points; state MoveToPath", text);
            // (0.60, 0.80) is (3, 4) divided by its length 5, and (1.56, 2.08) is 2.6 times that
            // unit vector, so the mover faces along the path and stays on its line.
            Assert.Contains("after 0.5 s: at (1.56, 2.08), looking (0.60, 0.80, 0.00)", text);
            Assert.Contains("reached (3.00, 4.00); state MoveToGoalPosition", text);
            // After reaching the path's end, the graph switches to MoveToGoalPosition and walks
            // home with Walk playing.
            Assert.Contains("home at (1.08, 0.15), playing Walk", text);
        }

        [Fact]
        public void ARestartedMoveRunsOneMover()
        {
            MovementJob.Setup(new Vector3(1, 0));
            var body = MovementJob.Owner.GetComponent<Rigidbody2D>();
            // MoveToGoalPosition is entered by the graph first and then triggered again, which
            // restarts the move while it is running.
            PlayerLoopRunner.RunUntil(() => MovementJob.Owner.currentRootStateName == "MoveToGoalPosition");
            MovementJob.Owner.TriggerState("MoveToGoalPosition");
            var start = body.position;
            PlayerLoopRunner.RunSeconds(0.4f);
            // In 0.4 s the body must cover 1.6 to 2.4 units, about 4 to 6 units per second. A
            // second mover pushing the same body would carry it past the upper bound.
            Assert.InRange(Vector2.Distance(start, body.position), 1.6f, 2.4f);
        }

        [Fact]
        public void APathClearedMidMoveEndsTheMoveWhereItIs()
        {
            MovementJob.Setup(new Vector3(1, 0));
            PlayerLoopRunner.RunSeconds(0.5f);
            // Clearing Path halfway through the move must end the path-following state within the
            // next three frames and leave the graph in MoveToGoalPosition.
            MovementJob.Owner.blackboard.SetVariableValue("Path", null);
            PlayerLoopRunner.RunFrames(3);
            Assert.Equal("MoveToGoalPosition", MovementJob.Owner.currentRootStateName);
        }

        [Fact]
        public void NoiseIsHeardWithinRangeWithPowerFallingOffWithDistance()
        {
            var text = Run("noise");
            Assert.Contains("before the first step: Slime: state Idle, heard ''", text);
            // The angle is atan2(-2, 3), about -33.69 degrees, toward the Fox's offset (3, -2).
            // The Golem stays Idle with nothing heard.
            Assert.Contains("Slime: state done, heard 'Fox' power 0.28 from (3.00, -2.00, 0.00), angle -33.69", text);
            Assert.Contains("Golem: state Idle, heard ''", text);
        }
        [Fact]
        public void FatigueIsSpentOnlyWhenThereIsEnoughAndNotWhileInvincible()
        {
            var text = Run("fatigue");
            // Two starting values are checked: from 100 the owner ends invincible and not running,
            // and from 60 it is running and not invincible.
            Assert.Contains("from 100: fatigue 20, invincible True, running False", text);
            Assert.Contains("from 60: fatigue 30, invincible False, running True", text);
        }

        [Fact]
        public void PauseStopsTheClockUntilGameTimeIsResumedAndInputStaysPausedUntilItsResume()
        {
            var text = Run("pause");
            // While paused for 3 s, the clock stays at 08:00:00. After game time resumes, 3 s
            // advance it to 08:03:00, so here one real second is one game minute. Input stays
            // paused until its own resume.
            Assert.Contains("paused 3 s: input paused True, game time paused True, clock 1000/1/1 08:00:00", text);
            Assert.Contains("game time resumed 3 s: input paused True, game time paused False, clock 1000/1/1 08:03:00", text);
            Assert.Contains("input resumed: input paused False", text);
        }

        [Fact]
        public void FadeWaitsForItsTweenThenLookIsNormalizedAndTheStateMovesToTheHeaviestLayer()
        {
            var text = Run("presentation");
            Assert.Contains("after 0.5 s: alpha 0.5, state DOFade", text);
            // Halfway through, the fade shows alpha 0.5 with DOFade still running. At the end the
            // look is (-1, 1) normalised, since 1/√2 ≈ 0.71.
            Assert.Contains("after 1.1 s: alpha 0.0, running False, look (-0.71, 0.71)", text);
            Assert.Contains("layer 1: weights 0/1, playing Float True", text);
        }

        [Fact]
        public void GraphVariableSetByNameIsSplitAndComposedAgain()
        {
            var text = Run("graphvariables");
            // The colour set by name comes back as its four channels, and composing it again with
            // alpha 0.5 gives the dimmed colour.
            Assert.Contains("colour RGBA(1.000, 0.500, 0.250, 1.000); channels 1 0.5 0.25 1; dimmed RGBA(1.000, 0.500, 0.250, 0.500)", text);
        }

        [Fact]
        public void GatherLogWithoutAnItemCountFailsInsteadOfHoldingTheGraph()
        {
            Boot.Start(null, null);
            var item = ScriptableObject.CreateInstance<Opsive.UltimateInventorySystem.Core.ItemDefinition>();
            // The graph holds one WriteLog_GatherCollect task whose ItemCount reads the
            // blackboard's "Count", starting at 1.
            var owner = Graphs.Start(new GameObject("Bush"), new object[] { "Count", 1 }, new WriteLog_GatherCollect { ItemID = item, ItemCount = Graphs.Var<int>("Count") });
            PlayerLoopRunner.RunFrames(2);
            // The graph must not still be running two frames after it starts.
            Assert.False(owner.isRunning);
            // With Count at 0 and the graph restarted, it must stop again within two frames
            // instead of waiting.
            owner.blackboard.SetVariableValue("Count", 0);
            owner.StartBehaviour();
            PlayerLoopRunner.RunFrames(2);
            Assert.False(owner.isRunning);
        }
        [Fact]
        public void WeaveNodesAreChosenNearestFirstSkippingTheVisitedOnesWhileTheOldestGivesWay()
        {
            Boot.Start(null, null);
            var selector = new GameObject("Nodes").AddComponent<WeaveAroundNodeSelector>();
            // Nodes between 1 and 5 units away and within 90 degrees are accepted, and a start
            // probability of 100 always begins weaving.
            Rows.Set(selector, "_maxDistance", 5f);
            Rows.Set(selector, "_minDistance", 1f);
            Rows.Set(selector, "_maxAngle", 90f);
            Rows.Set(selector, "_startProbability", 100f);
            foreach (var x in new[] { 2, 3 })
            {
                var node = new GameObject("Node" + x).AddComponent<WeaveAroundNode>();
                node.transform.SetParent(selector.transform);
                node.transform.position = new Vector3(x, 0);
            }
            // Disabling and enabling again runs the selector's Unity enable handling once the
            // child nodes at x = 2 and x = 3 exist.
            selector.enabled = false;
            selector.enabled = true;
            var mover = new GameObject("Mover").AddComponent<WeaveAroundMover>();
            // A one-slot visited list remembers only the latest node, so the oldest entry gives
            // way.
            Rows.Set(mover, "_visitedNodes", new WeaveAroundNode[1]);
            mover.SetWeaveAroundNodeSelector(selector);
            // A straight two-point path from the origin to (10, 0).
            var path = Pathfinding.ABPath.Construct(Vector3.zero, new Vector3(10, 0));
            path.path.Add(new Pathfinding.PointNode(Vector3.zero));
            path.path.Add(new Pathfinding.PointNode(new Vector3(10, 0)));
            // A node under no selector, used as every output's starting value.
            var none = new GameObject("None").AddComponent<WeaveAroundNode>();
            var owner = Graphs.Start(mover.gameObject, new object[] { "Path", path, "A", none, "B", none, "C", none },
                new SelectWeaveNode { _path = Graphs.Var<Pathfinding.Path>("Path"), _selectedNode = Graphs.Var<WeaveAroundNode>("A") },
                new SelectWeaveNode { _path = Graphs.Var<Pathfinding.Path>("Path"), _selectedNode = Graphs.Var<WeaveAroundNode>("B") },
                new SelectWeaveNode { _path = Graphs.Var<Pathfinding.Path>("Path"), _selectedNode = Graphs.Var<WeaveAroundNode>("C") });
            PlayerLoopRunner.RunFrames(1);
            // The first select takes Node2 as the nearest. The second skips the visited Node2 and
            // takes Node3. The third may take Node2 again, because Node3 has replaced it in the
            // single visited slot.
            Assert.Equal("Node2 Node3 Node2", $"{owner.Get<WeaveAroundNode>("A").name} {owner.Get<WeaveAroundNode>("B").name} {owner.Get<WeaveAroundNode>("C").name}");
        }
    }
}
