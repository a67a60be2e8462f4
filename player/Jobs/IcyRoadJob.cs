// The icy road: Ellie walks onto the ice holding a direction key and slides on (the cave's puzzle pause
// holds her hands' release and the player's input) until the spot one step ahead meets a wall; then the next key
// sends her sliding again, and leaving the ice ends the slide. A ball on the ice, thrown by her, lands and slides the
// way it flew until it touches a wall. Falling asleep (the sleep's fade-out) ends a slide and makes her let go of what
// she carries. Input: keys for the second slide (default "w"), e.g. `printf 's\n'`.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalviNex.Grabbing;
using TalviNex.Puzzles.StarSeaCave;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.Player
{
    public static class IcyRoadJob
    {
        static readonly List<string> Log = new List<string>();
        /// <summary>
        /// Ellie is the grabbing job's player object, so this job works in the world GrabbingJob
        /// builds.
        /// </summary>
        static GameObject Ellie => GrabbingJob.Ellie.gameObject;

        public static void Setup()
        {
            // GrabbingJob.Setup must run first: Ellie, the Wall and the Things entries used below
            // all come from it.
            GrabbingJob.Setup();
            Log.Clear();
            // Layer 9 is named Obstacle so that GetMask("Obstacle") further down resolves to it;
            // the Wall is moved onto that layer before the ball's scan mask is set.
            LayerMask.SetLayerName(9, "Obstacle");
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            // Movement is a 2D vector composite of w, s, a and d, so the key read from input must
            // be one of these for the second slide to have a direction.
            asset.AddActionMap("Playing").AddAction("Movement", InputActionType.Value).AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s").With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d");
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            GameObject.Find("Wall").layer = 9;
            GrabbingJob.Things["Crate"].transform.position = new Vector3(-3, 3, 0);
            PlayerLoopRunner.Build(() =>
            {
                Ellie.AddComponent<Rigidbody2D>();
                // The capsule added here is the collider Ice later passes for Ellie, as long as it
                // is her only Collider2D.
                Ellie.AddComponent<CapsuleCollider2D>().size = new Vector2(0.8f, 0.45f);
                Ellie.AddComponent<Animator>();
                Ellie.AddComponent<TalviNex.Input.PlayerInputController>();
                // The ball's body, where its rigidbody is (what the ice's trigger meets).
                var body = GrabbingJob.Things["Ball"].gameObject.AddComponent<CircleCollider2D>();
                body.radius = 0.25f;
                body.isTrigger = true;
                // The ball's throw obstacle scan uses only the Obstacle layer, which at this point
                // holds the Wall.
                Rows.Set(GrabbingJob.Things["Ball"], "<ThrowObstacleScanLayers>k__BackingField", (LayerMask)LayerMask.GetMask("Obstacle"));
                // The ice is a tilemap object with a trigger collider, and Ice sends its trigger
                // messages to this object by name.
                var ice = new GameObject("IcyRoadTiles", typeof(UnityEngine.Tilemaps.Tilemap), typeof(BoxCollider2D));
                ice.GetComponent<BoxCollider2D>().isTrigger = true;
                var sensors = new GameObject("IceSensors");
                new GameObject("IceSensor", typeof(BoxCollider2D)).transform.SetParent(sensors.transform, false);
                var road = BalloonJob.Add<IcyRoadArea>("IcyRoad", null, "_icyRoadTilemap", ice.GetComponent<UnityEngine.Tilemaps.Tilemap>(), "_sensorContainer", sensors);
                road.Event_PlayerSlipStarted.AddListener(() => Log.Add("Ellie slips"));
                road.Event_PlayerSlipStopped.AddListener(() => Log.Add("Ellie stops"));
                road.Event_GrabbableSlipStarted.AddListener(() => Log.Add("ball slips"));
                road.Event_GrabbableSlipStopped.AddListener(() => Log.Add("ball stops"));
            });
            PlayerLoopRunner.RunFrames(2);
        }

        /// <summary>
        /// Fakes a trigger enter or exit by sending the message to every component on IcyRoadTiles,
        /// passing the body's first Collider2D, and then runs one frame so the reaction takes
        /// effect.
        /// </summary>
        static void Ice(Component body, bool enter)
        {
            GameObject.Find("IcyRoadTiles").SendMessage(enter ? "OnTriggerEnter2D" : "OnTriggerExit2D", body.GetComponent<Collider2D>());
            PlayerLoopRunner.RunFrames(1);
        }

        /// <summary>
        /// Drains the slip log on each call, so every printed step lists only the slips that began
        /// or stopped since the previous one.
        /// </summary>
        public static string State()
        {
            var text = string.Join(", ", Log);
            Log.Clear();
            return $"{text}; Ellie at {Ellie.transform.position.x:0.0},{Ellie.transform.position.y:0.0}, ball at {GrabbingJob.Things["Ball"].transform.position.x:0.0},{GrabbingJob.Things["Ball"].transform.position.y:0.0}; " +
                $"paused {PauseController.IsGameTimePaused}, release allowed {GrabbingJob.Ellie.AllowRelease}, input on {GameInputManager.PlayerInput.currentActionMap.enabled}";
        }

        /// <summary>
        /// A coroutine that yields the fade-out enumerator, which makes it wait for that enumerator
        /// to finish, and then calls done; Run uses this to set a flag it can poll.
        /// </summary>
        static System.Collections.IEnumerator Asleep(System.Collections.IEnumerator fadeOut, System.Action done) { yield return fadeOut; done(); }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var text = input.ReadToEnd().Trim();
            // Only the first input line is used as the second slide's key, with w as the default.
            var key = text.Length > 0 ? text.Split('\n')[0].Trim() : "w";
            // Right is held for two frames before Ellie enters the ice and released just after, so
            // her movement is already under way when the slide begins.
            InputSystem.PressKey("<Keyboard>/d");
            PlayerLoopRunner.RunFrames(2);
            Ice(Ellie.GetComponent<Rigidbody2D>(), true);
            InputSystem.ReleaseKey("<Keyboard>/d");
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine($"onto the ice holding right, 0.5 s: {State()}");
            // This adds to the first half second, so the output is taken 2.5 seconds after she
            // enters the ice.
            PlayerLoopRunner.RunSeconds(2);
            output.WriteLine($"2.5 s: {State()}");
            InputSystem.PressKey("<Keyboard>/" + key);
            PlayerLoopRunner.RunSeconds(1);
            InputSystem.ReleaseKey("<Keyboard>/" + key);
            output.WriteLine($"key {key}, 1 s: {State()}");
            Ice(Ellie.GetComponent<Rigidbody2D>(), false);
            output.WriteLine($"off the ice: {State()}");
            // Ellie is moved back to the origin before the ball is placed on the ice.
            Ellie.transform.position = Vector3.zero;
            Ice(GrabbingJob.Things["Ball"], true);
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"the ball on the ice: {State()}");
            // Grab, a half-second wait, facing right and release together make a throw to the
            // right; four seconds then pass for the ball to land and slide.
            GrabbingJob.Do("grab Ball");
            GrabbingJob.Do("wait 0.5");
            GrabbingJob.Do("look 1 0");
            GrabbingJob.Do("release");
            PlayerLoopRunner.RunSeconds(4);
            output.WriteLine($"Ellie throws it right, 4 s: {State()}; {string.Join(", ", GrabbingJob.Events)}");
            GrabbingJob.Events.Clear();
            GrabbingJob.Do("grab Crate");
            Ellie.transform.position = Vector3.zero;
            InputSystem.PressKey("<Keyboard>/s");
            PlayerLoopRunner.RunFrames(2);
            // The same set-up as the first slide, but holding s and carrying the crate, so the
            // fade-out test starts mid-slide while she is grabbing.
            Ice(Ellie.GetComponent<Rigidbody2D>(), true);
            InputSystem.ReleaseKey("<Keyboard>/s");
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine($"she takes the crate and slides down the ice: {State()}; carrying {GrabbingJob.Ellie.IsGrabbing}");
            var asleep = false;
            // The sleep event's fade-out coroutine is wrapped so that the flag turns true once it
            // completes, and the runner stops on that flag with 100 as its limit.
            GlobalCoroutineRunner.StartCoroutine(Asleep(TalviNex.SleepCoroutineEvent.Coroutine_OnBeginFadeOut.Invoke(), () => asleep = true));
            PlayerLoopRunner.RunUntil(() => asleep, 100);
            // The Unity object test on GetComponent reports whether a PlayerIcyRoadMover is still
            // on Ellie after the fade-out.
            output.WriteLine($"she falls asleep (fade-out): {State()}; carrying {GrabbingJob.Ellie.IsGrabbing}, slide mover {(Ellie.GetComponent<PlayerIcyRoadMover>() ? "kept" : "gone")}; {string.Join(", ", GrabbingJob.Events)}");
            return 0;
        }
    }
}
