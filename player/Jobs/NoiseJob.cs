// Creature perception: a fox's FSM makes a footstep noise each second through the NoiseManager; the
// listeners in hearing range hear it (power falling off with distance) and their FSMs turn towards it.
using System.IO;
using NodeCanvas.StateMachines;
using TalviNex.Creature;
using TalviNex.NodeCanvas;
using UnityEngine;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    public static class NoiseJob
    {
        /// <summary>
        /// Near and Far keep the two listeners' FSM owners so that Run can read their blackboard
        /// values after the frames have run.
        /// </summary>
        public static FSMOwner Near, Far;

        public static void Setup()
        {
            Boot.Start(null, null);
            // The fox at (3, 0) is √(3² + 2²) = √13 ≈ 3.61 from Near at (0, 2) and 7 from Far at
            // (10, 0), so the two listeners test different distances from one noise source.
            Near = Listener("Slime", new Vector3(0, 2));
            Far = Listener("Golem", new Vector3(10, 0));
            var fox = new GameObject("Fox");
            // Run prints the Kind that each listener saved, so the fox is given an entity kind ID
            // here.
            fox.AddComponent<EntityKindIdentifier>().SetID("Fox");
            fox.transform.position = new Vector3(3, 0);
            // With repeatStateActions set, the single action state runs its noise action every
            // frame it stays active, not just once on entry. The cast relies on Fsm making the
            // start state an ActionState.
            var steps = Fsm(new GenerateNoisePerSecond { Second = 1, Tag = "Footstep", PositionTransform = fox.transform });
            ((ActionState)steps.startState).repeatStateActions = true;
            Start(fox, new object[0], steps);
        }

        static FSMOwner Listener(string name, Vector3 position)
        {
            var listener = new GameObject(name, typeof(NoiseListener));
            listener.transform.position = position;
            // The name/value pairs declare the blackboard variables Kind, Power, Direction and
            // Angle with their defaults. These defaults are what Heard shows for a listener that
            // has saved nothing.
            return Start(listener, new object[] { "Kind", "", "Power", 0f, "Direction", Vector3.zero, "Angle", 0f }, null,
                new CheckNoiseHasHeard { SaveEntityKind = Var<string>("Kind"), SavePower = Var<float>("Power"), SaveDirection = Var<Vector3>("Direction") },
                new GetDirectionToAngle { Direction = Var<Vector2>("Direction"), SaveAs = Var<float>("Angle") });
        }

        /// <summary>
        /// A null current root state name prints as "done", so a listener whose FSM has left every
        /// state still gives a line.
        /// </summary>
        static string Heard(FSMOwner o) => $"{o.name}: state {o.currentRootStateName ?? "done"}, heard '{o.Get<string>("Kind")}' power {o.Get<float>("Power"):0.00} from {o.Get<Vector3>("Direction")}, angle {o.Get<float>("Angle")}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // Half a second is shorter than the action's one-second interval, and the printed
            // label counts this moment as before the first footstep.
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine("before the first step: " + Heard(Near));
            // After another second, 1.5 s have passed in total, which covers one full footstep
            // interval.
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine(Heard(Near));
            output.WriteLine(Heard(Far));
            return 0;
        }
    }
}
