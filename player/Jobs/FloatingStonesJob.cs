// Star Sea Cave terrain. A floating stone lit by a mana flame carries the player: stepping on its magic
// circle activates it and the stone travels its next path (there, then back), carrying whoever stands on it; its
// entrances open to the side the path names. A cube dropped into an open cube slot activates both. The stone's flame is
// saved with the scene. A heat potion landing in the icy road's sensor melts the ice, once.
// A pillar sinks under the player landing on it and rises when she steps off, its down or up arrow lit meanwhile. A
// switch with a flame, stepped on, calls a ferry stone along its start path; the switch's flame is saved with the scene.
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using TalviNex.Core.EventTriggerArea;
using TalviNex.Grabbing;
using TalviNex.Puzzles.StarSeaCave;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace TalviNex.Player
{
    /// <summary>
    /// Static class that builds the Star Sea Cave lake in code and drives it without physics.
    /// Trigger callbacks are sent straight to named objects, the player loop is advanced by set
    /// times, and after each stage the shared log and positions are written out.
    /// </summary>
    public static class FloatingStonesJob
    {
        /// <summary>
        /// Start registers Build as this scene's builder, and Run re-enters the scene to show what
        /// the savers bring back.
        /// </summary>
        public const string Scene = "StarSeaCaveLake";
        /// <summary>
        /// This is the same list as BalloonJob.Log, so every listener added here writes into the
        /// log that BalloonJob.Flush empties into each State line.
        /// </summary>
        static readonly List<string> Log = BalloonJob.Log;
        /// <summary>
        /// Build assigns this, and every later Build replaces it. The step helpers and Run read it,
        /// so Build must run before any of them.
        /// </summary>
        public static GameObject Ellie;

        /// <summary>
        /// Passes the name, parent and field name/value pairs unchanged to BalloonJob.Add.
        /// </summary>
        static T Add<T>(string name, Transform parent, params object[] fields) where T : Component => BalloonJob.Add<T>(name, parent, fields);

        /// <summary>
        /// Trigger defaults to true for sensors. The four stone entrances and the pillar body pass
        /// false so that they stay solid blockers.
        /// </summary>
        static Collider2D Box(string name, Transform parent, bool trigger = true)
        {
            var box = new GameObject(name).AddComponent<BoxCollider2D>();
            box.transform.SetParent(parent, false);
            box.isTrigger = trigger;
            return box;
        }

        /// <summary>
        /// Builds one node per point, in the order given, and each node moves at speed 4 with
        /// linear easing. The entrance value is stored on the path, so each path names its own open
        /// side.
        /// </summary>
        static FloatingStonePath Path(string name, Transform parent, FloatingStone.EntranceDirection entrance, params Vector3[] points)
        {
            var nodes = new List<object>();
            foreach (var p in points)
            {
                var t = new GameObject(name + "Node").transform;
                t.SetParent(parent, false);
                // The position is set after parenting and is a world position. The ferry's nodes
                // at (30,0,0) and (30,10,0) are therefore absolute, although ferryRoot sits at
                // (30,10,0).
                t.position = p;
                nodes.Add(Rows.Make<FloatingStonePath.Node>("_positionTransform", t, "_speed", 4f, "_ease", Ease.Linear));
            }
            // Both events are created here so the completion listener below has an event to attach
            // to. Every finished trip logs "<name> travelled".
            var path = Rows.Make<FloatingStonePath>("EntranceDirection", entrance, "Nodes", nodes.ToArray(), "_onMoveToPathBegin", new UnityEvent(), "_onMoveToPathComplete", new UnityEvent());
            ((UnityEvent)Setup.Get(path, "_onMoveToPathComplete")).AddListener(() => Log.Add($"{name} travelled"));
            return path;
        }

        static FloatingStone MakeStone(string name, string platformName, string circleName, Transform root)
        {
            // The platform carries the Rigidbody2D and the trigger collider that the
            // MovingPlatformArea sits beside. The circle and all four entrance boxes are children
            // of the platform, so they move with it.
            var platform = new GameObject(platformName, typeof(Rigidbody2D), typeof(BoxCollider2D));
            platform.transform.SetParent(root, false);
            platform.GetComponent<BoxCollider2D>().isTrigger = true;
            var area = platform.AddComponent<MovingPlatformArea>();
            var circle = Add<FloatingStoneCircle>(circleName, platform.transform);
            // The flame snapper is a separate root object, not a child of the platform. Its path
            // is read back in Run through Setup.Get so the flame can be put in.
            var stone = Add<FloatingStone>(name, root, "_useManaFlame", true, "_movingPlatformArea", area, "_floatingStoneCircle", circle,
                "_defaultEntranceDirection", FloatingStone.EntranceDirection.Left,
                "_leftObstacle", Box("Left", platform.transform, false), "_rightObstacle", Box("Right", platform.transform, false),
                "_upObstacle", Box("Up", platform.transform, false), "_downObstacle", Box("Down", platform.transform, false),
                "_releaseBanArea", Box("ReleaseBan", platform.transform), "_propEnterTrigger", Box("PropEnter", platform.transform),
                "_manaFlamePartSnapper", new GameObject(name + "FlameSnapper", typeof(BoxCollider2D)).AddComponent<GrabbableObjectSnapper>());
            ((UnityEvent<FloatingStone>)Setup.Get(stone, "_onTurnOnByManaFlameComplete")).AddListener(s => Log.Add($"{s.name} lit"));
            ((UnityEvent<FloatingStone>)Setup.Get(stone, "_onLoadTurnOnCompletedManaFlame")).AddListener(s => Log.Add($"{s.name} loaded lit"));
            // The entrance the editor leaves open for the stone's default direction.
            ((Component)Setup.Get(stone, "_leftObstacle")).gameObject.SetActive(false);
            return stone;
        }

        /// <summary>
        /// Called again on every entry to Scene, so each entry rebuilds the whole lake, with fresh
        /// objects found later by name.
        /// </summary>
        public static void Build()
        {
            // The "Player" tag is set in the initializer together with the input controller and
            // VehicleDriver, so all of these exist before any trigger message names Ellie's
            // collider.
            Ellie = new GameObject("Ellie", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(TalviNex.Input.PlayerInputController), typeof(VehicleDriver)) { tag = "Player" };
            var root = new GameObject("Stone").transform;
            var stone = MakeStone("FloatingStone", "StonePlatform", "Circle", root);
            // There: entrance Right, nodes (6,0,0) then (12,4,0). Back: entrance Left, nodes
            // (6,0,0) then (0,0,0), returning to the shore.
            var there = Path("ToIsland", root, FloatingStone.EntranceDirection.Right, new Vector3(6, 0, 0), new Vector3(12, 4, 0));
            var back = Path("ToShore", root, FloatingStone.EntranceDirection.Left, new Vector3(6, 0, 0), new Vector3(0, 0, 0));
            // The array order, there then back, is the order the stone takes its paths. Mode is a
            // nested enum looked up by name, and its Manual member is read as a static field.
            Add<FloatingStoneMover>("Mover", root, "_floatingStone", stone, "_pathInfos", new[] { there, back }, "_mode", Rows.Nested(typeof(FloatingStoneMover), "Mode").GetField("Manual").GetValue(null));
            var saver = root.gameObject.AddComponent<FloatingStoneSaver>();
            Rows.Set(saver, "_floatingStone", stone);
            // The saver bound to the stone is this applier's only savable. Only the lit flame is
            // carried across a re-entry here.
            Rows.Set(root.gameObject.AddComponent<AutoSaveApplier>(), "_savables", new Object[] { saver });

            // A ferry stone called by a switch: with a flame in the switch, stepping on it brings the stone along the
            // switch's start path (the remote mover's start-to-end mode).
            var ferryRoot = new GameObject("Ferry").transform;
            // The ferry starts at height 10. FerryToSwitch brings it down to (30,0,0), and
            // FerryAway takes it back up to (30,10,0).
            ferryRoot.position = new Vector3(30, 10, 0);
            var ferry = MakeStone("FerryStone", "FerryPlatform", "FerryCircle", ferryRoot);
            // Switch mode with an empty path list: every ferry trip comes from the switch route's
            // start and end paths, not from this mover.
            Add<FloatingStoneMover>("FerryMover", ferry.transform, "_floatingStone", ferry, "_pathInfos", new FloatingStonePath[0], "_mode", Rows.Nested(typeof(FloatingStoneMover), "Mode").GetField("Switch").GetValue(null));
            var remote = new GameObject("FerryRemote").AddComponent<FloatingStoneRemoteMover>();
            var switchObject = new GameObject("FerrySwitch", typeof(BoxCollider2D));
            switchObject.transform.SetParent(remote.transform, false);
            // The switch collider is a trigger, so Run can enter it with Ellie's collider through
            // SendMessage.
            switchObject.GetComponent<BoxCollider2D>().isTrigger = true;
            var ferrySwitch = switchObject.AddComponent<FloatingStoneSwitch>();
            // One route ties the ferry to both of its paths. The start path opens the Down
            // entrance and the end path opens the Up entrance.
            var route = Rows.Make<FloatingStoneSwitch.Route>("_floatingStone", ferry,
                "_startFloatingStonePath", Path("FerryToSwitch", ferryRoot, FloatingStone.EntranceDirection.Down, new Vector3(30, 0, 0)),
                "_endFloatingStonePath", Path("FerryAway", ferryRoot, FloatingStone.EntranceDirection.Up, new Vector3(30, 10, 0)));
            Rows.Set(ferrySwitch, "_routes", new[] { route });
            // The switch's flame goes into this snapper. After re-entry, Run prints whether the
            // snapper is active, to show the switch can take a flame again.
            Rows.Set(ferrySwitch, "_grabbableObjectSnapper", new GameObject("FerrySwitchSnapper", typeof(BoxCollider2D)).AddComponent<GrabbableObjectSnapper>());
            TalviNex.Player.Setup.Fill(ferrySwitch, 1);
            ((UnityEvent<FloatingStoneSwitch>)Setup.Get(ferrySwitch, "_onActivate")).AddListener(x => Log.Add("switch activated"));
            Rows.Set(remote, "_floatingStoneSwitches", new[] { ferrySwitch });
            var switchSaver = switchObject.AddComponent<FloatingStoneSwitchSaver>();
            Rows.Set(switchSaver, "_floatingStoneSwitch", ferrySwitch);
            // The switch has its own saver and applier on the remote, separate from the lake
            // stone's applier, so each flame is saved on its own.
            Rows.Set(remote.gameObject.AddComponent<AutoSaveApplier>(), "_savables", new Object[] { switchSaver });
            Rows.Set(remote, "_defaultFloatingStoneSwitch", ferrySwitch);

            // The slot is parentless and starts closed. Run calls Open and waits before dropping
            // the cube, because only an open slot takes it.
            var slot = Add<StarSeaCaveCubeSlot>("CubeSlot", null, "_isClosed", true, "_grabbableObjectSnapper", new GameObject("CubeSnapper", typeof(BoxCollider2D)).AddComponent<GrabbableObjectSnapper>());
            slot.OnOpenCompleted.AddListener(() => Log.Add("slot open"));
            slot.OnActivateCompleted.AddListener(() => Log.Add("slot activated"));
            var cube = new GameObject("Cube", typeof(Rigidbody2D));
            new GameObject("CubeHandle", typeof(TalviNex.Interaction.Interactable)).transform.SetParent(cube.transform, false);
            // The cube's grabbable field points to the GrabbableObject on the same object. Run
            // hands that same GrabbableObject to the slot snapper's OnSnap.
            Rows.Set(cube.AddComponent<StarSeaCaveCube>(), "_grabbableObject", cube.AddComponent<GrabbableObject>());
            TalviNex.Player.Setup.Fill(cube.GetComponent<StarSeaCaveCube>(), 1);
            cube.GetComponent<StarSeaCaveCube>().Event_OnSnap.AddListener(() => Log.Add("cube snapped"));

            // An icy road whose sensor melts it when a heat potion lands there.
            var ice = new GameObject("IcyRoadTiles", typeof(UnityEngine.Tilemaps.Tilemap), typeof(BoxCollider2D));
            // The sensor container is IceSensors, the parent of the IceSensor trigger box that
            // Throw finds by name. Run prints the tilemap colour's alpha to show the melt.
            var road = Add<IcyRoadArea>("IcyRoad", null, "_icyRoadTilemap", ice.GetComponent<UnityEngine.Tilemaps.Tilemap>(), "_sensorContainer", Box("IceSensor", new GameObject("IceSensors").transform).transform.parent.gameObject);
            road.Event_OnBeforeMelt.AddListener(() => Log.Add("ice melting"));
            road.Event_OnAfterMelt.AddListener(() => Log.Add("ice melted"));

            // A pillar that sinks 3 units under whoever lands on its top, and rises again when they step off.
            BalloonJob.Add<TalviNex.Grabbing.ObjectGrabber>("Hands", Ellie.transform);
            var pillarRoot = new GameObject("PillarRoot").transform;
            // The root sits at y 3, so the pillar top starts at height 3 before any sinking.
            pillarRoot.position = new Vector3(-8, 3, 0);
            var pillarTop = new GameObject("PillarTop", typeof(Rigidbody2D), typeof(BoxCollider2D));
            pillarTop.transform.SetParent(pillarRoot, false);
            // The move distance is negative, so the move is downward by 3 units, from the top's y
            // 3 to 0. The barricade list is empty.
            var pillar = Add<PillarArea>("Pillar", pillarRoot, "_moveDistance", -3f, "_movingPlatformArea", pillarTop.AddComponent<MovingPlatformArea>(),
                "_bodyObstacle", Box("PillarBody", pillarRoot, false), "_platformTrigger", Box("PillarStand", pillarTop.transform),
                "_upperGroundTrigger", Box("PillarUpperGround", pillarRoot), "_lowerGroundTrigger", Box("PillarLowerGround", pillarRoot), "_barricades", new Barricade[0]);
            // Each arrow gets a sprite that starts fully transparent, plus two 0.5 s fades: to
            // alpha 1 when the arrow activates and to 0 when it deactivates. Arrows finds these
            // sprites by name.
            foreach (var arrow in new[] { "_upArrow", "_downArrow" })
            {
                var sprite = new GameObject(arrow + "Sprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
                sprite.transform.SetParent(pillarRoot, false);
                sprite.color = new Color(1, 1, 1, 0);
                // Each call adds a separate DOTweenAnimation component to the sprite's object, so
                // the activate fade and the deactivate fade never share one tween.
                DOTweenAnimation Fade(float alpha) { var a = sprite.gameObject.AddComponent<DOTweenAnimation>(); a.animationType = DOTweenAnimation.AnimationType.Fade; a.target = sprite; a.endValueFloat = alpha; a.duration = 0.5f; a.autoGenerate = false; return a; }
                Rows.Set(Setup.Get(pillar, arrow), "_activateAnimations", new object[] { Fade(1) });
                Rows.Set(Setup.Get(pillar, arrow), "_deactivateAnimations", new object[] { Fade(0) });
            }
            // Each event field is named "_on" plus the event name, and each one logs "pillar
            // <name>", so the log shows every start and stop.
            foreach (var e in new[] { "GoingDownStarted", "GoingDownStopped", "GoingUpStarted", "GoingUpStopped" })
                ((UnityEvent<PillarArea>)Setup.Get(pillar, "_on" + e)).AddListener(x => Log.Add($"pillar {e}"));
        }

        /// <summary>A thrown heat potion (or another bottle) landing in the ice's sensor.</summary>
        public static void Throw(string kind)
        {
            var bottle = new GameObject(kind, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(TalviNex.Creature.EntityKindIdentifier));
            // The bottles differ only by their entity kind ID. The apple and the heat potion are
            // otherwise identical objects.
            bottle.GetComponent<TalviNex.Creature.EntityKindIdentifier>().SetID(kind);
            // The landing is delivered straight to the sensor's OnTriggerEnter2D instead of
            // through physics. Two seconds then run, so any melt can play out before Run reads the
            // alpha.
            GameObject.Find("IceSensor").SendMessage("OnTriggerEnter2D", bottle.GetComponent<Collider2D>());
            PlayerLoopRunner.RunSeconds(2);
        }

        public static void Start()
        {
            // BalloonJob.Fresh runs before anything else is created here.
            BalloonJob.Fresh();
            // The player's input, which the stone reads to shake under her steps.
            var asset = ScriptableObject.CreateInstance<UnityEngine.InputSystem.InputActionAsset>();
            // This builds one "Playing" map with a "Movement" value action bound to W. The asset
            // is assigned only after Boot.Start has run, then that map is switched on.
            asset.AddActionMap("Playing").AddAction("Movement", UnityEngine.InputSystem.InputActionType.Value, "<Keyboard>/w");
            Boot.Start(null, null);
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            // The builder is registered before the first Reenter, so that first entry already runs
            // Build.
            UnityEngine.SceneManagement.SceneManager.RegisterSceneBuilder(Scene, s => Build());
            BalloonJob.Reenter(Scene);
        }

        /// <summary>
        /// The stone is looked up by name on every access and never cached, so after a re-entry it
        /// reads the rebuilt stone.
        /// </summary>
        static FloatingStone Stone => GameObject.Find("FloatingStone").GetComponent<FloatingStone>();

        /// <summary>
        /// Lists the entrance boxes that are inactive, meaning open, joined with "+". Right after
        /// Build this is "Left", since only the left box is turned off. When all four boxes are
        /// active it returns "none".
        /// </summary>
        static string Sides()
        {
            var open = new List<string>();
            foreach (var side in new[] { "Left", "Right", "Up", "Down" }) if (!GameObject.Find("StonePlatform").transform.Find(side).gameObject.activeSelf) open.Add(side);
            return open.Count == 0 ? "none" : string.Join("+", open);
        }

        public static string State() => $"{BalloonJob.Flush()}; stone at {Stone.MovingPlatformTransform.position}, Ellie at {Ellie.transform.position}, open {Sides()}";

        /// <summary>What the physics engine reports as the player walks onto the stone and its circle, and off again.</summary>
        public static void StepOn()
        {
            // Ellie is placed on the platform first. The platform then hears her before the circle
            // does, and six seconds let any path the circle starts run to its end.
            Ellie.transform.position = Stone.MovingPlatformTransform.position;
            var collider = Ellie.GetComponent<Collider2D>();
            GameObject.Find("StonePlatform").SendMessage("OnTriggerEnter2D", collider);
            GameObject.Find("Circle").SendMessage("OnTriggerEnter2D", collider);
            PlayerLoopRunner.RunSeconds(6);
        }

        public static void StepOff()
        {
            var collider = Ellie.GetComponent<Collider2D>();
            // The exits come in the reverse order of StepOn: the circle first, then the platform.
            GameObject.Find("Circle").SendMessage("OnTriggerExit2D", collider);
            GameObject.Find("StonePlatform").SendMessage("OnTriggerExit2D", collider);
            PlayerLoopRunner.RunFrames(2);
        }

        /// <summary>
        /// Both alphas are printed to one decimal, so a fade caught halfway shows its progress.
        /// </summary>
        static string Arrows() => $", arrows up/down alpha {GameObject.Find("_upArrowSprite").GetComponent<SpriteRenderer>().color.a:0.0}/{GameObject.Find("_downArrowSprite").GetComponent<SpriteRenderer>().color.a:0.0}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Start();
            output.WriteLine($"start: {State()}");
            // The first step on and off comes before the stone has a flame, so it shows the circle
            // on an unlit stone.
            StepOn();
            StepOff();
            output.WriteLine($"on the unlit stone: {State()}");
            // The flame goes in through the snapper Setup.Get reads from the stone, the same one
            // MakeStone wired up.
            BalloonJob.Snap((GrabbableObjectSnapper)Setup.Get(Stone, "_manaFlamePartSnapper"));
            output.WriteLine($"flame in the stone: {State()}");
            StepOn();
            output.WriteLine($"on its circle: {State()}");
            StepOff();
            // The second step takes the next path in the mover's list, after the first trip.
            StepOn();
            output.WriteLine($"on its circle again: {State()}");
            StepOff();
            // The re-entry rebuilds the scene, so this State line shows what the stone's saver
            // brought back.
            BalloonJob.Reenter(Scene);
            output.WriteLine($"re-entered: {State()}");
            output.WriteLine($"the ferry switch, loaded without a flame, takes one: {((GrabbableObjectSnapper)Setup.Get(GameObject.Find("FerrySwitch").GetComponent<FloatingStoneSwitch>(), "_grabbableObjectSnapper")).gameObject.activeSelf}");
            var slot = GameObject.Find("CubeSlot").GetComponent<StarSeaCaveCubeSlot>();
            // The slot is opened and given ten frames before the cube is dropped in.
            slot.Open();
            PlayerLoopRunner.RunFrames(10);
            ((GrabbableObjectSnapper)Setup.Get(slot, "_grabbableObjectSnapper")).OnSnap(null, GameObject.Find("Cube").GetComponent<GrabbableObject>());
            // The snap is passed straight to the slot's snapper, with null as its first argument
            // and the cube's GrabbableObject as its second.
            PlayerLoopRunner.RunFrames(10);
            output.WriteLine($"cube slot opened, cube dropped in: {BalloonJob.Flush()}; cube snapped {GameObject.Find("Cube").GetComponent<StarSeaCaveCube>().IsSnapped}");
            var tiles = GameObject.Find("IcyRoadTiles").GetComponent<UnityEngine.Tilemaps.Tilemap>();
            // The apple comes first as a bottle of another kind. It is followed by two heat
            // potions, which show that the ice melts only once.
            Throw("Apple");
            output.WriteLine($"an apple thrown on the ice: {BalloonJob.Flush()}; ice alpha {tiles.color.a}");
            Throw("HeatPotion");
            output.WriteLine($"a heat potion thrown on the ice: {BalloonJob.Flush()}; ice alpha {tiles.color.a}");
            Throw("HeatPotion");
            output.WriteLine($"another heat potion: {BalloonJob.Flush()}");
            var ferry = GameObject.Find("FerryStone").GetComponent<FloatingStone>();
            BalloonJob.Snap((GrabbableObjectSnapper)Setup.Get(ferry, "_manaFlamePartSnapper"));
            BalloonJob.Snap((GrabbableObjectSnapper)Setup.Get(GameObject.Find("FerrySwitch").GetComponent<FloatingStoneSwitch>(), "_grabbableObjectSnapper"));
            // Both flames are in before Ellie reaches the switch. Four seconds then let the ferry
            // travel its start path.
            GameObject.Find("FerrySwitch").SendMessage("OnTriggerEnter2D", Ellie.GetComponent<Collider2D>());
            PlayerLoopRunner.RunSeconds(4);
            output.WriteLine($"flames in the ferry stone and its switch, Ellie on the switch: {BalloonJob.Flush()}; ferry at {ferry.MovingPlatformTransform.position}");
            var top = GameObject.Find("PillarTop").transform;
            // Landing on the pillar is signalled through its upper-ground trigger. The reading at
            // 0.5 s catches the arrow halfway through its fade, and 2.5 s more brings the total to
            // 3 s.
            GameObject.Find("PillarUpperGround").SendMessage("OnTriggerEnter2D", Ellie.GetComponent<Collider2D>());
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine($"0.5 s on the pillar{Arrows()}");
            PlayerLoopRunner.RunSeconds(2.5f);
            output.WriteLine($"Ellie lands on the pillar: {BalloonJob.Flush()}; pillar top at {top.position.y:0.0}, Ellie at {Ellie.transform.position.y:0.0}{Arrows()}");
            // Stepping off is done by detaching Ellie's collider from the moving platform, not by
            // a trigger exit.
            top.GetComponent<MovingPlatformArea>().Detach(Ellie.GetComponent<Collider2D>());
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine($"0.5 s after stepping off{Arrows()}");
            PlayerLoopRunner.RunSeconds(2.5f);
            output.WriteLine($"she steps off: {BalloonJob.Flush()}; pillar top at {top.position.y:0.0}{Arrows()}");
            // The last re-entry checks that the switch's flame was saved with the scene.
            BalloonJob.Reenter(Scene);
            output.WriteLine($"re-entered: ferry switch lit {GameObject.Find("FerrySwitch").GetComponent<FloatingStoneSwitch>().HasManaFlame}");
            return 0;
        }
    }
}
