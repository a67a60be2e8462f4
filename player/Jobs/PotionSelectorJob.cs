// Quick-use a potion from the potion selector. The open input (the player's "Open PotionSelector"
// action, R here, heard by PlayerInputController while the quick slot is usable) opens the selector on the first theme usable here; its slots show the theme's potions
// (the encyclopedia's locked ones as "???", counts with child variants, none in the bag or not allowed here disabled);
// up/down switch between unlocked themes, left/right move the cursor; submit equips the potion in the quick slot,
// closes the selector and takes it in hand and uses it; a refused submit keeps it open. Keys: left, right, up, down,
// enter, esc, open, "restrict <theme>".
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using TalviNex.Core.PotionUsage;
using TalviNex.LevelTheme;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TalviNex.UI.PotionSelector.ViewModels;
using TalviNex.UI.PotionSelector.Views;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds the potion selector with its input, then drives it by key names and prints its slots
    /// after each.
    /// </summary>
    public static class PotionSelectorJob
    {
        /// <summary>
        /// Selector and View are set by Setup and read by State.
        /// </summary>
        public static PotionSelectorUIViewModel Selector;
        public static PotionSelectorUIView View;
        public static ItemDefinition Heal, Jump, BigJump, Star;

        /// <summary>
        /// Creates a definition in the base potion's category with a LevelTheme and an optional
        /// parent. It registers the definition and an "Item" name string keyed name + "_Name".
        /// </summary>
        static ItemDefinition Potion(string name, LevelThemeType theme, ItemDefinition parent = null)
        {
            var definition = ItemDefinition.Create(name, PotionsJob.Potion.Category);
            definition.Attributes.SetAttribute(new Attribute<LevelThemeType>("LevelTheme", theme));
            if (parent != null) definition.SetParent(parent);
            InventorySystemManager.RegisterItemDefinition(definition);
            UnityEngine.Localization.Settings.LocalizationSettings.RegisterString("Item", name + "_Name", name);
            return definition;
        }

        public static void Setup()
        {
            // Loaded theme assets are destroyed, then one asset per theme is registered fresh,
            // unregistered first.
            foreach (var old in Resources.LoadAll<LevelThemeAsset>("LevelThemes")) Object.DestroyImmediate(old);
            foreach (var theme in new[] { LevelThemeType.GreenForest, LevelThemeType.RainbowForest, LevelThemeType.StarSeaCave })
            {
                Resources.Unregister("LevelThemes/" + theme);
                Resources.Register("LevelThemes/" + theme, Rows.Asset<LevelThemeAsset>(theme.ToString(), "_themeType", theme));
            }
            // ItemHoldJob's setup supplies the Hands used by the selector and the hold state that
            // is printed.
            ItemHoldJob.Setup();
            var pages = new[] { "SlimePotion", "HealPotion", "JumpPotion", "StarPotion" }.Select(n => Rows.Asset<RecipeInfo>(n)).ToArray();
            Resources.Unregister("Encyclopedia Content Data");
            // Four recipe pages, one per potion name, form the Potion category; Encyclopedia.Reset
            // comes after the data is registered.
            Resources.Register("Encyclopedia Content Data", Rows.Asset<EncyclopediaContentData>("Encyclopedia Content Data", "_contents",
                new[] { Rows.Make<EncyclopediaContentData.Category>("DataType", Encyclopedia.DataType.Potion, "Pages", pages) }, "_levelThemes", new object[0]));
            Encyclopedia.Reset();
            // The base potion is made a green-forest potion with a registered name.
            PotionsJob.Potion.Attributes.SetAttribute(new Attribute<LevelThemeType>("LevelTheme", LevelThemeType.GreenForest));
            UnityEngine.Localization.Settings.LocalizationSettings.RegisterString("Item", PotionsJob.Potion.name + "_Name", PotionsJob.Potion.name);
            Heal = Potion("HealPotion", LevelThemeType.GreenForest);
            Jump = Potion("JumpPotion", LevelThemeType.RainbowForest);
            // BigJumpPotion is a child of JumpPotion, and both are rainbow-forest potions.
            BigJump = Potion("BigJumpPotion", LevelThemeType.RainbowForest, Jump);
            PotionsJob.Potion.TryGetAttributeValue("Product", out PotionProduct product);
            // Only Heal and BigJump copy the base potion's Product attribute.
            foreach (var thrown in new[] { Heal, BigJump }) thrown.Attributes.SetAttribute(new Attribute<PotionProduct>("Product", product));
            Star = Potion("StarPotion", LevelThemeType.StarSeaCave);
            // The StarPotion page is never unlocked here, while the other three are.
            foreach (var id in new[] { "SlimePotion", "HealPotion", "JumpPotion" }) Encyclopedia.Unlock(id);
            // Two BigJump potions are the only ones added to the bag.
            InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(BigJump, 2));

            // The player's "Open PotionSelector" action (bound here to R), heard by the player's input controller.
            var playing = GameInputManager.PlayerInput.actions.FindActionMap("Playing");
            // Actions can be added to an Input System map only while it is disabled, so it is
            // re-enabled afterwards.
            playing.Disable();
            playing.AddAction("Open PotionSelector", InputActionType.Button, "<Keyboard>/r");
            playing.Enable();
            // A new map holds the selector's keys, and Action wraps each button binding in a
            // reference.
            var map = GameInputManager.PlayerInput.actions.AddActionMap("UI.PotionSelector");
            InputActionReference Action(string name, string key) => InputActionReference.Create(map.AddAction(name, InputActionType.Button, "<Keyboard>/" + key));
            var navigate = map.AddAction("Navigate", InputActionType.Value);
            navigate.AddCompositeBinding("2DVector").With("Up", "<Keyboard>/upArrow").With("Down", "<Keyboard>/downArrow")
                .With("Left", "<Keyboard>/leftArrow").With("Right", "<Keyboard>/rightArrow");

            var quickSlot = new GameObject("QuickSlot");
            // Inactive while the inventory and categories are set.
            quickSlot.SetActive(false);
            var slots = quickSlot.AddComponent<QuickSlotController>();
            Rows.Set(slots, "_inventory", InventoryUtility.PlayerInventory);
            Rows.Set(slots, "_selectedCategories", new[] { PotionsJob.Potion.Category });
            quickSlot.SetActive(true);
            PlayerLoopRunner.Build(() => UIJobs.Add<TalviNex.Input.PlayerInputController>(LegacyHoldingJob.Ellie, "_quickSlotController", slots));

            var go = new GameObject("PotionSelector", typeof(RectTransform));
            go.SetActive(false);
            View = go.AddComponent<PotionSelectorUIView>();
            // Three slot views, each with a Tooltip layout child.
            Rows.Set(View, "_itemSlotViews", Enumerable.Range(0, 3).Select(i =>
            {
                var slot = TalviNex.Player.Setup.Add<ItemSlotUIView>(go.transform, "Slot" + i);
                Rows.Set(slot, "_tooltipParentLayoutView", TalviNex.Player.Setup.Add<UnityEngine.UI.VerticalLayoutGroup>(slot.transform, "Tooltip"));
                return slot;
            }).ToArray());
            Rows.Set(View, "_navigateInputAction", InputActionReference.Create(navigate));
            Rows.Set(View, "_submitInputAction", Action("Submit", "enter"));
            Rows.Set(View, "_closeInputAction", Action("Cancel", "escape"));
            TalviNex.Player.Setup.Fill(View, 3);
            // Potions are filtered and ordered by the base potion category, and a new "Throwable"
            // category serves as the throwable one.
            Selector = UIJobs.Add<PotionSelectorUIViewModel>(go, "_view", View, "_legacyQuickSlotController", slots, "_holdingItemInputController", ItemHoldJob.Hands,
                "_filteringItemCategory", PotionsJob.Potion.Category, "_itemCategoriesSlotOrder", new[] { PotionsJob.Potion.Category },
                "_throwableItemCategory", ItemCategory.Create("Throwable"));
            go.SetActive(true);
        }

        public static void Open() => Press("r");

        /// <summary>
        /// Holds the key for 0.1 s, then lets 0.2 s pass after release.
        /// </summary>
        public static void Press(string key)
        {
            InputSystem.PressKey(key);
            PlayerLoopRunner.RunSeconds(0.1f);
            InputSystem.ReleaseKey(key);
            PlayerLoopRunner.RunSeconds(0.2f);
        }

        public static string State()
        {
            // An empty tooltip shows as "-". Otherwise the slot shows its name, count text and
            // state, and ">" marks the selected index.
            var slots = ((ItemSlotUIView[])TalviNex.Player.Setup.Get(View, "_itemSlotViews")).Select((s, i) =>
            {
                var name = ((TMPro.TMP_Text)TalviNex.Player.Setup.Get(s, "_tooltipView")).text;
                var shown = string.IsNullOrEmpty(name) ? "-" : $"{name} {((TMPro.TMP_Text)TalviNex.Player.Setup.Get(s, "_countView")).text} {s.State}";
                return (i == View.SelectedSlotIndex ? ">" : "") + shown;
            });
            return $"open {View.IsOpened}, theme {Selector.SelectedThemeIndex} available {View.IsThemeAvailable}, slots [{string.Join(", ", slots)}]; {ItemHoldJob.State()}, big jump potions {InventoryUtility.GetItemCount(null, BigJump)}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // The array is the scripted line sequence handed to Jobs.Lines along with input.
            Jobs.Lines(input, output, new[] { "open", "right", "enter", "up", "up", "left", "enter", "wait", "restrict RainbowForest", "open", "enter", "wait" }, line =>
            {
                // "open" adds 0.6 s after the press. "restrict" parses the theme name after its 9
                // characters, and Enum.Parse throws on an unknown name. Arrow and esc words map to
                // key names, and other words such as "enter" pass through unchanged.
                if (line == "wait") PlayerLoopRunner.RunSeconds(1.5f);
                else if (line == "open") { Open(); PlayerLoopRunner.RunSeconds(0.6f); }
                else if (line.StartsWith("restrict ")) PotionUsageRestrictionManager.SetAvailableTheme((LevelThemeType)System.Enum.Parse(typeof(LevelThemeType), line.Substring(9)));
                else Press(line == "esc" ? "escape" : line == "up" ? "upArrow" : line == "down" ? "downArrow" : line == "left" ? "leftArrow" : line == "right" ? "rightArrow" : line);
                // State is printed after every line.
                output.WriteLine($"{line}: {State()}");
            });
            return 0;
        }
    }
}
