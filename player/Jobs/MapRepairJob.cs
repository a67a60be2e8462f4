// The map and repair item actions, used on the player with the game's inventory page open. The map
// shows the map popup over the page (its action cancels only the legacy inventory window) and is kept. A repair kit
// mends the broomstick the player has equipped (its vehicle made under the player, hidden until mounted) by the kit's
// repair durability, up to the broom's maximum, plays the kit's effect on the player and is used up one at a time;
// with no broomstick, or one that is not worn, the player is told why and the kit is kept.
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.ItemActions;
using TalviNex.Core.ContentDatabase;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    /// <summary>
    /// Setup must run first: it fills Map, Kit, Equipment and User, which Repair and Run read.
    /// </summary>
    public static class MapRepairJob
    {
        public static ItemDefinition Map, Kit;
        public static EquipmentInventory Equipment;
        public static ItemUser User;

        public static void Setup()
        {
            // The data table gets an empty stat profile table; the broom's profile comes from the
            // custom stat profile given to its vehicle below.
            Rows.Database(Rows.Asset<BroomstickDataTableAsset>("BroomstickDataTableAsset", "_statProfileTable", new BroomstickStatProfileTable()));
            TalviNex.Player.Setup.Prefab("PopupCanvas/PopupCanvas", go => go.AddComponent<ViewportBorder>());
            // The popup prefab: an animator with an empty controller, a Close selectable used as
            // both its button and its first selection, and empty close events.
            var mapPopup = TalviNex.Player.Setup.Prefab("Popups/WorldMapPopup", go =>
            {
                var animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController();
                var close = UIJobs.Child(go, "Close").AddComponent<SelectableUiElement>();
                UIJobs.Add<StaticPopup>(go, "_id", "WorldMapPopup", "_windowAnimator", animator, "_button", close, "_firstSelection", close,
                    "_onCloseStarted", new UnityEvent(), "_onCompletelyClosed", new UnityEvent());
            });
            var window = TalviNex.Player.Setup.Prefab("UI/LegacyInventory", go => LegacyInventoryJob.Window(go));
            Equipment = EquipJob.Setup();
            var player = InventoryUtility.PlayerInventory.gameObject;
            // The ItemUser added to the player is the user every item action in this job is
            // invoked with.
            player.tag = "Player";
            player.AddComponent<Rigidbody2D>();
            User = player.AddComponent<ItemUser>();
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            asset.AddActionMap("Playing");
            var riding = asset.AddActionMap("Playing.Broomstick");
            riding.AddAction("Brake", InputActionType.Button, "<Keyboard>/leftCtrl");
            riding.AddAction("Boost", InputActionType.Button, "<Keyboard>/leftShift");
            // The game's inventory page (the legacy window stays in the default UI, where the item actions look it up).
            var page = TalviNex.Player.Setup.Prefab("UI/NewInventory", go => InventoryPageJob.BuildPage(go, asset.AddActionMap("UI.NewInventory")));
            asset.AddActionMap("UI");
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);

            var broom = TalviNex.Player.Setup.Prefab("Vehicles/Broom", go =>
            {
                go.AddComponent<Animator>();
                var visual = UIJobs.Add<BroomstickVisual>(go, "_animatorSynchronizer", go.AddComponent<AnimatorSynchronizer>());
                // Maximum durability 10 is the cap that repairs stop at.
                UIJobs.Add<VehicleController>(go, "_vehicle", Rows.Make<BroomstickBase>("_customStatProfile", Rows.Make<BroomstickStatProfile>("MaxDurability", 10f, "RepairEfficiency", 1f)),
                    "_visual", visual);
            });
            // The category is made mutable before VehiclePrefab is set on the definition; the
            // attribute points at the broom prefab above.
            EquipJob.Broom.Category.IsMutable = true;
            EquipJob.Broom.Attributes.SetAttribute(new Attribute<GameObject>("VehiclePrefab", broom));
            player.AddComponent<VehicleDriver>();

            var tools = ItemCategory.Create("Tools");
            Map = ItemDefinition.Create("Map", tools);
            var set = ScriptableObject.CreateInstance<ItemActionSet>();
            // The map's UseAction set holds a single ShowMapAction pointing at the popup prefab;
            // Run invokes it through UseAction.
            set.ItemActionCollection.Add(Rows.Make<ShowMapAction>("_popupPrefab", mapPopup.GetComponent<StaticPopup>()));
            Map.Attributes.SetAttribute(new Attribute<ItemActionSet>("UseAction", set));
            Kit = ItemDefinition.Create("RepairKit", tools);
            // A kit restores 3 durability; Repair() finds its RepairFX instances by the 'Repair'
            // name prefix.
            Kit.Attributes.SetAttribute(new Attribute<int>("RepairDurability", 3));
            Kit.Attributes.SetAttribute(new Attribute<GameObject>("RepairFX", TalviNex.Player.Setup.Prefab("FX/Repair", go => { })));
            foreach (var d in new[] { Map, Kit }) InventorySystemManager.RegisterItemDefinition(d);
            // Texts for the two refusals: no broomstick equipped, and a broomstick already at full
            // durability.
            LocalizationSettings.StringDatabase.AddEntry("UI", "SM_CanNotUseNow_EmptyVehicle", "There is no broomstick to repair.");
            LocalizationSettings.StringDatabase.AddEntry("UI", "SM_CanNotUseNow_MaxVehicleDuravility", "The broomstick needs no repair.");

            var root = new GameObject("DefaultUI");
            // The root stays inactive until its templates are set, because Unity runs Awake only
            // when an object becomes active.
            root.SetActive(false);
            var template = Rows.Nested(typeof(RootUI), "UITemplate");
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", new[] { Rows.Make(template, "Id", "Inventory", "Prefab", window), Rows.Make(template, "Id", "NewInventory", "Prefab", page) });
            root.SetActive(true);
            PlayerLoopRunner.RunFrames(2);
        }

        static bool InventoryOpen => UIManager.GetRootUI("DefaultUI").IsOpened("NewInventory");

        /// <summary>
        /// The first main-collection stack holding that definition; First throws if the bag has
        /// none.
        /// </summary>
        static ItemInfo InBag(ItemDefinition d) =>
            InventoryUtility.PlayerInventory.MainItemCollection.GetAllItemStacks().First(s => s.Item != null && s.Item.ItemDefinition == d).ItemInfo;

        static string Kits() => $"kits {InventoryUtility.GetItemCount(null, Kit)}";

        static string Broom()
        {
            // Inactive children are searched too, because the vehicle stays hidden until mounted.
            var vehicle = InventoryUtility.PlayerInventory.GetComponentInChildren<VehicleController>(true)?.Vehicle;
            return vehicle == null ? "no broomstick" : $"broomstick {vehicle.CurrentValue}/{vehicle.MaxValue}";
        }

        // The repair kit used from the bag; what the player was told, if anything, and the repair effects on the player.
        public static string Repair()
        {
            // Invokes the repair action directly on the kit's stack, waits a frame for its effect,
            // then counts the Repair-named transforms under the user.
            new VehicleRepairAction().InvokeAction(InBag(Kit), User);
            PlayerLoopRunner.RunFrames(1);
            var effects = User.GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("Repair"));
            return $"{Broom()}, {Kits()}, told '{DeliveryPageJob.NotificationsLine()}', effects on the player {effects}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var bag = InventoryUtility.PlayerInventory;
            bag.AddItem(Map, 1);
            bag.AddItem(Kit, 3);
            UIManager.GetRootUI("DefaultUI").Open("NewInventory");
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"inventory open {InventoryOpen}");
            // After the map's use action, 1.5 s pass before the line checks whether the page and
            // the map are still there.
            new UseAction().InvokeAction(InBag(Map), User);
            PlayerLoopRunner.RunSeconds(1.5f);
            var popup = Object.FindObjectOfType<StaticPopup>();
            output.WriteLine($"map used: inventory open {InventoryOpen}, map popup {(popup ? "shown" : "none")}, maps {InventoryUtility.GetItemCount(null, Map)}");

            // A cancel event goes to whatever is selected once the popup is shown, and its name is
            // printed.
            var selected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
            UnityEngine.EventSystems.ExecuteEvents.Execute(selected, new UnityEngine.EventSystems.BaseEventData(UnityEngine.EventSystems.EventSystem.current), UnityEngine.EventSystems.ExecuteEvents.cancelHandler);
            PlayerLoopRunner.RunSeconds(1.5f);
            output.WriteLine($"map cancelled on {selected?.name}: popup {(Object.FindObjectOfType<StaticPopup>() ? "shown" : "gone")}");

            output.WriteLine("kit with nothing equipped: " + Repair());
            // The new broom's Durability of 10 equals the profile maximum, so the next kit meets a
            // full broomstick.
            InventoryUtility.AddItem(bag, new ItemInfo(InventorySystemManager.Factory.CreateItem(EquipJob.Broom, new AttributeBase[] { new Attribute<float>("Durability", 10f) }), 1));
            Equipment.TryEquip(InBag(EquipJob.Broom));
            var vehicle = bag.GetComponentInChildren<VehicleController>(true);
            output.WriteLine($"broomstick equipped: its vehicle under the player {vehicle?.transform.parent == bag.transform}, hidden {vehicle?.gameObject.activeSelf == false}");
            output.WriteLine("kit on a new broomstick: " + Repair());
            // At 5, a kit of 3 gives 8, below the maximum; the next kit would give 11, so it stops
            // at 10.
            InventoryUtility.GetBroomstickEquipmentInfo().Item.GetAttribute<Attribute<float>>("Durability").SetOverrideValue(5f);
            // The page is reopened so the line can show whether it stays open after a kit is used
            // from it.
            UIManager.GetRootUI("DefaultUI").Open("NewInventory");
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine("kit on a broomstick worn to 5, from the open inventory: " + Repair() + $"; inventory open {InventoryOpen}");
            output.WriteLine("another kit: " + Repair());
            return 0;
        }
    }
}
