// Spot tasks: a graph on the meadow's spot selector takes a free spot (GetSelectableSpot, OccupySpot), so
// the spawner's two spawns go to the other spots; the spawner's success hands its results to a graph that breaks them
// into the spawned objects; freeing the graph's spot (ReleaseSpot), moving a spawn there (ChangeSpawnedSpot) and a
// spawn freeing its own spot (ReleaseSpot with ReleaseThisSpawnedSpot).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using TalviNex.NodeCanvas;
using UnityEngine;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    /// <summary>
    /// Runs spot node tasks as small state-machine graphs on RespawnJob's spawner and spot
    /// selector, and prints which spots are taken after each one.
    /// </summary>
    public static class SpawnSpotsJob
    {
        public static SpotSelector Spots;
        public static FSMOwner Taker, Results;

        public static void Setup()
        {
            RespawnJob.Setup();
            Spots = Object.FindObjectOfType<SpotSelector>();
            // Results starts with an empty results container and an empty Spawned list, so both
            // blackboard variables exist before any spawn writes to them.
            Results = Start(new GameObject("SpawnResults"), new object[] { "Results", new SpawnResultsContainer(new SpawnResult[0]), "Spawned", new List<GameObject>() }, Fsm());
            // Each successful spawn overwrites Results and starts a new BreakSpawnResultContainer
            // graph on the same object. Spawned is then filled from the last spawn's results.
            RespawnJob.Spawner.OnSpawnSucceded.AddListener(results =>
            {
                Results.blackboard.SetVariableValue("Results", results);
                Start(Results.gameObject, new object[0], Fsm(new BreakSpawnResultContainer { SpawnResultsContainer = Var<SpawnResultsContainer>("Results"), SpawnedObjects = Var<List<GameObject>>("Spawned") }));
            });
        }

        public static string Taken() => string.Join(", ", Spots.GetComponentsInChildren<SelectableSpot>().Select(s => $"{s.name} {(s.IsOccupied ? "taken" : "free")}"));

        /// <summary>
        /// Counts only objects whose names end in "(Clone)". They are sorted by x, so index 0 and
        /// index 1 are taken left to right.
        /// </summary>
        static NewSpawnedObject[] Spawned() => Object.FindObjectsOfType<NewSpawnedObject>().Where(o => o.name.EndsWith("(Clone)")).OrderBy(o => o.transform.position.x).ToArray();

        static string Where() => string.Join(", ", Spawned().Select(o => $"{o.name} at spot {o.SpotIndex}"));

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // Seeds Unity's random generator from args[0], or 1 if there is no argument. A
            // non-numeric argument makes int.Parse throw.
            Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 1);
            // "Spot" starts as the first child spot. GetSelectableSpot writes its chosen spot into
            // that variable, and OccupySpot then takes it and writes its position into "Position".
            Taker = Start(Spots.gameObject, new object[] { "Spot", Spots.GetComponentInChildren<SelectableSpot>(), "Position", Vector3.zero },
                new GetSelectableSpot { SelectableSpot = Var<SelectableSpot>("Spot") },
                new OccupySpot { SelectableSpot = Var<SelectableSpot>("Spot"), SpotPosition = Var<Vector3>("Position") });
            PlayerLoopRunner.RunFrames(2);
            var taken = Taker.Get<SelectableSpot>("Spot");
            output.WriteLine($"graph took {taken.name} at {Taker.Get<Vector3>("Position")}: {Taken()}");
            // Runs three spawn tries with two frames after each, so each success's results graph
            // runs before the next try.
            for (int i = 0; i < 3; i++) { RespawnJob.Spawner.TrySpawn(true); PlayerLoopRunner.RunFrames(2); }
            output.WriteLine($"three tries: {Where()}; {Taken()}; results broken into {Results.Get<List<GameObject>>("Spawned").Count} object(s) of the last spawn");
            Start(Spots.gameObject, new object[0], Fsm(new ReleaseSpot { SpotSelector = Spots, ReleaseThisSpawnedSpot = false, SelectableSpot = Var<SelectableSpot>("Spot") }));
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"graph released {taken.name}: {Taken()}");
            // The leftmost spawn is moved into the spot that the graph just released.
            var first = Spawned()[0];
            Start(RespawnJob.Spawner.gameObject, new object[] { "Spawn", first, "Destination", taken },
                new ChangeSpawnedSpot { SpawnedObject = Var<NewSpawnedObject>("Spawn"), DestinationSpot = Var<SelectableSpot>("Destination") });
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"spawn moved to {taken.name}: {Where()}; {Taken()}");
            // Despite the name, this is the second spawn from the left. Its ReleaseSpot graph sets
            // ReleaseThisSpawnedSpot and gives no spot variable.
            var last = Spawned()[1];
            Start(last.gameObject, new object[0], Fsm(new ReleaseSpot { SpotSelector = Spots, ReleaseThisSpawnedSpot = true }));
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"{last.name} released its own spot: {Taken()}");
            return 0;
        }
    }
}
