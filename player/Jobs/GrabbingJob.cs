// Grab, carry, put down and throw objects. Ellie interacts with a crate (put down where she looks, clear
// of her body) and a ball (thrown: it flies through fixed steps and stops at a wall put in its path); the release indicator
// shows while she carries something. Input lines: "grab <object>" (the interaction), "look <x> <y>", "release",
// "wait <seconds>", "wall <x>" (moves the wall), "indicator off"/"indicator on". First, with the animators as the prefabs
// hold them, where her animation faces becomes where she looks, and the crate's animator gets the grab and release
// triggers and the carried direction.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalviNex.Grabbing;
using TalviNex.Grabbing.Data;
using TalviNex.Grabbing.UI;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds the grabbing scene, runs lines of input against it, and prints the state and events
    /// after each line.
    /// </summary>
    public static class GrabbingJob
    {
        public static ObjectGrabber Ellie;
        public static Dictionary<string, GrabbableObject> Things;
        public static ReleaseIndicator Indicator;
        /// <summary>
        /// The shared event log. It is cleared on every Setup and before each input line.
        /// </summary>
        public static readonly List<string> Events = new List<string>();

        // The UnityEvents a scene file holds (serialized, never null).
        static void Events_(Component c)
        {
            // Finds public UnityEvent properties that are still null and gives each a new
            // instance, so that AddListener below has an object to add to.
            foreach (var p in c.GetType().GetProperties().Where(p => typeof(UnityEventBase).IsAssignableFrom(p.PropertyType) && p.GetValue(c) == null))
                Rows.Set(c, p.Name, System.Activator.CreateInstance(p.PropertyType));
        }

        static GrabbableObject Thing(string name, Vector2 position, bool throwable)
        {
            var go = new GameObject(name);
            // Built while inactive, so every field is set before the components wake up.
            go.SetActive(false);
            go.transform.position = position;
            var thing = Build(go, throwable);
            go.SetActive(true);
            return thing;
        }

        public static GrabbableObject Build(GameObject go, bool throwable)
        {
            var name = go.name;
            go.AddComponent<Rigidbody2D>();
            var obstacle = UIJobs.Child(go, "Obstacle").AddComponent<BoxCollider2D>();
            obstacle.size = new Vector2(0.5f, 0.5f);
            var handle = UIJobs.Child(go, "Handle");
            handle.AddComponent<BoxCollider2D>().isTrigger = true;
            // Sets the fields behind the read-only properties by name: a throw covers 4 units in 1
            // s and scans every layer (~0) for obstacles.
            var thing = UIJobs.Add<GrabbableObject>(go, "<ObstacleCollider>k__BackingField", obstacle, "<IsThrowable>k__BackingField", throwable,
                "<ThrowDistance>k__BackingField", 4f, "<ThrowDuration>k__BackingField", 1f, "<ThrowObstacleScanLayers>k__BackingField", (LayerMask)~0,
                "<BodyDataOffset>k__BackingField", new GrabbableObjectData { BodyRadius = 0.25f, FakeDepthWidth = 0.5f, SafeAreaSize = new Vector2(0.5f, 0.5f) },
                "_useDefaultThrowingSequence", true);
            // The events must exist before the listeners below are added to them.
            Events_(thing);
            thing.Event_OnThrow.AddListener(_ => Events.Add($"{name} thrown"));
            thing.Event_OnThrowLand.AddListener(() => Events.Add($"{name} lands at {thing.transform.position.x:0.00},{thing.transform.position.y:0.00}"));
            var interactable = UIJobs.Add<GrabbableObjectInteractable>(handle, "<GrabbableObject>k__BackingField", thing);
            // The handle's interactable and the object refer to each other, and grab input goes
            // through the handle.
            Rows.Set(thing, "<Interactable>k__BackingField", interactable);
            return thing;
        }

        public static void Setup()
        {
            Boot.Start(null, null);
            Events.Clear();
            var player = new GameObject("Ellie") { tag = "Player" };
            // The player stays inactive until the grabber and the indicator are fully set, like
            // the things.
            player.SetActive(false);
            player.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.45f);
            Ellie = UIJobs.Add<ObjectGrabber>(player, "_statusEffectHandler", player.AddComponent<StatusEffectHandler>(),
                "<BodyDataOffset>k__BackingField", ObjectGrabberData.DefaultSettings);
            Events_(Ellie);
            Ellie.Event_OnGrab.AddListener(o => Events.Add($"grabbed {o.name}"));
            Ellie.Event_OnRelease.AddListener(o => Events.Add($"released {(o ? o.name : "")}"));
            Ellie.Event_OnReleaseFailed.AddListener(o => Events.Add("release refused"));
            var view = Player.Setup.Prefab("ReleaseIndicatorView", go => go.AddComponent<ReleaseIndicatorView>());
            Indicator = UIJobs.Add<ReleaseIndicator>(UIJobs.Child(player, "ReleaseIndicator"), "<Controller>k__BackingField", Ellie,
                "<IndicatorViewPrefab>k__BackingField", view.GetComponent<ReleaseIndicatorView>(), "IsVisible", true);
            Events_(Indicator);
            player.SetActive(true);
            // She starts looking right, toward the crate at x 1.
            Ellie.LookingDirection = Vector2.right;
            Things = new[] { Thing("Crate", new Vector2(1f, 0f), false), Thing("Ball", new Vector2(0f, -1f), true) }.ToDictionary(t => t.name);
            var wall = new GameObject("Wall", typeof(BoxCollider2D));
            // The wall stands at x 10, beyond the ball's 4-unit throw, until the "wall" line moves
            // it.
            wall.transform.position = new Vector2(10f, 0f);
            wall.GetComponent<BoxCollider2D>().size = new Vector2(1f, 3f);
        }

        public static string State()
        {
            var carried = Ellie.IsGrabbing ? Ellie.GrabbingObject.name : "nothing";
            // Inactive views are counted too, so a hidden indicator view still adds to the count.
            var views = Object.FindObjectsOfType<ReleaseIndicatorView>(true).Length;
            return $"carrying {carried}, crate at {Pos("Crate")}, ball at {Pos("Ball")}, indicator views {views}";
            string Pos(string n) => $"{Things[n].transform.position.x:0.00},{Things[n].transform.position.y:0.00}";
        }

        public static void Do(string line)
        {
            var w = line.Split(' ');
            // Grab calls the same interact handler an interaction would, with the object's handle
            // interactable.
            if (w[0] == "grab") Ellie.Interactor_OnInteract(Things[w[1]].GetComponentInChildren<GrabbableObjectInteractable>());
            else if (w[0] == "look") Ellie.LookingDirection = new Vector2(float.Parse(w[1]), float.Parse(w[2]));
            else if (w[0] == "release") Ellie.Release();
            else if (w[0] == "walk") Ellie.transform.position = new Vector2(float.Parse(w[1]), float.Parse(w[2]));
            else if (w[0] == "wall") GameObject.Find("Wall").transform.position = new Vector2(float.Parse(w[1]), 0f);
            else if (line == "indicator off") Indicator.enabled = false;
            else if (line == "indicator on") Indicator.enabled = true;
            // A "wait" line runs for the given seconds. Every other line, including unknown words
            // and "walk", runs one frame.
            if (w[0] == "wait") PlayerLoopRunner.RunSeconds(float.Parse(w[1]));
            else PlayerLoopRunner.RunFrames(1);
        }

        /// <summary>The animators as the prefabs hold them: Ellie's (its Look X/Y floats, which her syncker reads into where she
        /// looks) and the crate's (grab and release triggers, the carried direction's floats).</summary>
        public static List<string> Animated()
        {
            Setup();
            var lines = new List<string>();
            // Ellie's animator, whose Look X and Look Y the syncker reads into her looking
            // direction.
            var look = Ellie.gameObject.AddComponent<Animator>();
            UIJobs.Add<TalviNex.Grabbing.Visuals.ObjectGrabberAnimationSyncker>(Ellie.gameObject, "Param_DirectionX", "Look X", "Param_DirectionY", "Look Y",
                "ParamHash_DirectionX", Animator.StringToHash("Look X"), "ParamHash_DirectionY", Animator.StringToHash("Look Y"));
            var crate = Things["Crate"].gameObject.AddComponent<Animator>();
            var fields = new List<object>();
            // Maps each of the crate animator's fields to its parameter name and the hash of that
            // name.
            foreach (var (param, name) in new[] { ("DirectionX", "Dir X"), ("DirectionY", "Dir Y"), ("OnGrab", "Grab"), ("OnRelease", "Release") })
                fields.AddRange(new object[] { "Param_" + param, name, "ParamHash_" + param, Animator.StringToHash(name) });
            UIJobs.Add<TalviNex.Grabbing.Visuals.GrabbableObjectAnimator>(crate.gameObject, fields.ToArray());
            string Crate() => $"looking {Ellie.LookingDirection.x:0.0},{Ellie.LookingDirection.y:0.0}; crate's animator grab {crate.GetBool("Grab")}, release {crate.GetBool("Release")}, direction {crate.GetFloat("Dir X"):0.0},{crate.GetFloat("Dir Y"):0.0}";
            look.SetFloat("Look X", 0f);
            // Look Y is -2, so the printed direction shows what the syncker made of a value longer
            // than 1.
            look.SetFloat("Look Y", -2f);
            PlayerLoopRunner.RunFrames(1);
            lines.Add($"her animation faces down: {Crate()}");
            look.SetFloat("Look X", 1f);
            look.SetFloat("Look Y", 0f);
            Do("grab Crate");
            lines.Add($"faces right, takes the crate: {Crate()}; {State()}");
            look.SetFloat("Look X", -1f);
            // Two frames after she turns left let the carried direction reach the crate's
            // animator.
            PlayerLoopRunner.RunFrames(2);
            lines.Add($"faces left carrying it: {Crate()}");
            Do("release");
            lines.Add($"she lets go: {Crate()}; {State()}");
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            // The animator check uses its own Setup, so a second Setup gives the script a fresh
            // scene.
            foreach (var line in Animated()) output.WriteLine(line);
            Setup();
            output.WriteLine("start: " + State());
            // The script: put the crate down to her left, throw the ball right with the indicator
            // toggled, move the wall to 2.5 inside the 4-unit path, then wait 1.5 s, past the 1 s
            // flight, so the landing is logged.
            Jobs.Lines(input, output, new[] { "grab Crate", "look -1 0", "release", "grab Ball", "indicator off", "wait 0.1", "indicator on", "look 1 0", "release", "wall 2.5", "wait 1.5" }, line =>
            {
                // Cleared before each line so only that line's events are printed.
                Events.Clear();
                Do(line);
                output.WriteLine($"{line}: {State()}" + (Events.Count > 0 ? "; " + string.Join(", ", Events) : ""));
            });
            return 0;
        }
    }
}
