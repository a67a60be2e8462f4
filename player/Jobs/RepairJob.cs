// Repair a brewing pot with materials. The dialogue's ManagementWithBBVariables
// command hands the pot's blackboard variables to ManagementManager.OpenManagementUI, which opens the
// 'NewDelivery' page of the default UI with the pot's management data; the repair bridge lists the offered materials
// (owned first), left/right change a row's amount up to what the pot still lacks, auto-fill picks the closest set and
// a second press clears it, the held submit takes the items out of the bag and recovers the pot (clamped to its
// maximum), and closing the page reports to the caller. Args: the pot's durability (6 of 20) and repair efficiency (1).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NodeCanvas.Framework;
using PixelCrushers.DialogueSystem;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.UI.NewDelivery;
using TalviNex.UI.NewDelivery.Shared;
using TalviNex.UI.NewDelivery.ViewModels;
using TalviNex.UI.NewDelivery.Views;
using TalviNex.UI.Core.UVMP.Components.Context;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    /// <summary>
    /// Static holder for one scripted repair session. Setup must run first: it builds the items,
    /// the pot's data and the default UI. Open or OpenFromDialogue then shows the page, and Press
    /// drives it with keys. The static fields carry the items, the pot and the collected events
    /// between these calls.
    /// </summary>
    public static class RepairJob
    {
        /// <summary>
        /// The same string is the asset's name and Key, the Resources path suffix, the pot's "Key"
        /// blackboard variable and the key Open passes to OpenManagementUI, so they must all agree.
        /// </summary>
        public const string PotKey = "BrewingPot_Basement";
        /// <summary>
        /// Set by each Setup. Bag counts only Twig and Oil, because Stone is offered but never put
        /// in the bag.
        /// </summary>
        public static ItemDefinition Twig, Oil, Stone;
        /// <summary>
        /// Replaced by each Setup. Open passes it to the page, OpenFromDialogue makes it the shared
        /// context, and Run reads its CurrentValue and MaxValue.
        /// </summary>
        public static ManageableBBVariablesContext Pot;
        /// <summary>
        /// Filled by the value-change handler, the durability log handler and the exit callback in
        /// Open. Setup clears it.
        /// </summary>
        public static readonly List<string> Events = new List<string>();

        /// <summary>
        /// Creates the definition under the given id (11, 12 and 13 here, all distinct) and
        /// registers it so items can be created from it.
        /// </summary>
        static ItemDefinition Define(string name, uint id, ItemCategory category)
        {
            var definition = ItemDefinition.Create(name, category, id);
            InventorySystemManager.RegisterItemDefinition(definition);
            return definition;
        }

        /// <summary>
        /// Adds the item's name entry under the key name + "_Name" in the item table, so "Oil" gets
        /// "Oil_Name" → "Lamp oil", before defining the item.
        /// </summary>
        static ItemDefinition Define(string name, uint id, ItemCategory category, string text)
        {
            LocalizationSettings.StringDatabase.AddEntry(StringTableResources.TABLE_ITEM, name + "_Name", text);
            return Define(name, id, category);
        }

        /// <summary>
        /// Registers the UI string and returns a LocalizedString that points at it. BuildPage
        /// registers "Repair.Close" twice, both times with "Close".
        /// </summary>
        static LocalizedString Text(string key, string text)
        {
            LocalizationSettings.RegisterString("UI", key, text);
            return new LocalizedString("UI", key);
        }

        /// <summary>The pot's management data (materials twig 2, oil 5, stone 4), the pot as the dialogue's blackboard variables
        /// (durability <paramref name="current"/> of 20), the player's bag (5 twigs, 2 oil), and the default UI holding the NewDelivery page with
        /// the repair bridge.</summary>
        public static void Setup(float current = 6f, float efficiency = 1f)
        {
            InventorySystemManager.Clear();
            // The Instance read is discarded; it makes the manager exist again after Clear, before
            // any definition is registered.
            _ = InventorySystemManager.Instance;
            var materials = ItemCategory.Create("Materials");
            Twig = Define("Twig", 11, materials, "Twig");
            Oil = Define("Oil", 12, materials, "Lamp oil");
            Stone = Define("Stone", 13, materials, "Whetstone");
            // Pairs an item with a weight for the pot's offering list, which is given as stone 4,
            // twig 2, oil 5.
            SlotItemWeight Offer(ItemDefinition item, int weight) => new SlotItemWeight { ItemDefinition = item, Weight = weight };
            var data = Rows.Asset<ManagementData>(PotKey, "<Key>k__BackingField", PotKey,
                "<ManagementTitle>k__BackingField", Text("Repair.Title", "Pot repair"), "<TargetName>k__BackingField", Text("Repair.Pot", "Basement pot"),
                "<OfferingList>k__BackingField", new ISlotItem[] { Offer(Stone, 4), Offer(Twig, 2), Offer(Oil, 5) });
            // Unregistering first lets a repeated Setup replace the asset already stored under
            // this path.
            Resources.Unregister("ManagementData/" + PotKey);
            Resources.Register("ManagementData/" + PotKey, data);

            // One input asset holds both the "Playing" map and the page's "UI.NewDelivery" map,
            // which the prefab builder adds. It is assigned to PlayerInput only after Boot.Start
            // has run.
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            asset.AddActionMap("Playing");
            var page = Player.Setup.Prefab("UI/NewDelivery", go => BuildPage(go, asset.AddActionMap("UI.NewDelivery")));
            Boot.Start("Basement", _ => Build(page));
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            // The bag gets 5 twigs and 2 oil and no stone, so the stone row has nothing owned.
            var bag = InventoryUtility.PlayerInventory;
            InventoryUtility.AddItem(bag, new ItemInfo(InventorySystemManager.CreateItem(Twig), 5));
            InventoryUtility.AddItem(bag, new ItemInfo(InventorySystemManager.CreateItem(Oil), 2));

            Events.Clear();
            // The success effect is kept across openings until set again; none for this pot.
            ManagementManager.SetManagementSuccessEffect(null);
            // The pot is 6 of 20 durability by default. RecoverEfficiency is taken from the second
            // argument.
            Pot = new ManageableBBVariablesContext(new Variable<string>("Key", PotKey), new Variable<float>("Durability", current),
                new Variable<float>("MaxDurability", 20f), new Variable<float>("RecoverEfficiency", efficiency));
            Pot.OnCurrentValueChanged += target => Events.Add($"value {target.CurrentValue}");
            // Keeps only durability-recovery logs, written as type, target and amount.
            LogManager.OnLogWritten += log => { if (log is Log_RecoverDurability r) Events.Add($"log {r.Type} {r.TargetID} +{r.Value}"); };
        }

        internal static void BuildPage(GameObject page, InputActionMap map)
        {
            // The page's input: the 'UI.NewDelivery' map's actions, bound to keys.
            var view = page.AddComponent<NewDeliveryPageUIView>();
            // Adds a button action bound to "<Keyboard>/" + key to the page's map and wraps it in
            // a reference for the view.
            InputActionReference Action(string name, InputActionType type, string key) => InputActionReference.Create(map.AddAction(name, type, "<Keyboard>/" + key));
            Rows.Set(view, "_submitInput", Action("Submit", InputActionType.Button, "enter"));
            Rows.Set(view, "_closeInput", Action("Cancel", InputActionType.Button, "escape"));
            // Up, down, left and right arrows make one 2D vector, so Press("rightArrow") moves the
            // selection or a row's amount.
            var navigate = map.AddAction("Navigate", InputActionType.Value);
            navigate.AddCompositeBinding("2DVector").With("Up", "<Keyboard>/upArrow").With("Down", "<Keyboard>/downArrow")
                .With("Left", "<Keyboard>/leftArrow").With("Right", "<Keyboard>/rightArrow");
            Rows.Set(view, "_navigateMoveInput", InputActionReference.Create(navigate));
            // Q and E make a 1D axis, negative and positive, for changing the category.
            var category = map.AddAction("Category", InputActionType.Value);
            category.AddCompositeBinding("1DAxis").With("Negative", "<Keyboard>/q").With("Positive", "<Keyboard>/e");
            Rows.Set(view, "_navigateCategoryMoveInput", InputActionReference.Create(category));
            Rows.Set(view, "_autoFillOffersInput", Action("AutoFill", InputActionType.Button, "f"));
            var model = page.AddComponent<NewDeliveryPageUIViewModel>();
            Rows.Set(model, "_view", view);
            ContextOnPage(page, view, model);
            Rows.Set(model, "_panelLayoutGroup", UIJobs.Child(page, "Panel").AddComponent<UnityEngine.UI.VerticalLayoutGroup>());
            Player.Setup.Fill(model, 5);
            // The offer list: one view (the page's and the list model's), its cells made from the row prefab.
            var list = page.GetComponentInChildren<NewDeliveryListUIViewModel>(true);
            // Both lists get a contextable view, so focusing either one activates the page's input
            // context.
            list.gameObject.AddComponent<ContextableUIView>();
            page.GetComponentInChildren<NewDeliveryItemPickerUIViewModel>(true).gameObject.AddComponent<ContextableUIView>();
            var listView = (TalviNex.UI.Core.UVMP.Components.FancyScrollView.FancyScrollUIView)Player.Setup.Get(list, "<_view>k__BackingField");
            Rows.Set(view, "_deliveryItemListView", listView);
            Player.Setup.Fill(view, 5);
            Rows.Set(listView, "_itemPrefab", RowPrefab());
            var manager = UIJobs.Child(page, "Bridges").AddComponent<NewDeliveryUIBridgeManager>();
            // The repair bridge sits under the manager's "Repair" child; its five prompt strings
            // are set below.
            var bridge = (ManagementUISystemBridge)Player.Setup.Fill(UIJobs.Child(manager.gameObject, "Repair").AddComponent<ManagementUISystemBridge>(), 2);
            Rows.Set(bridge, "_failureString", Text("Repair.Failure", "Offer something to repair with"));
            Rows.Set(bridge, "_autoFillOffersPromptString", Text("Repair.AutoFill", "Fill"));
            Rows.Set(bridge, "_clearOffersPromptString", Text("Repair.Clear", "Clear"));
            Rows.Set(bridge, "_submitPromptString", Text("Repair.Submit", "Repair"));
            Rows.Set(bridge, "_closePromptString", Text("Repair.Close", "Close"));
            // A brewing pot's repair (the brewing page's OpenManagementUI) goes through the pot bridge.
            var pot = (ManagementUISystemBridge)Player.Setup.Fill(UIJobs.Child(manager.gameObject, "Pot").AddComponent<BrewingPotManagementUISystemBridge>(), 2);
            // The pot bridge copies the repair bridge's five strings, so both bridges show the
            // same texts.
            foreach (var field in new[] { "_failureString", "_autoFillOffersPromptString", "_clearOffersPromptString", "_submitPromptString", "_closePromptString" })
                Rows.Set(pot, field, Player.Setup.Get(bridge, field));
            // The same page hands orders in through the delivery bridge (DeliveryClient.OpenDeliveryUI).
            var delivery = (DeliveryUISystemBridge)Player.Setup.Fill(UIJobs.Child(manager.gameObject, "Delivery").AddComponent<DeliveryUISystemBridge>(), 2);
            // The delivery bridge has its own keys, except Close, which reuses "Repair.Close".
            foreach (var (field, key, text) in new[] { ("_uiNameString", "Delivery.Title", "Delivery"), ("_failureString", "Delivery.Failure", "Not enough to hand in"),
                ("_autoFillOffersPromptString", "Delivery.AutoFill", "Fill"), ("_submitPromptString", "Delivery.Submit", "Hand in"), ("_closePromptString", "Repair.Close", "Close") })
                Rows.Set(delivery, field, Text(key, text));
            // The manager is assigned only after all three bridges are under it.
            Rows.Set(model, "_bridgeManager", manager);
        }

        /// <summary>The page's input context on the page's object, the view's and the view model's, so the lists under it that
        /// take the focus (each a contextable) activate it.</summary>
        internal static void ContextOnPage(GameObject page, NewDeliveryPageUIView view, NewDeliveryPageUIViewModel model)
        {
            var context = page.AddComponent<PassiveInputContextUIView>();
            Rows.Set(view, "_passiveInputContextView", context);
            Rows.Set(model, "_passiveInputContextView", context);
        }

        /// <summary>The offer list's row prefab: the cell view, then its view model on the same object.</summary>
        internal static TalviNex.UI.Core.UVMP.Components.FancyScrollView.FancyScrollItemUIView RowPrefab() => Player.Setup.Prefab("UI/NewDeliveryListItem", cell =>
        {
            // The cell view is added before its view model on the same object. The prefab is then
            // returned through that view component.
            Player.Setup.Fill(cell.AddComponent<TalviNex.UI.Core.UVMP.Components.FancyScrollView.FancyScrollItemUIView>(), 3);
            Player.Setup.Fill(cell.AddComponent<NewDeliveryListItemUIViewModel>(), 3);
        }).GetComponent<TalviNex.UI.Core.UVMP.Components.FancyScrollView.FancyScrollItemUIView>();

        /// <summary>
        /// Called by Boot.Start's callback with the page prefab built in Setup.
        /// </summary>
        static void Build(GameObject page)
        {
            TalviNex.Player.Setup.Notifications();
            var root = new GameObject("DefaultUI");
            // The root stays inactive while its fields are set, because Unity defers Awake on an
            // inactive object until SetActive(true).
            root.SetActive(false);
            // The template id "NewDelivery" is the page Page later finds under the "DefaultUI"
            // root.
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", new[] { Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", "NewDelivery", "Prefab", page) });
            root.SetActive(true);
            // The player: inventory 1 with a bag of 6 stacks.
            var player = new GameObject("Player") { tag = "Player" };
            // Kept inactive for the same reason as the root, so the inventory's collections are
            // set before it wakes.
            player.SetActive(false);
            var bag = new FixedSizeItemCollection { Name = "Bag", Purpose = ItemCollectionPurpose.Main };
            bag.SetNumberOfStacks(6);
            Rows.Set(player.AddComponent<Inventory>(), "m_ItemCollections", new List<ItemCollection> { bag });
            player.AddComponent<InventoryIdentifier>();
            player.SetActive(true);
            // Initialize runs after activation, on the single 6-stack bag.
            player.GetComponent<Inventory>().Initialize(true);
        }

        /// <summary>
        /// Looked up on every read, so it always reflects the current root UI.
        /// </summary>
        public static NewDeliveryPageUIView Page => UIManager.GetRootUI("DefaultUI").GetUIController<NewDeliveryPageUIView>();

        public static void Open()
        {
            // The callback writes the page's close result to Events as "exit …".
            ManagementManager.OpenManagementUI(PotKey, Pot, result => Events.Add($"exit {result}"));
            Focus();
        }

        /// <summary>As the dialogue opens it: the pot's variables as the shared context, then the sequencer command
        /// ManagementWithBBVariables(), which hides the dialogue panel until the page closes.</summary>
        public static Sequencer OpenFromDialogue()
        {
            var dialogue = new GameObject("Dialogue Manager");
            dialogue.SetActive(false);
            var panel = UIJobs.Child(dialogue, "Dialogue UI");
            // The panel's StandardDialogueUI becomes the controller's dialogue UI, which Dialogue
            // later reads for its CanvasGroup alpha.
            dialogue.AddComponent<DialogueSystemController>().dialogueUIComponent = panel.AddComponent<StandardDialogueUI>();
            dialogue.SetActive(true);
            // The context must be set before the sequence plays, because the command reads the
            // pot's variables from it.
            ManageableBBVariablesContext.Context = Pot;
            var sequencer = new GameObject("Sequencer").AddComponent<Sequencer>();
            sequencer.PlaySequence("ManagementWithBBVariables()");
            Focus();
            return sequencer;
        }

        /// <summary>
        /// Reports whether the command is still running and the dialogue panel's alpha, which shows
        /// whether the panel is hidden.
        /// </summary>
        public static string Dialogue(Sequencer sequencer) =>
            $"command running {sequencer.isPlaying}, dialogue panel alpha {Object.FindObjectOfType<StandardDialogueUI>().GetComponent<CanvasGroup>().alpha}";

        public static void Focus()
        {
            // Runs 30 frames so the page can open before any key is pressed.
            PlayerLoopRunner.RunFrames(30);
        }

        /// <summary>
        /// Holds the key for the given time, then releases it and waits 0.2 s. Press("enter", 1.2f)
        /// holds submit for 1.2 s, which is what Run's held submits use.
        /// </summary>
        public static void Press(string key, float seconds = 0.1f)
        {
            InputSystem.PressKey(key);
            PlayerLoopRunner.RunSeconds(seconds);
            InputSystem.ReleaseKey(key);
            PlayerLoopRunner.RunSeconds(0.2f);
        }

        /// <summary>
        /// One entry per row: its text, then the amount offered over the amount in the bag.
        /// </summary>
        public static string Offers() => string.Join(", ", Page.GetComponent<NewDeliveryPageUIViewModel>().InputFormPresenter.ListPresenter.ItemModelList
            .Select(r => $"{r.Text} {r.InputAmount}/{r.InventoryAmount}"));

        /// <summary>
        /// Joins the repair preview's non-empty texts, inactive ones included.
        /// </summary>
        public static string Preview() => string.Join(" | ", Page.GetComponentInChildren<AdditionalRepairInfoUIView>(true).GetComponentsInChildren<TMPro.TMP_Text>(true)
            .Select(t => t.text).Where(t => !string.IsNullOrEmpty(t)));

        public static string Bag() => $"twig {InventoryUtility.GetItemCount(null, Twig)}, oil {InventoryUtility.GetItemCount(null, Oil)}";

        public static List<string> Run(string[] args)
        {
            // Missing arguments fall back to 6 durability and 1 efficiency.
            Setup(args.Length > 0 ? float.Parse(args[0]) : 6f, args.Length > 1 ? float.Parse(args[1]) : 1f);
            var lines = new List<string>();
            var sequencer = OpenFromDialogue();
            lines.Add($"{Dialogue(sequencer)}; opened: pot {Pot.CurrentValue}/{Pot.MaxValue}; rows {Offers()}; preview {Preview()}");
            // The first held submit has nothing offered, so the pot and the bag are reported
            // unchanged for comparison.
            Press("enter", 1.2f);
            lines.Add($"held submit with nothing offered: pot {Pot.CurrentValue}, bag {Bag()}");
            Press("rightArrow");
            Press("rightArrow");
            lines.Add($"right x2: rows {Offers()}; preview {Preview()}");
            Press("f");
            lines.Add($"auto-fill (rows were not empty, so it clears): rows {Offers()}");
            Press("f");
            lines.Add($"auto-fill: rows {Offers()}; preview {Preview()}");
            Press("enter", 1.2f);
            // The extra 2 s lets the repair finish before the pot, the bag and the events are
            // read.
            PlayerLoopRunner.RunSeconds(2);
            lines.Add($"held submit: pot {Pot.CurrentValue}, bag {Bag()}; events [{string.Join(", ", Events)}]");
            // Escape closes the page; after a second, Page.IsOpened and the command's state are
            // reported.
            Press("escape");
            PlayerLoopRunner.RunSeconds(1);
            lines.Add($"closed: page open {Page.IsOpened}; {Dialogue(sequencer)}");
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run(args)) output.WriteLine(line);
            return 0;
        }
    }
}
