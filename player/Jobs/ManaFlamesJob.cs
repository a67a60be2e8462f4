// Mana flames: snapped into both torches they reveal the wall writing and the interactable behind the
// barrier; snapped into paired magic circles they light the circles, and once every circle of the puzzle is lit its
// cables get the signal and the gates open under the puzzle camera. Lit torches, circles and solved puzzles are saved
// with the scene and restored on re-entry without replaying.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cinemachine;
using TalviNex.Grabbing;
using TalviNex.Interaction;
using TalviNex.Puzzles.StarSeaCave;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds a shrine with two torches and a pair of bubble circles that feed a cable and a gate,
    /// snaps flames into them one at a time, and prints the logged events and the door, cable and
    /// gate state, including after re-entering the scene.
    /// </summary>
    public static class ManaFlamesJob
    {
        public const string Scene = "StarSeaCaveShrine";
        /// <summary>
        /// Shares BalloonJob's list, so BalloonJob.Flush returns the events logged here.
        /// </summary>
        static readonly List<string> Log = BalloonJob.Log;

        /// <summary>
        /// Reads a UnityEvent field by name and logs "&lt;object name&gt; &lt;text&gt;" each time
        /// it fires; T must match the event's argument type, or the cast throws.
        /// </summary>
        static void On<T>(object target, string field, string text) where T : Object =>
            ((UnityEvent<T>)TalviNex.Player.Setup.Get(target, field)).AddListener(x => Log.Add($"{x.name} {text}"));

        /// <summary>
        /// Each snapper sits on its own child object with a BoxCollider2D under the given parent.
        /// </summary>
        static GrabbableObjectSnapper Snapper(Transform parent)
        {
            var go = new GameObject("FlameSnapper", typeof(BoxCollider2D));
            go.transform.SetParent(parent, false);
            return go.AddComponent<GrabbableObjectSnapper>();
        }

        /// <summary>
        /// A group holding a single wall object named after the group.
        /// </summary>
        static DisappearGroup Barrier(string name, Transform parent) =>
            BalloonJob.Add<DisappearGroup>(name, parent, "_disappearObjects", new object[] { BalloonJob.Add<DisappearObject>(name + "Wall", parent) });

        static void Torches(Transform root, List<Object> savables)
        {
            // Each torch gets its own snapper, dark barrier and saver; the savers and the manager
            // go into savables, which the scene's AutoSaveApplier receives.
            var manager = BalloonJob.Add<ManaFlameTorchPuzzleManager>("TorchPuzzle", root);
            var torches = new[] { "TorchLeft", "TorchRight" }.Select(name =>
            {
                var torch = BalloonJob.Add<ManaFlameTorch>(name, root, "_manaFlameSnapper", Snapper(root), "_disappearGroup", Barrier(name + "Dark", root));
                On<ManaFlameTorch>(torch, "_onTurnOnByManaFlameComplete", "lit");
                On<ManaFlameTorch>(torch, "_onLoadTurnOnCompletedManaFlame", "loaded lit");
                var saver = torch.gameObject.AddComponent<ManaFlameTorchSaver>();
                Rows.Set(saver, "_manaFlameTorch", torch);
                savables.Add(saver);
                return torch;
            }).ToArray();
            var door = new GameObject("ShrineDoor", typeof(Interactable));
            door.transform.SetParent(root, false);
            // The door starts inactive; State finds it with inactive objects included and reports
            // it shown only once it is active.
            door.SetActive(false);
            Rows.Set(manager, "_manaFlameTorches", torches);
            Rows.Set(manager, "_interactable", door.GetComponent<Interactable>());
            Rows.Set(manager, "_disappearGroup", Barrier("ShrineBarrier", root));
            // The wall writing hangs under the puzzle manager's object.
            BalloonJob.Add<WallDrawing>("Writing", manager.transform);
            On<ManaFlameTorchPuzzleManager>(manager, "_onPuzzleSolved", "solved");
            On<ManaFlameTorchPuzzleManager>(manager, "_onLoadSolvedPuzzle", "loaded solved");
            savables.Add(manager);
        }

        static BubbleCircle Circle(string name, Transform root)
        {
            // Each circle gets its own snapper, veil, enter pad and an arrow animator inside the
            // nested ArrowVisualComponents value.
            var circle = BalloonJob.Add<BubbleCircle>(name, root, "_manaFlamePartSnapper", Snapper(root), "_disappearGroup", Barrier(name + "Veil", root),
                "_enterTrigger", new GameObject(name + "Pad").AddComponent<BoxCollider2D>(),
                "_arrowVisualComponents", Rows.Make(Rows.Nested(typeof(BubbleCircleBase), "ArrowVisualComponents"), "_animator", new GameObject(name + "Arrow").AddComponent<Animator>()));
            On<BubbleCircleBase>(circle, "_onTurnOnByManaFlameBegin", "lit");
            On<BubbleCircleBase>(circle, "_onLoadTurnOnCompletedManaFlame", "loaded lit");
            return circle;
        }

        static void Bubbles(Transform root, List<Object> savables)
        {
            var west = Circle("CircleWest", root);
            var east = Circle("CircleEast", root);
            // Each circle points to the other, which makes them one pair.
            Rows.Set(west, "_oppositeBubbleCircle", east);
            Rows.Set(east, "_oppositeBubbleCircle", west);
            var cable = BalloonJob.Add<SignalCable>("Cable", root, "_signalTransmitters", new object[0]);
            // The gate's obstacle collider is then moved under the object in its _witchBarrier
            // field, both read back from the gate by name.
            var gate = BalloonJob.Add<SignalGate>("CaveGate", root, 2, "_signalTransmitters", new object[0], "_obstacleCollider", new GameObject("GateBlock").AddComponent<BoxCollider2D>());
            ((Component)TalviNex.Player.Setup.Get(gate, "_obstacleCollider")).transform.SetParent(((Component)TalviNex.Player.Setup.Get(gate, "_witchBarrier")).transform, false);
            On<SignalGate>(gate, "_onOpenCompleted", "opened");
            On<SignalGate>(gate, "_onLoadOpenCompleted", "loaded open");
            var gateSaver = gate.gameObject.AddComponent<SignalGateSaver>();
            Rows.Set(gateSaver, "_signalGate", gate);
            savables.Add(gateSaver);
            var info = Rows.Make(Rows.Nested(typeof(BubbleCirclePuzzleManager), "PuzzleInfo"), "_bubbleCircles", new[] { west, east }, "_signalCables", new[] { cable });
            // _puzzleInfos holds the nested PuzzleInfo type, so a typed array of length one is
            // built through Array.CreateInstance rather than an object array.
            var array = System.Array.CreateInstance(info.GetType(), 1);
            array.SetValue(info, 0);
            var manager = BalloonJob.Add<BubbleCirclePuzzleManager>("BubblePuzzle", root, "_puzzleInfos", array, "_signalGates", new[] { gate });
            On<BubbleCirclePuzzleManager>(manager, "_onPuzzleSolved", "solved");
            On<BubbleCirclePuzzleManager>(manager, "_onLoadSolvedPuzzle", "loaded solved");
            // Each circle's saver is added after the puzzle manager, and the manager is placed
            // last in savables.
            foreach (var circle in new[] { west, east })
            {
                var saver = circle.gameObject.AddComponent<BubbleCircleSaver>();
                Rows.Set(saver, "_bubbleCircle", circle);
                savables.Add(saver);
            }
            savables.Add(manager);
        }

        public static void Build()
        {
            // The camera carries a CinemachineBrain for the puzzle camera; Ellie, tagged Player,
            // holds the grabber.
            new GameObject("Main Camera", typeof(Camera), typeof(CinemachineBrain));
            var ellie = new GameObject("Ellie", typeof(Rigidbody2D)) { tag = "Player" };
            BalloonJob.Add<ObjectGrabber>("Hands", ellie.transform);
            var root = new GameObject("Shrine").transform;
            var savables = new List<Object>();
            Torches(root, savables);
            Bubbles(root, savables);
            // The scene's AutoSaveApplier receives every saver and both managers.
            Rows.Set(root.gameObject.AddComponent<AutoSaveApplier>(), "_savables", savables.ToArray());
        }

        public static void Setup()
        {
            BalloonJob.Fresh();
            // Build runs as the scene's setup callback, and two frames let the new components
            // start.
            Boot.Start(Scene, s => Build());
            PlayerLoopRunner.RunFrames(2);
        }

        public static void Snap(string target)
        {
            var go = GameObject.Find(target);
            // A torch supplies its _manaFlameSnapper; any other target must carry a BubbleCircle,
            // whose _manaFlamePartSnapper is used.
            BalloonJob.Snap((GrabbableObjectSnapper)(go.TryGetComponent(out ManaFlameTorch torch)
                ? TalviNex.Player.Setup.Get(torch, "_manaFlameSnapper") : TalviNex.Player.Setup.Get(go.GetComponent<BubbleCircle>(), "_manaFlamePartSnapper")));
        }

        /// <summary>
        /// Door from the ShrineDoor interactable's activeSelf, cable from its animator's
        /// HasSignalOn bool, gate from IsCompleted.
        /// </summary>
        public static string State() =>
            $"door {(Object.FindObjectsOfType<Interactable>(true).Any(i => i.name == "ShrineDoor" && i.gameObject.activeSelf) ? "shown" : "hidden")}, " +
            $"cable {(GameObject.Find("Cable").GetComponentInChildren<Animator>().GetBool("HasSignalOn") ? "on" : "off")}, " +
            $"gate {(GameObject.Find("CaveGate").GetComponent<SignalGate>().IsCompleted ? "open" : "closed")}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // Re-entering before any flame, when nothing is saved as lit, should replay nothing.
            BalloonJob.Reenter(Scene);
            output.WriteLine($"re-entered before any flame: {BalloonJob.Flush()}");
            Snap("TorchLeft");
            output.WriteLine($"flame in TorchLeft: {BalloonJob.Flush()}; {State()}");
            Snap("TorchRight");
            // Two seconds let the torch lighting finish before the state is read; the circles and
            // the gate get five.
            PlayerLoopRunner.RunSeconds(2);
            output.WriteLine($"flame in TorchRight: {BalloonJob.Flush()}; {State()}");
            Snap("CircleWest");
            output.WriteLine($"flame in CircleWest: {BalloonJob.Flush()}; {State()}");
            Snap("CircleEast");
            PlayerLoopRunner.RunSeconds(5);
            output.WriteLine($"flame in CircleEast: {BalloonJob.Flush()}; {State()}");
            // Re-entering after everything is solved should give "loaded" events and the same
            // state, without replaying the lighting.
            BalloonJob.Reenter(Scene);
            output.WriteLine($"re-entered: {BalloonJob.Flush()}; {State()}");
            return 0;
        }
    }
}
