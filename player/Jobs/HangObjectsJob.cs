// Objects on hooks: a lantern dropped onto a hook's snap area hangs from the hook's end; what Ellie
// carries and what hangs where are saved with the scene and restored on re-entry; lifting the lantern off frees it.
// A puzzle box hands its items to the scene's graph when it closes, empty again when it opens; items sent to it land in
// it. A graph task toggles a prop's hang point and keeps its old state.
using System.Collections.Generic;
using System.IO;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Core.EventTriggerArea;
using TalviNex.Grabbing;
using TalviNex.Hangable;
using TalviNex.Puzzles.RainbowForest;
using UnityEngine;
using UnityEngine.Events;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds the ledge scene once per boot and drives hanging, re-entry, the puzzle box and the
    /// hang-point graph in one run.
    /// </summary>
    public static class HangObjectsJob
    {
        /// <summary>
        /// Used by Setup to boot the scene and by Run to re-enter it.
        /// </summary>
        public const string Scene = "RainbowForestLedge";
        /// <summary>
        /// The same list BalloonJob keeps; hook, lantern and box events append to it, and
        /// BalloonJob.Flush reports it.
        /// </summary>
        static readonly List<string> Log = BalloonJob.Log;
        /// <summary>
        /// Registered in Setup and used by Run to create the acorns sent to the box.
        /// </summary>
        static ItemDefinition Acorn;

        static GrabbableObject Thing(string name, Vector3 at, Transform root)
        {
            var go = new GameObject(name);
            go.transform.SetParent(root, false);
            // Set after parenting, so at is a world position.
            go.transform.position = at;
            // The id is "Ledge_" plus the name, e.g. "Ledge_Crate", one per object.
            Rows.Set(go.AddComponent<TalviNex.Core.UniqueIDReference>(), "_id", "Ledge_" + name);
            return GrabbingJob.Build(go, false);
        }

        public static void Build()
        {
            var root = new GameObject("Ledge").transform;
            var ellie = new GameObject("Ellie", typeof(BoxCollider2D)) { tag = "Player" };
            ellie.transform.SetParent(root, false);
            ellie.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.45f);
            var grabber = ellie.AddComponent<ObjectGrabber>();
            Rows.Set(grabber, "_statusEffectHandler", ellie.AddComponent<StatusEffectHandler>());
            // Written straight to the property's backing field, with the default body offsets.
            Rows.Set(grabber, "<BodyDataOffset>k__BackingField", TalviNex.Grabbing.Data.ObjectGrabberData.DefaultSettings);
            TalviNex.Player.Setup.Fill(grabber, 1);
            var crate = Thing("Crate", new Vector3(1, 0, 0), root);
            var hook = BalloonJob.Add<HangableAnchor>("Hook", root);
            hook.transform.position = new Vector3(6, 4, 0);
            // HookEnd is both the anchor transform and the snap point, so the hung lantern ends up
            // under it; State prints the lantern's parent name.
            var end = new GameObject("HookEnd").transform;
            end.SetParent(hook.transform, false);
            Rows.Set(hook, "<AnchorTransform>k__BackingField", end);
            Rows.Set(hook, "_objectSnapPoint", end);
            ((UnityEvent)TalviNex.Player.Setup.Get(hook, "_onStartHanging")).AddListener(() => Log.Add("hook taken"));
            ((UnityEvent)TalviNex.Player.Setup.Get(hook, "_onFinishHanging")).AddListener(() => Log.Add("hook free"));
            // The snap handler is tied to this hook; Run calls its snap and rise handlers
            // directly.
            Rows.Set(hook.gameObject.AddComponent<HangableAnchorGrabbableSnapHandler>(), "_anchor", hook);
            var lantern = Thing("Lantern", new Vector3(3, 0, 0), root);
            var hangable = lantern.gameObject.AddComponent<HangableGrabbableObject>();
            hangable.OnHanged.AddListener(() => Log.Add("lantern hung"));
            // The lantern saver knows its only hook, the grabber saver the crate and the lantern,
            // and the AutoSaveApplier holds both savers.
            var lanternSaver = lantern.gameObject.AddComponent<HangableGrabbableObjectSaver>();
            Rows.Set(lanternSaver, "_hangableGrabbableObject", hangable);
            Rows.Set(lanternSaver, "_hangableAnchors", new[] { hook });
            var grabberSaver = ellie.AddComponent<ObjectGrabberSaver>();
            Rows.Set(grabberSaver, "_objectGrabber", grabber);
            Rows.Set(grabberSaver, "_grabbableObjects", new[] { crate, lantern });
            Rows.Set(root.gameObject.AddComponent<AutoSaveApplier>(), "_savables", new Object[] { lanternSaver, grabberSaver });

            // Inactive while its item collection and storage fields are set, then activated.
            var box = new GameObject("PuzzleBox", typeof(Inventory));
            box.SetActive(false);
            box.transform.SetParent(root, false);
            // A single fixed-size collection named Main, with Main purpose.
            Rows.Set(box.GetComponent<Inventory>(), "m_ItemCollections", new List<ItemCollection> { new FixedSizeItemCollection { Name = "Main", Purpose = ItemCollectionPurpose.Main } });
            var storage = box.AddComponent<ItemStorageBox>();
            Rows.Set(storage, "_storageID", "PuzzleBox");
            var sender = box.AddComponent<ItemStorageBoxItemSender>();
            Rows.Set(sender, "_itemStorageBox", storage);
            var send = new UnityEvent<IReadOnlyList<ItemInfo>>();
            // Logs each sent item as amount and item name, e.g. "box sends 3 Acorn".
            send.AddListener(items => Log.Add($"box sends {string.Join(", ", System.Linq.Enumerable.Select(items, i => $"{i.Amount} {i.Item.name}"))}"));
            Rows.Set(sender, "_sendItemInfo", send);
            box.SetActive(true);
            // A plain object that the graph at the end of Run toggles.
            new GameObject("PropHangPoint").transform.SetParent(root, false);
        }

        public static void Setup()
        {
            BalloonJob.Fresh();
            InventorySystemManager.Clear();
            // Registered after the clear, so Acorn is the only item definition in the manager.
            InventorySystemManager.RegisterItemDefinition(Acorn = ItemDefinition.Create("Acorn", ItemCategory.Create("Forest")));
            Boot.Start(Scene, s => Build());
            // Two frames so the freshly built scene runs its first updates before Run reads it.
            PlayerLoopRunner.RunFrames(2);
        }

        /// <summary>
        /// Found by name on every use, so it follows whichever Ellie exists after re-entry.
        /// </summary>
        static ObjectGrabber Grabber => GameObject.Find("Ellie").GetComponent<ObjectGrabber>();
        static string Carrying => Grabber.IsGrabbing ? Grabber.GrabbingObject.name : "nothing";

        public static string State() =>
            $"{BalloonJob.Flush()}; carrying {Carrying}, lantern under {GameObject.Find("Lantern").transform.parent?.name ?? "none"}, hung {GameObject.Find("Lantern").GetComponent<HangableGrabbableObject>().IsHanged}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine($"start: {State()}");
            var handler = GameObject.Find("Hook").GetComponent<HangableAnchorGrabbableSnapHandler>();
            // Snaps the lantern onto the hook with no grabber, as a drop onto the snap area would.
            handler.UnityEvent_OnSnap(null, GameObject.Find("Lantern").GetComponent<GrabbableObject>());
            Grabber.Interactor_OnInteract(GameObject.Find("Crate").GetComponentInChildren<GrabbableObjectInteractable>());
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"the lantern dropped on the hook, Ellie takes the crate: {State()}");
            BalloonJob.Reenter(Scene);
            output.WriteLine($"re-entered: {State()}");
            // She faces down before releasing, which decides where the crate goes.
            Grabber.LookingDirection = Vector2.down;
            Grabber.Release();
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"she puts the crate down: {State()}");
            // Ellie lifts the lantern off; the hook's grab trigger raises its rise event to the snap handler.
            Grabber.Interactor_OnInteract(GameObject.Find("Lantern").GetComponentInChildren<GrabbableObjectInteractable>());
            handler.UnityEvent_OnRise(Grabber, GameObject.Find("Lantern").GetComponent<GrabbableObject>());
            PlayerLoopRunner.RunFrames(2);
            // The lantern's parent is its holder; a holder that still has a parent of its own
            // counts as on the hook.
            output.WriteLine($"she lifts the lantern off: {State()}, its holder {(GameObject.Find("Lantern").transform.parent.parent ? "on the hook" : "free of the hook")}");

            var sender = GameObject.Find("PuzzleBox").GetComponent<ItemStorageBoxItemSender>();
            // One created Acorn item with amount 3.
            sender.SendItemInfoToItemStorage(new ItemInfo(InventorySystemManager.CreateItem(Acorn), 3));
            PlayerLoopRunner.RunFrames(2);
            // Deactivating the box plays its closing, and Flush then shows what it handed on.
            sender.gameObject.SetActive(false);
            output.WriteLine($"3 acorns sent to the box, the box closes: {BalloonJob.Flush()}");
            sender.gameObject.SetActive(true);
            // Sends the box's contents again once it is open.
            sender.SendItemInfoInItemStorage();
            output.WriteLine($"it opens again: {BalloonJob.Flush()}");

            var point = GameObject.Find("PropHangPoint");
            // The graph flips the point's active state and stores the state it had before in Was.
            var graph = Graphs.Start(point, new object[] { "Was", false }, new SetActiveAdvance { UseToggle = true, SaveAs = Var<bool>("Was") });
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"the prop's graph toggles its hang point: shown {point.activeSelf}, was {graph.Get<bool>("Was")}");
            return 0;
        }
    }
}
