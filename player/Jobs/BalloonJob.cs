// Fly the hot-air balloon: mana flames snapped into its sockets (the first activates it, the third
// inflates it) or a heat potion on the player give it power; at the manager's threshold the platform flies the path,
// the balloons vanish and the bridge joints connect. Flame counts and completion are saved with the scene and loaded
// when it is entered again.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using TalviNex.Core.EventTriggerArea;
using TalviNex.Grabbing;
using TalviNex.Puzzles.StarSeaCave;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace TalviNex.Player
{
    public static class BalloonJob
    {
        public const string Scene = "StarSeaCave";
        /// <summary>
        /// A shared event log. Balloon, manager and tower listeners append to it, and Flush returns
        /// and empties it. BellsJob reads the same list instance.
        /// </summary>
        public static readonly List<string> Log = new List<string>();
        public static StatusEffectDefinition HeatPotion;

        /// <summary>
        /// This overload passes a fill depth of 1.
        /// </summary>
        public static T Add<T>(string name, Transform parent, params object[] fields) where T : Component => Add<T>(name, parent, 1, fields);

        /// <summary>
        /// Creates a named object, optionally under parent, and adds T. It sets fields as
        /// alternating name/value pairs, then passes the component and depth to Setup.Fill, so
        /// explicit fields are set before Fill runs.
        /// </summary>
        public static T Add<T>(string name, Transform parent, int depth, params object[] fields) where T : Component
        {
            var go = new GameObject(name);
            if (parent) go.transform.SetParent(parent, false);
            var c = go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2) Rows.Set(c, (string)fields[i], fields[i + 1]);
            TalviNex.Player.Setup.Fill(c, depth);
            return c;
        }

        /// <summary>
        /// The transform is parented first and placed second, so position is the world point
        /// whatever the parent's transform.
        /// </summary>
        static Transform At(string name, Transform parent, Vector3 position)
        {
            var t = new GameObject(name).transform;
            t.SetParent(parent, false);
            t.position = position;
            return t;
        }

        static HotAirBalloon Balloon(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            // HeatParticleSetting and its Main, Emission and Shape modules are nested types found
            // by name, so each one is built through Rows.Make.
            var settings = Rows.Nested(typeof(HotAirBalloonVisual), "HeatParticleSetting");
            // Three socket animators and three heat settings, one per flame slot; the third flame
            // is the one that inflates the balloon.
            var visual = Add<HotAirBalloonVisual>("Visual", go.transform,
                "_manaFlameSocketAnimators", Enumerable.Range(1, 3).Select(i => (object)new GameObject("Socket" + i).AddComponent<Animator>()).ToArray(),
                "_heatParticleSettings", Enumerable.Range(1, 3).Select(i => Rows.Make(settings, "_main", Rows.Make(Rows.Nested(settings, "MainModule")),
                    "_emission", Rows.Make(Rows.Nested(settings, "EmissionModule")), "_shape", Rows.Make(Rows.Nested(settings, "ShapeModule")))).ToArray());
            // The snapper's object is created with its BoxCollider2D; GrabbableObjectSnapper is
            // added to it a few lines later.
            var snapperObject = new GameObject("FlameSnapper", typeof(BoxCollider2D));
            snapperObject.transform.SetParent(go.transform, false);
            var balloon = go.AddComponent<HotAirBalloon>();
            Rows.Set(balloon, "_hotAirBalloonVisual", visual);
            Rows.Set(balloon, "_manaFlamePartSnapper", snapperObject.AddComponent<GrabbableObjectSnapper>());
            // The saver is pointed at its balloon, so it saves and loads that balloon's flame
            // count and state.
            go.AddComponent<HotAirBalloonSaver>();
            Rows.Set(go.GetComponent<HotAirBalloonSaver>(), "_hotAirBalloon", balloon);
            // Each name resolves to the private UnityEvent field "_on" plus the name, so every
            // name here must match such a field. Each listener logs the balloon's name and the
            // event for Flush to print.
            foreach (var e in new[] { "ActivateBegin", "ActivateComplete", "InflateBegin", "InflateComplete", "DisappearBegin", "DisappearComplete", "LoadCompletedActivate", "ManaFlameCountIncreased" })
                ((UnityEngine.Events.UnityEvent<HotAirBalloon>)TalviNex.Player.Setup.Get(balloon, "_on" + e)).AddListener(b => Log.Add($"{b.name} {e}"));
            return balloon;
        }

        public static void Build(int threshold)
        {
            // Tagged Player. DrinkHeatPotion finds this object by the name Ellie to apply the
            // potion.
            var ellie = new GameObject("Ellie") { tag = "Player" };
            var effects = ellie.AddComponent<StatusEffectHandler>();
            var root = new GameObject("BalloonPuzzle").transform;
            // Both balloons are parented to the platform so they move with it along the path; the
            // platform carries a Rigidbody2D and a collider.
            var platform = new GameObject("Platform", typeof(Rigidbody2D), typeof(BoxCollider2D));
            platform.transform.SetParent(root, false);
            var area = platform.AddComponent<MovingPlatformArea>();
            var balloons = new[] { Balloon("BalloonA", platform.transform), Balloon("BalloonB", platform.transform) };
            // Two nodes: a rise to (0, 6, 0) at speed 3, then a move across to (12, 6, 1) at speed
            // 4, both linear, with shadow Y handling off.
            var path = Rows.Make<HotAirBalloonPath>("Nodes", new object[] {
                Rows.Make<HotAirBalloonPath.Node>("_positionTransform", At("Rise", root, new Vector3(0, 6, 0)), "_speed", 3f, "_ease", Ease.Linear, "_handleShadowYMoving", false),
                Rows.Make<HotAirBalloonPath.Node>("_positionTransform", At("Cliff", root, new Vector3(12, 6, 1)), "_speed", 4f, "_ease", Ease.Linear, "_handleShadowYMoving", false) });
            // threshold becomes _thresholdPower, the power the balloons are compared against
            // before the fly; Run passes 4. The bridge joints are separate children of the root.
            var manager = Add<HotAirBalloonManager>("BalloonManager", root, "_path", path, "_statusEffectHandler", effects, "_movingPlatformArea", area,
                "_heatStatusEffectDefinition", HeatPotion, "_hotAirBalloons", balloons, "_thresholdPower", threshold,
                "_hotAirBalloonBridgeJoints", new object[] { Add<HotAirBalloonBridgeJoint>("JointWest", root), Add<HotAirBalloonBridgeJoint>("JointEast", root) });
            ((UnityEngine.Events.UnityEvent<HotAirBalloonManager>)TalviNex.Player.Setup.Get(manager, "_onFlyBegin")).AddListener(m => Log.Add("fly begin"));
            ((UnityEngine.Events.UnityEvent<HotAirBalloonManager>)TalviNex.Player.Setup.Get(manager, "_onFlyComplete")).AddListener(m => Log.Add($"fly complete at {platform.transform.position}"));
            ((UnityEngine.Events.UnityEvent<HotAirBalloonManager>)TalviNex.Player.Setup.Get(manager, "_onLoadCompletedFly")).AddListener(m => Log.Add($"loaded flown, platform at {platform.transform.position}"));
            var saver = manager.gameObject.AddComponent<HotAirBalloonManagerSaver>();
            Rows.Set(saver, "_hotAirBalloonManager", manager);
            // As the scene holds it: the balloons load before the manager, all saved when the scene closes.
            var applier = root.gameObject.AddComponent<AutoSaveApplier>();
            // Both balloon savers come before the manager's saver in the array.
            Rows.Set(applier, "_savables", balloons.Select(b => (object)b.GetComponent<HotAirBalloonSaver>()).Append(saver).ToArray());
        }

        public static void Setup(int threshold)
        {
            // Fresh runs before Boot.Start, so a scene left from an earlier run is closed, and
            // therefore saved, before the caches are emptied.
            Fresh();
            // The heat potion is a ForceSleepShieldStatusEffectDefinition asset. The same instance
            // goes to the manager in Build and to Apply in DrinkHeatPotion.
            HeatPotion = Rows.Asset<ForceSleepShieldStatusEffectDefinition>("HeatPotion");
            // Build runs as the scene's builder, so everything it makes belongs to the scene that
            // Reenter reloads.
            Boot.Start(Scene, s => Build(threshold));
            // Two frames let the new components start before the first snap.
            PlayerLoopRunner.RunFrames(2);
        }

        /// <summary>A cave job's fresh start: what an earlier run left open is closed (closing saves it), then the log and
        /// the saves are emptied.</summary>
        public static void Fresh()
        {
            // Reset closes whatever an earlier run left open, and closing saves it, so the cache
            // reset comes only afterwards.
            PlayerLoopRunner.Reset();
            Log.Clear();
            TalviNex.Save.SaveFunction.ResetAllCaches();
        }

        public static HotAirBalloon Get(string name) => GameObject.Find(name).GetComponent<HotAirBalloon>();

        /// <summary>A mana flame dropped into a balloon's socket, as the grabber hands it to the snapper.</summary>
        public static void Snap(string balloon) => Snap((GrabbableObjectSnapper)TalviNex.Player.Setup.Get(Get(balloon), "_manaFlamePartSnapper"));

        public static void Snap(GrabbableObjectSnapper snapper)
        {
            // Assigned inside the builder lambda; it must be set by the time OnSnap reads its
            // grabbable.
            ManaFlameController flame = null;
            PlayerLoopRunner.Build(() =>
            {
                var go = new GameObject("ManaFlame", typeof(Rigidbody2D), typeof(TalviNex.Interaction.Interactable));
                Rows.Set(flame = go.AddComponent<ManaFlameController>(), "_grabbableObject", go.AddComponent<GrabbableObject>());
                TalviNex.Player.Setup.Fill(flame, 2);
            });
            // The snapper is called directly with no grabber, and the grabbable it receives is
            // read back from the flame's private field.
            snapper.OnSnap(null, (GrabbableObject)TalviNex.Player.Setup.Get(flame, "_grabbableObject"));
            // One second lets the socket animation and the events it raises finish before the log
            // is read.
            PlayerLoopRunner.RunSeconds(1);
        }

        public static void DrinkHeatPotion()
        {
            // Thirty seconds of heat, given as a Potion with no giver object. B's flame and the
            // twelve-second fly in Run both fall inside that window.
            GameObject.Find("Ellie").GetComponent<StatusEffectHandler>().Apply(HeatPotion, StatusEffect.GiverType.Potion, null, 30f, null);
            PlayerLoopRunner.RunSeconds(1);
        }

        /// <summary>Leaves the cave and comes back: the scene's objects save as they close and load as they start again.</summary>
        public static void Reenter(string scene = Scene)
        {
            // Loading the scene closes the current one, which saves it. FlushSceneLoads completes
            // the load, and two frames let the savers apply what they load.
            SceneManager.LoadScene(scene);
            PlayerLoopRunner.FlushSceneLoads();
            PlayerLoopRunner.RunFrames(2);
        }

        public static string Flush()
        {
            // Joined with "; " and then cleared, so each printed line holds only the events since
            // the previous Flush.
            var text = string.Join("; ", Log);
            Log.Clear();
            return text;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            // A threshold of 4.
            Setup(4);
            Snap("BalloonA");
            output.WriteLine($"1st flame in A: {Flush()}");
            Snap("BalloonA");
            Snap("BalloonA");
            // Three flames are in A, so it has activated and inflated. CalculatePower shows A's
            // share against the threshold of 4.
            output.WriteLine($"2nd and 3rd flames in A: {Flush()}; power A {Get("BalloonA").CalculatePower()}");
            Reenter();
            // ManaFlameCount after the reload shows whether A's saver restored its three flames.
            output.WriteLine($"re-entered: {Flush()}; A holds {Get("BalloonA").ManaFlameCount} flames");
            DrinkHeatPotion();
            // B holds no flame yet, so the potion is the only other source of power here.
            output.WriteLine($"heat potion (B has no flame): {Flush()}");
            Snap("BalloonB");
            // Twelve seconds give the platform time to fly both path nodes and the bridge joints
            // time to connect.
            PlayerLoopRunner.RunSeconds(12);
            output.WriteLine($"1st flame in B while the potion lasts: {Flush()}");
            // Each joint's child Animator TurnOn flag reports whether that joint connected.
            output.WriteLine($"bridge: {string.Join(", ", new[] { "JointWest", "JointEast" }.Select(j => $"{j} {GameObject.Find(j).GetComponentInChildren<Animator>().GetBool("TurnOn")}"))}");
            Reenter();
            // The second reload shows the flown state coming back through the _onLoadCompletedFly
            // listener, which logs the platform position.
            output.WriteLine($"re-entered: {Flush()}");
            return 0;
        }
    }
}
