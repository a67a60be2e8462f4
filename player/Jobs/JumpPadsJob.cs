// Jump pads and teleport gates. A pad sends the jumper its jump (to the pad's destination
// when the condition holds, else a hop in place) and unlocks when the jumper lands; a teleport gate entered by the
// player pauses input, moves the player to its destination and lets the destination gate be entered again after.
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using TalviNex.Core.Action.Jump;
using TalviNex.Puzzles.Common;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Player
{
    public static class JumpPadsJob
    {
        /// <summary>
        /// The scene that Start boots, with Build as its setup callback.
        /// </summary>
        public const string Scene = "RainbowRidge";
        /// <summary>
        /// Shares BalloonJob's log, which Jump empties through BalloonJob.Flush.
        /// </summary>
        static readonly List<string> Log = BalloonJob.Log;
        /// <summary>
        /// Created in Start before Boot, because Build hands it to the pad's condition checker.
        /// </summary>
        public static StatusEffectDefinition Feather;
        public static GameObject Ellie;
        public static JumpPad Pad;

        /// <summary>
        /// Builds a trigger collider at `position` whose teleport action sends its instigator to
        /// `destination`; the gate holds that action.
        /// </summary>
        static TeleportGate Gate(string name, Vector3 position, Transform destination)
        {
            var go = new GameObject(name, typeof(BoxCollider2D));
            go.transform.position = position;
            go.GetComponent<BoxCollider2D>().isTrigger = true;
            var action = go.AddComponent<TeleportToPositionAction>();
            Rows.Set(action, "_teleportInstigator", true);
            Rows.Set(action, "_destinationTransform", destination);
            var gate = go.AddComponent<TeleportGate>();
            Rows.Set(gate, "_teleportToPositionAction", action);
            return gate;
        }

        public static void Build()
        {
            Ellie = TalviNex.Player.Setup.Player("Ellie", typeof(Rigidbody2D), typeof(BoxCollider2D));
            // Run finds this handler through GetComponentInChildren when applying the potion.
            new GameObject("Effects", typeof(StatusEffectHandler)).transform.SetParent(Ellie.transform, false);
            var receiver = new GameObject("Jumper", typeof(JumpDataReceiver)).GetComponent<JumpDataReceiver>();
            receiver.transform.SetParent(Ellie.transform, false);
            // The player's jump as its graph plays it: launch, fly the arc to the destination, land.
            receiver.OnStartJump += () =>
            {
                // The ready callback comes first. The finish callback runs only in the tween's
                // OnComplete, so anything waiting on the landing waits for the whole arc.
                Log.Add($"jump to {receiver.Destination} (power {receiver.JumpPower}, {receiver.Duration}s)");
                receiver.InvokeReadyCallback();
                Ellie.transform.DOJump(receiver.Destination, receiver.JumpPower, 1, receiver.Duration).SetEase(receiver.EasingCurve).OnComplete(receiver.InvokeFinishCallback);
            };

            var pad = new GameObject("JumpPad");
            // The pad stands at (2, 0, 0) and its landing 6 units above, so a successful jump
            // heads for (2, 6, 0).
            pad.transform.position = new Vector3(2, 0, 0);
            var destination = new GameObject("Landing") { tag = "JumpDestination" }.transform;
            destination.SetParent(pad.transform, false);
            destination.localPosition = new Vector3(0, 6, 0);
            var checker = pad.AddComponent<JumpConditionCheckerByStatusEffect>();
            Rows.Set(checker, "_possibleStatusEffect", Feather);
            Pad = pad.AddComponent<JumpPad>();
            Rows.Set(Pad, "Destination", destination);
            Rows.Set(Pad, "BodyAnimator", new GameObject("PadBody", typeof(Animator)).GetComponent<Animator>());
            Rows.Set(Pad, "_conditionChecker", checker);
            // A successful jump has power 3 over 1 s; a failed one is a 0.5 hop over 0.3 s.
            Rows.Set(Pad, "_successJumpPower", 3f);
            Rows.Set(Pad, "_successDuration", 1f);
            Rows.Set(Pad, "_failureJumpPower", 0.5f);
            Rows.Set(Pad, "_failureDuration", 0.3f);
            // Since C# 5 each foreach iteration has its own `e`, so every listener logs its own
            // event name.
            foreach (var e in new[] { "OnJumpStarted", "OnJumpSuccessed", "OnJumpFailed" })
                ((UnityEvent)Setup.Get(Pad, e)).AddListener(() => Log.Add(e));

            var east = new GameObject("EastExit").transform;
            east.position = new Vector3(40, 3, 0);
            var west = new GameObject("WestExit").transform;
            west.position = new Vector3(-10, 0, 0);
            // GateWest at (-12, 0) leads to EastExit at (40, 3), and GateEast at (42, 3) leads to
            // WestExit at (-10, 0); each exit lies 2 units from the far gate.
            var gateWest = Gate("GateWest", new Vector3(-12, 0, 0), east);
            var gateEast = Gate("GateEast", new Vector3(42, 3, 0), west);
            // Each gate names the other as its destination gate, which makes the pair two-way.
            Rows.Set(gateWest, "_destinationTeleportGate", gateEast);
            Rows.Set(gateEast, "_destinationTeleportGate", gateWest);

            // A timeline gate: its enter and exit timelines play the passage (the exit one lasts 3 s) while input is paused.
            var cave = new GameObject("CaveMouth", typeof(BoxCollider2D));
            cave.GetComponent<BoxCollider2D>().isTrigger = true;
            var timelineGate = cave.AddComponent<TimelineGate>();
            Rows.Set(timelineGate, "_enterPlayableDirector", new GameObject("EnterTimeline").AddComponent<UnityEngine.Playables.PlayableDirector>());
            var exit = new GameObject("ExitTimeline").AddComponent<UnityEngine.Playables.PlayableDirector>();
            // A 3 s exit timeline, for which Run checks 1 s in and then 3 s later.
            exit.duration = 3;
            Rows.Set(timelineGate, "_exitPlayableDirector", exit);
            Rows.Set(timelineGate, "_virtualCameraSequencePlayer", new GameObject("CaveCameras").AddComponent<TalviNex.Cinemachine.VirtualCamera.VirtualCameraSequencePlayer>());
        }

        public static void Start()
        {
            // The log is cleared first so earlier entries don't show in the first Jump line.
            Log.Clear();
            Feather = Rows.Asset<ForceSleepShieldStatusEffectDefinition>("FeatherPotion");
            Boot.Start(Scene, s => Build());
            // Two frames let the scene and the objects made in Build start before the first jump.
            PlayerLoopRunner.RunFrames(2);
        }

        public static string Jump()
        {
            Pad.TryJump(Ellie, "Jump");
            // Two seconds cover both the 1 s successful jump and the 0.3 s hop.
            PlayerLoopRunner.RunSeconds(2);
            return $"{BalloonJob.Flush()}; Ellie at {Ellie.transform.position}, landing marker {(Pad.Destination.gameObject.activeSelf ? "shown" : "hidden")}";
        }

        public static string Enter(string gate)
        {
            // Calls the gate's trigger handler directly with Ellie's collider, in place of a
            // physics contact.
            GameObject.Find(gate).SendMessage("OnTriggerEnter2D", Ellie.GetComponent<Collider2D>());
            // Input is read once right after entering and again 2 s later.
            var during = $"input paused {PauseController.IsInputPaused}";
            PlayerLoopRunner.RunSeconds(2);
            return $"{during}; Ellie at {Ellie.transform.position}, input paused {PauseController.IsInputPaused}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Start();
            output.WriteLine($"jump without the feather potion: {Jump()}");
            // The potion lasts 60 s, longer than everything after it in Run.
            Ellie.GetComponentInChildren<StatusEffectHandler>().Apply(Feather, StatusEffect.GiverType.Potion, null, 60f, null);
            output.WriteLine($"jump with it: {Jump()}");
            output.WriteLine($"into GateWest: {Enter("GateWest")}");
            // Entering GateEast after GateWest goes back the other way.
            output.WriteLine($"into GateEast: {Enter("GateEast")}");
            // The cave is entered through a direct trigger call, like the gates.
            GameObject.Find("CaveMouth").SendMessage("OnTriggerEnter2D", Ellie.GetComponent<Collider2D>());
            PlayerLoopRunner.RunSeconds(1);
            var exit = GameObject.Find("ExitTimeline").GetComponent<UnityEngine.Playables.PlayableDirector>();
            output.WriteLine($"into CaveMouth, 1 s on: input paused {PauseController.IsInputPaused}, exit timeline {exit.state}");
            PlayerLoopRunner.RunSeconds(3);
            output.WriteLine($"3 s later: input paused {PauseController.IsInputPaused}");
            return 0;
        }
    }
}
