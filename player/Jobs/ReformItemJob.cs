// Reform an item of the bag through the reform system (ReformSystem). A chair listed in the colour reform table with
// its red and blue variants can be recoloured (not given a broomstick type); a variant costs its amount of the colour
// reform's ingredient (dye), refused while the bag lacks it or for a key that is not one of the chair's variants; the
// reformed chair takes the old one's place and can go back to its source. In the tutorial only the tutorial item is
// reformable, for free. The reform page (ReformUISystemBridge on the NewDelivery page, opened by ReformSystem.OpenReformUI
// once the chair is picked in the bag): the picker lists the source and its colours, the cursor shows each variant's name,
// theme and size with its dye cost; submitting the current variant or without enough dye is refused with a notice, a
// paid reform plays the workshop's reform effect (the workstation hidden and the page's input blocked until it ends), closes the page and leaves the reformed chair in the bag. An oak broom's page offers
// the broom types of its row (each with its description and the brooms' category icon), previews the picked broom and
// reforms it with the workshop's type-change effect.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.Reform;
using TalviNex.GridBuildingSystem;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.NewDelivery.ViewModels;
using TalviNex.UI.NewDelivery.Views;
using TalviNex.UI.NewInventory.Contents;
using TalviNex.UI.Reform;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using static TalviNex.Core.ContentDatabase.ReformTypeSettingsDataTableAsset;

namespace TalviNex.Player
{
    /// <summary>
    /// Sets up colour and broomstick-type reform tables, the player's bag and the NewDelivery
    /// reform page, then drives ReformSystem directly and through the page, writing each result.
    /// Setup builds the tables through Tables and the items through Items, then puts a chair in the
    /// bag. SetupPage repeats that with extra tables, registers props, localized names, brooms, the
    /// UI root and a workstation effect player. It also hooks the bag page so that opening it
    /// submits the chair automatically. Run first calls TryReform through Reform, then runs PageRun
    /// with 1 and with 3 dye, and finally BroomPageRun; each page run rebuilds everything through
    /// SetupPage.
    /// </summary>
    public static class ReformItemJob
    {
        /// <summary>
        /// Chair and its variants are set by Items, Dye by Tables, and the brooms by SetupPage.
        /// </summary>
        public static ItemDefinition Chair, RedChair, BlueChair, Dye, OakBroom, SwiftBroom, SturdyBroom;
        static ItemCategory Furniture;

        /// <summary>
        /// Creates the definition in the given category with a fixed ID and registers it with the
        /// inventory system.
        /// </summary>
        static ItemDefinition Define(string name, uint id, ItemCategory category)
        {
            var definition = ItemDefinition.Create(name, category, id);
            InventorySystemManager.RegisterItemDefinition(definition);
            return definition;
        }

        /// <summary>
        /// Registers the text under key in the "UI" table and returns a reference to that entry.
        /// </summary>
        static LocalizedString Text(string key, string text)
        {
            LocalizationSettings.RegisterString("UI", key, text);
            return new LocalizedString("UI", key);
        }

        /// <summary>
        /// Tables has to come first because Items registers the Dye and uses the Furniture category
        /// that Tables creates.
        /// </summary>
        public static void Setup(params ContentTableBase[] more)
        {
            Tables(more);
            ItemsJob.Setup(4);
            Items();
            InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(Chair, 1));
        }

