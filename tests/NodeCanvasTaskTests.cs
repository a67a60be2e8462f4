using System.IO;
using TalviNex.Player;
using UnityEngine;
using Xunit;

namespace TalviNex.Tests
{
    public class NodeCanvasTaskTests
    {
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
            Assert.Contains("start signal from Baker at 1000/1/1 08:00:00; state ScheduleAction, playing Knead True, look x 1", text);
            Assert.Contains("08:29:02: state ScheduleAction", text);
            Assert.Contains("18:41:03: running False, closing 18:05:00", text);
        }

        [Fact]
        public void MovementFollowsThePathThenWalksHome()
        {
            var text = Run("movement");
            Assert.Contains("path to (3.00, 4.00, 0.00): 2 points; state MoveToPath", text);
            Assert.Contains("after 0.5 s: at (1.56, 2.08), looking (0.60, 0.80, 0.00)", text);
            Assert.Contains("reached (3.00, 4.00); state MoveToGoalPosition", text);
            Assert.Contains("home at (1.08, 0.15), playing Walk", text);
        }

        [Fact]
        public void ARestartedMoveRunsOneMover()
        {
            MovementJob.Setup(new Vector3(1, 0));
            var body = MovementJob.Owner.GetComponent<Rigidbody2D>();
            PlayerLoopRunner.RunUntil(() => MovementJob.Owner.currentRootStateName == "MoveToGoalPosition");
            MovementJob.Owner.TriggerState("MoveToGoalPosition");
            var start = body.position;
            PlayerLoopRunner.RunSeconds(0.4f);
            Assert.InRange(Vector2.Distance(start, body.position), 1.6f, 2.4f);
        }

        [Fact]
        public void NoiseIsHeardWithinRangeWithPowerFallingOffWithDistance()
        {
            var text = Run("noise");
            Assert.Contains("before the first step: Slime: state Idle, heard ''", text);
            Assert.Contains("Slime: state done, heard 'Fox' power 0.28 from (3.00, -2.00, 0.00), angle -33.69", text);
            Assert.Contains("Golem: state Idle, heard ''", text);
        }
    }
}
