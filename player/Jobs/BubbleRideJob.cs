// The bubble ride: two magic circles lit by mana flames; Ellie steps on the west one and a bubble rises
// from it; she steps into the bubble, which carries her (the game paused meanwhile) along the circle's route to the
// east circle and pops there. A bubble nobody boards pops after its timeout (one standing on the circle gets the next). The special circle (always lit) at the
// shrine's edge sends its bubble up its route, and its gate takes her into the next scene (the bubble, gone with the
// scene it left, never resumes the pause it made).
using System.Collections.Generic;
using System.IO;
using TalviNex.Core.EventTriggerArea;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Splines;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds the bubble-ride test scene (Ellie, two linked circles, the shrine's special circle
    /// and its gate) and plays the scripted ride, printing State after each stage.
    /// </summary>
    public static class BubbleRideJob
    {
        /// <summary>
        /// Boot.Start loads this scene in Start, and State reports it as the active scene until the
        /// gate changes it.
        /// </summary>
        public const string Scene = "StarSeaCaveBubbles";
        /// <summary>
        /// Holds the list that BalloonJob.Log refers to when this class is initialised, so the
        /// conditional-event entries added here come out through BalloonJob.Flush in State.
        /// </summary>
        static readonly List<string> Log = BalloonJob.Log;
        /// <summary>
        /// Looked up by name on every access, so it always returns whichever "Ellie" object exists
        /// at that moment, including after a scene change.
        /// </summary>
        static GameObject Ellie => GameObject.Find("Ellie");

        /// <summary>
        /// Builds the one bubble prefab: a root with BubbleCarrier and Animator, plus a child
        /// platform with a Rigidbody2D and a trigger box; root is assigned inside the Build
        /// callback, so it is non-null only if Build runs the callback before returning.
        /// </summary>
        static GameObject Bubble()
        {
            GameObject root = null;
            PlayerLoopRunner.Build(() =>
            {
                root = new GameObject("Bubble");
                var platform = new GameObject("BubblePlatform", typeof(Rigidbody2D), typeof(BoxCollider2D));
                platform.transform.SetParent(root.transform, false);
                platform.GetComponent<BoxCollider2D>().isTrigger = true;
                // The platform trigger starts disabled; Board sends its stay message only while
                // this collider is enabled, so Ellie cannot board until the bubble turns the
                // trigger on.
                platform.GetComponent<BoxCollider2D>().enabled = false;
                var carrier = root.AddComponent<BubbleCarrier>();
                Rows.Set(carrier, "_movingPlatformArea", platform.AddComponent<MovingPlatformArea>());
                Rows.Set(carrier, "_platformTrigger", platform.GetComponent<BoxCollider2D>());
                Rows.Set(carrier, "_animator", root.AddComponent<Animator>());
                // The snap target is the platform, which is the root's only child, and Bubbles
                // reports child 0's position as the bubble's place.
                Rows.Set(carrier, "_snapPositionTarget", platform.transform);
                PlayerLoopRunner.MakeAsset(root);
            });
            return root;
        }

        /// <summary>
        /// The route holds a single knot at via, and because the container is parented with
        /// worldPositionStays false, the knot sits relative to the circle: west at 0,0 with via 5,3
        /// and east at 10,0 with via -5,3 both point to world 5,3.
        /// </summary>
        static SplineContainer Route(Transform parent, Vector3 via)
        {
            var route = new GameObject("Route").AddComponent<SplineContainer>();
            route.transform.SetParent(parent, false);
            route.Spline = new Spline(new[] { new BezierKnot(new float3(via.x, via.y, via.z)) });
            return route;
        }

        /// <summary>
        /// Adds a circle of type T with no parent and the given extra fields, places it, and gives
        /// it the shared bubble prefab, its own route, a 4 s bubble timeout, an entry pad and an
        /// arrow animator.
        /// </summary>
        static T Circle<T>(string name, Vector3 at, GameObject bubble, Vector3 via, params object[] fields) where T : BubbleCircleBase
        {
            var circle = BalloonJob.Add<T>(name, null, fields);
            circle.transform.position = at;
            Rows.Set(circle, "_bubbleCarrierPrefab", bubble);
            Rows.Set(circle, "_routeSplineContainer", Route(circle.transform, via));
            Rows.Set(circle, "_timeoutDelay", 4f);
            // The pad is a separate, unparented object named after the circle plus "Pad", which is
            // how Step finds it by name.
            Rows.Set(circle, "_enterTrigger", new GameObject(name + "Pad").AddComponent<BoxCollider2D>());
            // The arrow holder is an instance of BubbleCircleBase's nested ArrowVisualComponents
            // type, made through Rows.Nested and given its own Animator.
            Rows.Set(circle, "_arrowVisualComponents", Rows.Make(Rows.Nested(typeof(BubbleCircleBase), "ArrowVisualComponents"), "_animator", new GameObject(name + "Arrow").AddComponent<Animator>()));
            return circle;
        }

        public static void Build()
        {
            // Ellie gets the components the ride uses: a body and a collider for the trigger
            // messages, plus ObjectParent and GateUser.
            var ellie = Setup.Player("Ellie", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(ObjectParent), typeof(GateUser));
            BalloonJob.Add<TalviNex.Grabbing.ObjectGrabber>("Hands", ellie.transform);
            // All three circles spawn copies of this single prefab.
            var bubble = Bubble();
            var west = Circle<BubbleCircle>("CircleWest", new Vector3(0, 0, 0), bubble, new Vector3(5, 3, 0));
            var east = Circle<BubbleCircle>("CircleEast", new Vector3(10, 0, 0), bubble, new Vector3(-5, 3, 0));
            // Each circle names the other as its opposite, so a bubble from either side has a
            // destination circle.
            Rows.Set(west, "_oppositeBubbleCircle", east);
            Rows.Set(east, "_oppositeBubbleCircle", west);
            var gate = new GameObject("ShrineTopGate", typeof(BoxCollider2D)).AddComponent<MonoGate>();
            // The gate leads to the scene at this path, and its game level starts the scene that
            // Start registers a builder for.
            Rows.Set(gate, "_sceneReference", Rows.Make<SceneReference>("_scenePath", "Assets/Scenes/StarSeaCaveShrineTop.unity"));
            Rows.Set(gate, "_gameLevel", Rows.Asset<GameLevel>("StarSeaCaveShrineTop", "_startupScenes", new object[] { "StarSeaCaveShrineTop" }));
            Rows.Set(gate, "_sharedKey", "CaveShrine");
            Rows.Set(gate, "_id", "Bubble");
            // The special circle sits at 0,-10 and its route knot at local 0,5 lies at world 0,-5;
            // it also receives the gate through its "_monoGate" field.
            var special = Circle<SpecialBubbleCircle>("CircleShrine", new Vector3(0, -10, 0), bubble, new Vector3(0, 5, 0), "_monoGate", gate);
            ((UnityEvent<SpecialBubbleCircle>)Setup.Get(special, "_onConditionalEventTriggered")).AddListener(c => Log.Add("conditional event"));
        }

        /// <summary>
        /// Resets BalloonJob's state, registers the gate's target scene, boots this scene with
        /// Build, keeps a gate-usage handler outside the scene, and runs two frames before Run
        /// continues.
        /// </summary>
        public static void Start()
        {
            BalloonJob.Fresh();
            // Registered before boot so that loading the shrine-top scene through the gate creates
            // this exit object at 3,3 for Ellie to arrive at.
            SceneManager.RegisterSceneBuilder("StarSeaCaveShrineTop", s => new GameObject("StarSeaCaveBubbles_StarSeaCaveShrineTop_Exit").transform.position = new Vector3(3, 3, 0));
            Boot.Start(Scene, s => Build());
            // The gates' usage record the game keeps across scenes.
            Object.DontDestroyOnLoad(new GameObject("GateUsage", typeof(GateUsageDataHandler)));
            PlayerLoopRunner.RunFrames(2);
        }

        /// <summary>
        /// Fakes the physics trigger by sending the pad the enter or exit message with Ellie's
        /// collider; if either object cannot be found by name, the call throws.
        /// </summary>
        static void Step(string pad, bool on) =>
            GameObject.Find(pad).SendMessage(on ? "OnTriggerEnter2D" : "OnTriggerExit2D", Ellie.GetComponent<Collider2D>());

        /// <summary>
        /// Lists each bubble's platform position to one decimal, for example "5.0,3.0", separated
        /// by spaces, or "none" when no BubbleCarrier exists.
        /// </summary>
        static string Bubbles()
        {
            var list = new List<string>();
            foreach (var b in Object.FindObjectsOfType<BubbleCarrier>()) { var p = b.transform.GetChild(0).position; list.Add($"{p.x:0.0},{p.y:0.0}"); }
            return list.Count == 0 ? "none" : string.Join(" ", list);
        }

        /// <summary>
        /// Reading State also flushes the shared log, so each printed line shows only the entries
        /// logged since the previous call.
        /// </summary>
        public static string State() => $"{BalloonJob.Flush()}; Ellie at {Ellie.transform.position.x:0.0},{Ellie.transform.position.y:0.0}, bubbles {Bubbles()}, paused {PauseController.IsGameTimePaused}, scene {SceneManager.GetActiveScene().name}";

        /// <summary>What the physics engine reports while Ellie stands in a bubble whose trigger is on.</summary>
        public static void Board()
        {
            // Takes the MovingPlatformArea nearest Ellie; First throws if no bubble platform
            // exists at all.
            var platform = System.Linq.Enumerable.First(System.Linq.Enumerable.OrderBy(Object.FindObjectsOfType<MovingPlatformArea>(),
                p => Vector2.Distance(p.transform.position, Ellie.transform.position)));
            if (platform.GetComponent<Collider2D>().enabled) platform.SendMessage("OnTriggerStay2D", Ellie.GetComponent<Collider2D>());
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Start();
            // Snaps a mana-flame part into each ordinary circle's snapper; the special circle gets
            // none.
            foreach (var circle in new[] { "CircleWest", "CircleEast" })
                BalloonJob.Snap((TalviNex.Grabbing.GrabbableObjectSnapper)Setup.Get(GameObject.Find(circle).GetComponent<BubbleCircle>(), "_manaFlamePartSnapper"));
            PlayerLoopRunner.RunSeconds(2);
            // Two seconds after the flames are placed, Ellie steps onto the west pad, and one more
            // second gives the bubble time to rise.
            Step("CircleWestPad", true);
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine($"flames in both circles, Ellie on the west one: {State()}");
            // Boarding happens before she leaves the pad, so the bubble already holds her when the
            // exit message arrives.
            Board();
            Step("CircleWestPad", false);
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine($"she steps into the bubble, 1 s: {State()}");
            // Five more seconds bring the ride to 6 s in total, long enough to reach the east
            // circle at the route's end.
            PlayerLoopRunner.RunSeconds(5);
            output.WriteLine($"6 s: {State()}");
            // Ellie is moved back to the west circle's position by hand before stepping on again.
            Ellie.transform.position = new Vector3(0, 0, 0);
            Step("CircleWestPad", true);
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine($"back on the west circle: {State()}");
            Step("CircleWestPad", false);
            // Five seconds exceed the 4 s timeout, so this shows a bubble that was never boarded.
            PlayerLoopRunner.RunSeconds(5);
            output.WriteLine($"she steps off, 5 s: {State()}");
            // Ellie is moved to the special circle, then steps on, boards its bubble and steps
            // off, mirroring the west-circle sequence.
            Ellie.transform.position = new Vector3(0, -10, 0);
            Step("CircleShrinePad", true);
            PlayerLoopRunner.RunSeconds(1);
            Board();
            Step("CircleShrinePad", false);
            PlayerLoopRunner.RunSeconds(8);
            output.WriteLine($"on the shrine's special circle, into its bubble, 8 s: {State()}");
            return 0;
        }
    }
}