        // The colour reform tables: the chair and its red and blue variants, dye as the ingredient.
        public static void Tables(params ContentTableBase[] more)
        {
            var furniture = Furniture = ItemCategory.Create("Furniture");
            var materials = ItemCategory.Create("Dyes");
            var columns = Rows.Nested(typeof(ReformTypeSettingsDataTableAsset), "Columns");
            // Both reform types use dye and target furniture. In the colour table, chair 301 has
            // red 302 and blue 303 as variants; the chair row costs 1 dye, each variant row 2, and
            // both variants name 301 as their source.
            Rows.Database(new ContentTableBase[] {
                Rows.Asset<ReformTypeSettingsDataTableAsset>("ReformTypeSettingsDataTableAsset", "_values", new[] {
                    Rows.Make(columns, "Key", ReformType.Color, "Data", Rows.Make<SettingsData>("Ingredient", Dye = ItemDefinition.Create("Dye", materials), "TargetCategory", furniture,
                        "CategoryName", Text("Reform.Colour", "Recolour"), "CategoryHelpDescription", Text("Reform.ColourHelp", "Pick a colour"),
                        "AlreadySelectedNotification", Text("Reform.Already", "It is already this colour"), "IngredientRequiredNotification", Text("Reform.NoDye", "Not enough dye"))),
                    Rows.Make(columns, "Key", ReformType.BroomstickType, "Data", Rows.Make<SettingsData>("Ingredient", Dye, "TargetCategory", furniture,
                        "CategoryName", Text("Reform.Broom", "Broom type"), "CategoryHelpDescription", Text("Reform.BroomHelp", "Pick a type"),
                        "AlreadySelectedNotification", Text("Reform.BroomAlready", "It is already this type"), "IngredientRequiredNotification", Text("Reform.NoDye", "Not enough dye"))) }),
                Rows.Asset<GridBuildingColorReformTableAsset>("GridBuildingColorReformTableAsset", "_values", new object[] {
                    Rows.Make<ColorReformDataColumns>("_key", 301u, "Name", "Chair", "_requiredIngredientAmount", 1, "ColorVariationInfos", new object[] {
                        Rows.Make<ColorVariationInfo>("VariationID", 302u, "ColorVariationKey", "Red"), Rows.Make<ColorVariationInfo>("VariationID", 303u, "ColorVariationKey", "Blue") }),
                    Rows.Make<ColorReformDataColumns>("_key", 302u, "Name", "Red Chair", "_sourceItemKey", 301u, "_requiredIngredientAmount", 2),
                    Rows.Make<ColorReformDataColumns>("_key", 303u, "Name", "Blue Chair", "_sourceItemKey", 301u, "_requiredIngredientAmount", 2) })}.Concat(more).ToArray());
        }

        public static void Items()
        {
            // Dye is created in Tables but only registered here.
            InventorySystemManager.RegisterItemDefinition(Dye);
            Chair = Define("Chair", 301, Furniture);
            RedChair = Define("RedChair", 302, Furniture);
            BlueChair = Define("BlueChair", 303, Furniture);
            // Without this, a tutorial mode left on by an earlier step would limit reforms to its
            // item.
            ReformSystem.DisableTutorialMode();
        }

        public static string Bag() => string.Join(", ", InventoryUtility.PlayerInventory.MainItemCollection.GetAllItemStacks()
            .Where(s => s.Item != null && s.Amount > 0).Select(s => $"{s.Item.ItemDefinition.name} x{s.Amount}"));

        /// <summary>
        /// Returns the info of the first stack of that definition; First throws if the bag has
        /// none.
        /// </summary>
        static ItemInfo Held(ItemDefinition definition) => InventoryUtility.PlayerInventory.MainItemCollection.GetAllItemStacks()
            .First(s => s.Item != null && s.Item.ItemDefinition == definition).ItemInfo;

        public static string Reform(ItemDefinition from, ItemDefinition to, ReformType type = ReformType.Color)
        {
            // reformed is only read when TryReform succeeds.
            var done = ReformSystem.TryReform(type, Held(from), to.ID, out var reformed);
            return $"{from.name} -> {to.name}: {(done ? "reformed into " + reformed.Value.Item.ItemDefinition.name : "refused")}; bag {Bag()}";
        }

        public static readonly List<string> Events = new List<string>();
        /// <summary>
        /// The NewDelivery page is the repair job's page, which SetupPage rebuilds with the reform
        /// bridge.
        /// </summary>
        public static NewDeliveryPageUIView Page => RepairJob.Page;

