// A water-cloud platform's states. Boarding sinks it (after the stepping time the water depth deepens
// until it counts as sunk), leaving lets it rise (back to roaming once the depth nears the surface), and a push while the
// player stands on an idle cloud is noticed by the physics step and settles back to idle.
using System.Collections.Generic;
using System.IO;
using Pathfinding;
using TalviNex.EntityEnvironmentVFX.ShaderController.Buffer;
using TalviNex.Interaction;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds a water-cloud platform with seven state entries and walks it through boarding,
    /// leaving and being pushed, printing state, depth and freeze after each step. Each state's
    /// start event appends its name to States, so the last line lists the order in which the states
    /// were entered. Setup clears States, and its boot callback creates the player and the cloud.
    /// Cloud and Depth are static, set there, and read by Now and Run. The cloud stays inactive
    /// while Build adds its components, so they initialise with their fields already set.
    /// </summary>
    public static class WaterCloudJob
    {
        public static readonly List<string> States = new List<string>();
        public static InteractableWaterPlatformArea Cloud;
        public static WaterDepthBuffer Depth;

        public static void Setup()
        {
            States.Clear();
            CameraJob.Rig();
            Boot.Start("Lake", _ =>
            {
                var player = new GameObject("Player") { tag = "Player" };
                player.AddComponent<ObjectParent>();
                player.AddComponent<StatusEffectHandler>();
                var go = new GameObject("Cloud");
                go.SetActive(false);
                Cloud = Build(go);
                Depth = go.GetComponentInChildren<WaterDepthBuffer>(true);
                go.SetActive(true);
            });
        }

        /// <summary>A water-cloud platform on <paramref name="go"/>: its body, depth and surface buffers, path mover and states.</summary>
        public static InteractableWaterPlatformArea Build(GameObject go)
        {
            var body = go.AddComponent<Rigidbody2D>();
            go.AddComponent<PlayerSwimmingStateChanger>();
            var depth = UIJobs.Child(go, "Depth").AddComponent<WaterDepthBuffer>();
            var mover = UIJobs.Child(go, "Mover");
            var path = UIJobs.Add<PlatformAreaAStarPathMover>(mover, "_rootTransform", go.transform, "_seeker", mover.AddComponent<Seeker>());
            // The flags are freeze, moving, sinking and can-interact. Occupy, Sinking, Rising and
            // Sank freeze the body, only Roaming moves, and Pushed neither moves nor allows
            // interaction.
            object State(string name, bool freeze, bool moving, bool sinking, bool interact)
            {
                var start = new UnityEvent();
                start.AddListener(() => States.Add(name));
                // The end event is an empty UnityEvent rather than null.
                return Rows.Make<WaterPlatformAreaStateInformation>("IsFreeze", freeze, "IsMoving", moving, "IsSinking", sinking, "CanInteract", interact, "OnStateStart", start, "OnStateEnd", new UnityEvent());
            }
            return UIJobs.Add<InteractableWaterPlatformArea>(go, "_roamingStateInformation", State("Roaming", false, true, false, true),
                "_idleStateInformation", State("Idle", false, false, false, true), "_occupyStateInformation", State("Occupy", true, false, false, false),
                "_sinkingStateInformation", State("Sinking", true, false, true, false), "_risingStateInformation", State("Rising", true, false, false, false),
                "_sankStateInformation", State("Sank", true, false, true, false), "_pushedStateInformation", State("Pushed", false, false, false, false),
                "_rigidbody2D", body, "_waterDepthBuffer", depth, "_waterSurfaceBuffer", UIJobs.Child(go, "Surface").AddComponent<SpriteRenderer>(),
                "_interactable", UIJobs.Child(go, "Interactable").AddComponent<Interactable>(), "PlatformAreaAStarPathMover", path);
        }

        /// <summary>
        /// FreezePosition covers both X and Y, so HasFlag reports frozen only when both axes are
        /// frozen.
        /// </summary>
        static string Now() => $"{Cloud.CurrentState} (depth {Depth.Depth:0.00}, frozen {Cloud.GetComponent<Rigidbody2D>().constraints.HasFlag(RigidbodyConstraints2D.FreezePosition)})";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // The depth starts at -2 before any state change.
            Depth.Depth = -2f;
            output.WriteLine($"start: {Now()}");
            // Roaming, then Idle, then Sinking are requested in turn; these are attempts, and a
            // refused change leaves the current state.
            Cloud.TryChangeWaterPlatformAreaStateToRoaming();
            Cloud.TryChangeWaterPlatformAreaStateToIdle();
            Cloud.TryChangeWaterPlatformAreaStateToSinking();
            PlayerLoopRunner.RunSeconds(2.5f);
            output.WriteLine($"boarded, 2.5 s: {Now()}");
            // After this the cloud has sunk for 6.5 s in total, 2.5 s plus 4 s.
            PlayerLoopRunner.RunSeconds(4f);
            output.WriteLine($"6.5 s: {Now()}");
            Cloud.TryChangeWaterPlatformAreaStateToRising();
            // Three frames show the first step of Rising; the next 0.3 s and 1 s show the depth
            // coming back toward the surface.
            PlayerLoopRunner.RunFrames(3);
            output.WriteLine($"left, 3 frames: {Now()}");
            PlayerLoopRunner.RunSeconds(0.3f);
            output.WriteLine($"0.3 s: {Now()}");
            PlayerLoopRunner.RunSeconds(1f);
            output.WriteLine($"1 s: {Now()}");
            Cloud.TryChangeWaterPlatformAreaStateToIdle();
            // With the player marked as standing on an idle cloud, the body is moved 0.5 along x,
            // and four frames let the physics step notice the push and settle back.
            Cloud.SetIsPlayerEnter(true);
            var body = Cloud.GetComponent<Rigidbody2D>();
            body.position += new Vector2(0.5f, 0);
            PlayerLoopRunner.RunFrames(4);
            output.WriteLine($"pushed while standing on it, then at rest: {Now()}; states {string.Join(" > ", States)}");
            return 0;
        }
    }
}