        static PropData Prop(string id, Vector2Int front)
        {
            // The thumbnail uses the lower-left 32x32 of a 64x64 texture, registered under id plus
            // "_Thumb".
            Addressables.Register(id + "_Thumb", Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 32, 32), Vector2.zero));
            var thumbnail = (ThumbnailData)Rows.Make(typeof(ThumbnailData), "AtlasSpriteAddress", id + "_Thumb", "PixelUV", new Rect(0, 0, 32, 32));
            PropTileData Tile(PropRotation direction, Vector2Int size) => Rows.Asset<PropTileData>(id + "_" + direction, "Direction", direction, "Size", size);
            // The right-facing tile swaps the front size, so the 2x1 chairs are 1x2 when facing
            // right; the blue chair is 1x1 both ways.
            return Rows.Asset<PropData>(id, "ID", id, "SubCategoryGUID", "chairs", "ThemeGuid", "forest", "ThumbnailData", thumbnail,
                "Tiles", new[] { Tile(PropRotation.Front, front), Tile(PropRotation.Right, new Vector2Int(front.y, front.x)) });
        }

        /// <summary>The reform job's tables and bag, with the chairs' furniture (2x1 facing front), their theme and colours, the
        /// default UI holding the bag page (a plain page: the job picks the chair as the player would) and the NewDelivery page
        /// with the reform bridge; <paramref name="dye"/> dye in the bag.</summary>
        public static void SetupPage(int dye, bool broom = false)
        {
            // The chairs' furniture under the props' label, which the boot loads.
            foreach (var prop in new[] { Prop("Chair", new Vector2Int(2, 1)), Prop("RedChair", new Vector2Int(2, 1)), Prop("BlueChair", new Vector2Int(1, 1)) })
                Addressables.Register(prop.ID, prop, PropDatabase.PROP_ADDRESSABLE_LABEL_NAME);
            // The "Red" and "Blue" keys match the ColorVariationKey values in the chair's colour
            // rows; the picker tells variants apart by these colours.
            var colours = new ColorVariationDictionary { ["Red"] = new ColorVariationData(Color.red, null), ["Blue"] = new ColorVariationData(Color.blue, null) };
            BroomstickTypeReformDataColumns Broom(uint key, uint source, int amount, params (uint id, BroomstickType type)[] variants) =>
                Rows.Make<BroomstickTypeReformDataColumns>("_key", key, "_sourceItemKey", source, "_requiredIngredientAmount", amount,
                    "<TypeVariationInfos>k__BackingField", variants.Select(v => (object)Rows.Make<BroomstickTypeVariationInfo>("<VariationID>k__BackingField", v.id, "<Type>k__BackingField", v.type)).ToArray());
            // The oak broom 401 is the source, with Speedy 402 and Durable 403 as its type
            // variants; reforming into 402 costs 1 dye and into 403 costs 2. These tables are
            // appended to the colour tables through Setup.
            Setup(Rows.Asset<BroomstickTypeReformTableAsset>("BroomstickTypeReformTableAsset", "_values", new[] {
                    Broom(401, 0, 0, (402, BroomstickType.Speedy), (403, BroomstickType.Durable)), Broom(402, 401, 1), Broom(403, 401, 2) },
                    "_newKeys", new[] { 401u, 402u, 403u }.Select(k => (object)(TalviNex.Core.LowLevelData.UIntPtr)k).ToArray()),
                Rows.Asset<ColorVariationDataTableAsset>("ColorVariationDataTableAsset", "_gridBuildingPropColorVariationDictionary", colours),
                Rows.Asset<GridBuildingInfoTableAsset>("GridBuildingInfoTableAsset",
                    "_mainCategoryFields", new object[] { Rows.Make<GridBuildingMainCategoryInfo>("GUID", "furniture", "Editor_DisplayName", "Furniture") },
                    "_subCategoryFields", new object[] { Rows.Make<GridBuildingSubCategoryInfo>("GUID", "chairs", "MainCategoryGUID", "furniture", "ThumbnailScale", 0.5f) },
                    "_themeRarityFields", new object[0], "_themeFields", new SerializableDictionary<string, GridBuildingThemeInfo>(),
                    "_newThemeFields", new object[] { Rows.Make<GridBuildingThemeInfo>("GUID", "forest", "LocalizedName", Text("Theme.Forest", "Forest")) }));
            // Every definition gets a localized name, and every one except the dye also gets a
            // PropID naming its prop.
            foreach (var (definition, name) in new[] { (Chair, "Chair"), (RedChair, "Red chair"), (BlueChair, "Blue chair"), (Dye, "Dye") })
            {
                LocalizationSettings.StringDatabase.AddEntry(Core.ContentDatabase.Localization.StringTableResources.TABLE_ITEM, definition.name + "_Name", name);
                if (definition != Dye) definition.Attributes.SetAttribute(new Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<string>("PropID", definition.name));
            }
            // The brooms (one category with its icon), each with its type, sprite sheet and no colour variation.
            var brooms = ItemCategory.Create("Broomsticks");
            // The category icon is the one the broom picker shows next to each type.
            brooms.CategoryAttributes.SetAttribute(new Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<Sprite>("CategoryIcon", Sprite.Create(null, new Rect(0, 0, 8, 8), Vector2.zero)));
            // Each broom's description reads like "Swift broom handles Speedy", and the picker
            // shows that text.
            foreach (var (name, id, type, label) in new[] { ("OakBroom", 401u, BroomstickType.Balanced, "Oak broom"), ("SwiftBroom", 402u, BroomstickType.Speedy, "Swift broom"), ("SturdyBroom", 403u, BroomstickType.Durable, "Sturdy broom") })
            {
                var definition = Define(name, id, brooms);
                definition.Attributes.SetAttribute(new Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<BroomstickType>("Type", type));
                definition.Attributes.SetAttribute(new Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<Sprite>("SpriteSheet", Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), Vector2.zero)));
                definition.Attributes.SetAttribute(new Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<string>("ColorVariationKey", ""));
                LocalizationSettings.StringDatabase.AddEntry(Core.ContentDatabase.Localization.StringTableResources.TABLE_ITEM, name + "_Name", label);
                LocalizationSettings.StringDatabase.AddEntry(Core.ContentDatabase.Localization.StringTableResources.TABLE_ITEM, name + "_Description", label + " handles " + type);
            }
            (OakBroom, SwiftBroom, SturdyBroom) = (InventorySystemManager.GetItemDefinition(401u), InventorySystemManager.GetItemDefinition(402u), InventorySystemManager.GetItemDefinition(403u));
            // For the broom page the chair is swapped for an oak broom, so the bag holds only the
            // broom and the dye.
            if (broom)
            {
                InventoryUtility.RemoveItem(InventoryUtility.PlayerInventory, ItemsJob.Info(Chair, 1));
                InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(OakBroom, 1));
            }
            // Dye is added only for a positive count, so the chair-only bag stays without a dye
            // stack.
            if (dye > 0) InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(Dye, dye));

            // The "Playing" map is the one made current below; the page's "UI.NewDelivery" map is
            // added when the page prefab is built.
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            asset.AddActionMap("Playing");
            var delivery = Player.Setup.Prefab("UI/NewDelivery", go =>
            {
                RepairJob.BuildPage(go, asset.AddActionMap("UI.NewDelivery"));
                // The reform bridge sits on a "Reform" child of the delivery bridge's parent and
                // gets its submit and close prompts.
                var bridge = Player.Setup.Fill(UIJobs.Child(go.GetComponentInChildren<TalviNex.UI.NewDelivery.Shared.NewDeliveryUISystemBridge>(true).transform.parent.gameObject, "Reform").AddComponent<ReformUISystemBridge>(), 2);
                Rows.Set(bridge, "_submitPromptString", Text("Reform.Submit", "Reform"));
                Rows.Set(bridge, "_closePromptString", Text("Repair.Close", "Close"));
                // The reform tabs' and the picker's item prefabs.
                var tabs = go.GetComponentInChildren<NewDeliveryCategoryUIViewModel>(true);
                Rows.Set(tabs, "_itemViewPrefab", Player.Setup.Prefab("UI/ReformTab", tab =>
                    Player.Setup.Fill(tab.AddComponent<IndexedImageUIViewModel>(), 2)).AddComponent<CategoryItemUIView>());
                var picker = go.GetComponentInChildren<NewDeliveryItemPickerUIViewModel>(true);
                Rows.Set(Player.Setup.Get(picker, "<_view>k__BackingField"), "_listContainerItemTemplate", Player.Setup.Prefab("UI/ReformPickerItem", item =>
                    Player.Setup.Fill(item.AddComponent<NewDeliveryItemPickerItemUIViewModel>(), 2)));
            });
            // A plain PageUIView stands in for the bag page; its open event below does the
            // picking.
            var bag = Player.Setup.Prefab("UI/NewInventory", go => Player.Setup.Fill(go.AddComponent<PageUIView>(), 1));
            var root = new GameObject("DefaultUI");
            // The root stays inactive while its id and the two templates are set.
            root.SetActive(false);
            var template = Rows.Nested(typeof(RootUI), "UITemplate");
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", new[] { Rows.Make(template, "Id", "NewDelivery", "Prefab", delivery), Rows.Make(template, "Id", "NewInventory", "Prefab", bag) });
            root.SetActive(true);
            // The workshop's effect player gives the reform system its effects (CraftingEffectSequencePlayer): the
            // workstation hides and the other input is blocked while "Reform" (or "ChangeType") and its "_End" play.
            var accelerate = asset.FindActionMap("UI.NewDelivery").AddAction("Accelerate", InputActionType.Button, "<Keyboard>/space");
            var station = new GameObject("Workstation");
            station.SetActive(false);
            Workstation = UIJobs.Child(station, "Interactable");
            // Each effect clip is 0.5 s long; EndState moves every effect state on to its "_End"
            // state.
            station.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { clips = new[] { "Reform", "Reform_End", "ChangeType", "ChangeType_End" }
                .Select(n => new AnimationClip { name = n, length = 0.5f }).ToArray() };
            station.AddComponent<EndState>();
            var effect = station.AddComponent<CraftingEffectSequencePlayer>();
            Rows.Set(effect, "_accelerationInputActionReference", InputActionReference.Create(accelerate));
            Rows.Set(effect, "_interactableObject", Workstation);
            station.SetActive(true);
            // SetContext runs after the station is reactivated, so the effect player has its
            // fields and animator.
            effect.SetContext();
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            // Clearing the events lets each page run report only its own events.
            Events.Clear();
            // The handler simulates the player choosing in the bag.
            UIManager.GetRootUI("DefaultUI").GetUIController<PageUIView>().OnOpenEvent += data =>
            {
                // The player picks the chair in the bag: the page's submit with the chair's stack, as the bag page calls it.
                var options = (SubmitInventoryPageOptions)data;
                // Takes the first stack the page's predicate accepts; First throws if no stack
                // qualifies.
                var chair = InventoryUtility.PlayerInventory.MainItemCollection.GetAllItemStacks().First(st => st.Item != null && options.OnPredicateAvailableItem(default, st));
                Events.Add($"bag offers {chair.Item.ItemDefinition.name}");
                options.OnSubmit(chair, true);
            };
        }

        public static GameObject Workstation;

        /// <summary>The workstation's animator controller: each effect state goes on to its "_End" state.</summary>
        public class EndState : MonoBehaviour
        {
            void Update()
            {
                // Checks layer 0 every frame; at normalized time 1 or more the effect clip has run
                // once.
                var animator = GetComponent<Animator>();
                var state = animator.GetCurrentAnimatorStateInfo(0);
                foreach (var name in new[] { "Reform", "ChangeType" })
                    if (state.IsName(name) && state.normalizedTime >= 1f) animator.Play(name + "_End");
            }
        }

        /// <summary>
        /// Reports whether the workstation's interactable is shown and whether the page's Submit
        /// action is enabled, the two things the effect changes while it plays.
        /// </summary>
        static string Effect()
        {
            var submit = GameInputManager.PlayerInput.actions.FindActionMap("UI.NewDelivery").FindAction("Submit");
            return $"workstation shown {Workstation.activeSelf}, page submit enabled {submit.enabled}";
        }

        /// <summary>
        /// The callback records when the bag closes; RepairJob.Focus then gives the page its input.
        /// </summary>
        public static void Open()
        {
            ReformSystem.OpenReformUI(() => Events.Add("bag closed"));
            RepairJob.Focus();
        }

        public static string Picker()
        {
            var model = Page.GetComponent<NewDeliveryPageUIViewModel>();
            var picker = model.InputFormPresenter.ItemPickerPresenter;
            var ingredient = (TalviNex.UI.NewDelivery.Shared.Models.NewDeliveryItemUIModel)Player.Setup.Get(Object.FindObjectOfType<ReformUISystemBridge>(), "_ingredientItemModel");
            var info = Page.GetComponentInChildren<AdditionalReformInfoUIView>(true).GetComponentsInChildren<TMPro.TMP_Text>(true).Select(t => t.text).Where(t => !string.IsNullOrEmpty(t));
            // The white model is the source, red and blue are the variants, and ">" marks the
            // picker's current index. Owned models get "(owned)", and the dye model gives the
            // needed and the held amount.
            return $"{model.Title}: picker [{string.Join(", ", ((List<TalviNex.UI.NewDelivery.Shared.Models.INewDeliveryItemPickerItemUISchema>)Player.Setup.Get(picker, "_modelList")).Select((m, i) => $"{(i == picker.Index ? ">" : "")}{(m.Color == Color.white ? "source" : m.Color == Color.red ? "red" : m.Color == Color.blue ? "blue" : m.Color.ToString())}{(m.VisibleCheck ? " (owned)" : "")}"))}]; " +
                $"result {string.Join(" | ", info)}; {ingredient.Text} {ingredient.TotalAmount} of {ingredient.InventoryAmount}";
        }

        public static string BroomPicker()
        {
            var model = Page.GetComponent<NewDeliveryPageUIViewModel>();
            var picker = model.InputFormPresenter.ItemPickerPresenter;
            var ingredient = (TalviNex.UI.NewDelivery.Shared.Models.NewDeliveryItemUIModel)Player.Setup.Get(Object.FindObjectOfType<ReformUISystemBridge>(), "_ingredientItemModel");
            var info = Page.GetComponentInChildren<AdditionalReformInfoUIView>(true).GetComponentsInChildren<TMPro.TMP_Text>(true).Select(t => t.text).Where(t => !string.IsNullOrEmpty(t));
            var items = ((List<TalviNex.UI.NewDelivery.Shared.Models.INewDeliveryItemPickerItemUISchema>)Player.Setup.Get(picker, "_modelList")).Cast<TalviNex.UI.NewDelivery.Shared.Models.NewDeliveryItemPickerItemUIModel>();
            // Each broom shows its quoted description and whether it has an icon, with ">" on the
            // current index.
            return $"{model.Title}: picker [{string.Join(", ", items.Select((m, i) => $"{(i == picker.Index ? ">" : "")}'{m.PickingItemDescription}'{(m.Icon ? " icon" : "")}{(m.VisibleCheck ? " (owned)" : "")}"))}]; " +
                $"result {string.Join(" | ", info)}; {ingredient.Text} {ingredient.TotalAmount} of {ingredient.InventoryAmount}";
        }

        public static List<string> BroomPageRun()
        {
            // Three dye covers the swift broom's cost of 1.
            SetupPage(3, true);
            Open();
            var lines = new List<string> { $"broom page on {string.Join(", ", Events)}: {BroomPicker()}" };
            RepairJob.Press("rightArrow");
            lines.Add("right: " + BroomPicker());
            RepairJob.Press("enter", 1.2f);
            // Two seconds cover both 0.5 s clips of the effect before the page and bag are
            // checked.
            PlayerLoopRunner.RunSeconds(2);
            lines.Add($"submit: page open {Page.IsOpened}; {Effect()}; events [{string.Join(", ", Events)}]; bag {Bag()}");
            return lines;
        }

        static string Notice()
        {
            // Reads the queue of the notification center's system presenter; Pull removes the
            // message, so each notice is reported once, and an empty queue gives "none".
            var queue = Player.Setup.Get(Player.Setup.Get(Object.FindObjectOfType<NotificationCenter>(), "_systemNotificationPresenter"), "<Queue>k__BackingField");
            return queue is INotificationQueue<SystemMessageFormat> q && q.HasAny() ? q.Pull().Message : "none";
        }

        public static List<string> PageRun(int dye)
        {
            SetupPage(dye);
            Open();
            var lines = new List<string> { $"page on {string.Join(", ", Events)}: {Picker()}" };
            // The cursor starts on the source, the chair itself, so this submit is refused with a
            // notice.
            RepairJob.Press("enter", 1.2f);
            lines.Add($"submit the chair itself: notice '{Notice()}'; bag {Bag()}");
            RepairJob.Press("rightArrow");
            lines.Add("right: " + Picker());
            // Right moves from the source to red and then to blue; one more right at the end,
            // followed by a left, lands back on red.
            RepairJob.Press("rightArrow");
            lines.Add("right: " + Picker());
            RepairJob.Press("rightArrow");
            RepairJob.Press("leftArrow");
            lines.Add("right at the end, left: " + Picker());
            // Red costs 2 dye, so with 1 dye it is refused with a notice, while with 3 the effect
            // plays.
            RepairJob.Press("enter", 1.2f);
            lines.Add($"submit red: notice '{Notice()}'; page open {Page.IsOpened}; {Effect()}");
            PlayerLoopRunner.RunSeconds(2);
            lines.Add($"after the effect: page open {Page.IsOpened}; {Effect()}; events [{string.Join(", ", Events)}]; bag {Bag()}");
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var chair = Held(Chair).Item;
            // IsReformableItem is checked on the chair for each reform type, and on a freshly
            // created dye item without a type.
            output.WriteLine($"chair reformable: colour {ReformSystem.IsReformableItem(chair, ReformType.Color)}, broomstick type {ReformSystem.IsReformableItem(chair, ReformType.BroomstickType)}; dye {ReformSystem.IsReformableItem(InventorySystemManager.CreateItem(Dye))}");
            // With 1 dye the red chair's cost of 2 is not met; adding 2 more makes 3, enough for
            // the reform.
            InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(Dye, 1));
            output.WriteLine("with 1 dye: " + Reform(Chair, RedChair));
            InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(Dye, 2));
            output.WriteLine("with 3 dye: " + Reform(Chair, RedChair));
            // Dye is not one of the red chair's variants, so this reform is refused.
            output.WriteLine("not a variant: " + Reform(RedChair, Dye));
            output.WriteLine("back to the source: " + Reform(RedChair, Chair));
            // With the blue chair as the tutorial item, the chair is not reformable; with the
            // chair itself as the tutorial item, it reforms for free.
            ReformSystem.EnableTutorialMode(BlueChair);
            output.WriteLine($"tutorial (blue chair): chair reformable {ReformSystem.IsReformableItem(Held(Chair).Item)}");
            ReformSystem.EnableTutorialMode(Chair);
            output.WriteLine("tutorial (chair), no dye: " + Reform(Chair, BlueChair));
            // Tutorial mode is turned off before the page runs, each of which builds fresh tables
            // and a new bag.
            ReformSystem.DisableTutorialMode();
            foreach (var line in PageRun(1)) output.WriteLine("with 1 dye, " + line);
            foreach (var line in PageRun(3)) output.WriteLine("with 3 dye, " + line);
            foreach (var line in BroomPageRun()) output.WriteLine(line);
            return 0;
        }
    }
}
