// The inventory grid. A FancyGridUIView of 3 columns and 2 visible rows, its cells made from a slot
// prefab, shows a bag's stacks through InventoryGridUIViewModel (slots past the stacks are locked, the slot count padded
// to whole rows); the cursor moves by the EventSystem's move events and stops or wraps at the edges; the item-detail view
// shows the selected item's name, stamina and repair values; a fish's size is ranked from its z-score. The detail's name
// sits in a name box 80 wide under its marquee (TextScroller): the job prints the name's offset, centred when it
// fits, and over the seconds after a longer name is shown (2 s still, sliding by what overflows at 16 px/s, 2 s still,
// again from the start).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FancyScrollView;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using TalviNex.UI.Core.UVMP.Components.Fishing;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class ItemGridJob
    {
        /// <summary>
        /// Shared state: Setup fills all four, and Cells, Move, ItemAt and Run read them, so Setup
        /// must run before any of them.
        /// </summary>
        public static InventoryGridUIViewModel Grid;
        public static FancyGridUIView View;
        public static ItemInfoUIView Info;
        public static Inventory Bag;

        /// <summary>
        /// `wrapRows` goes straight to GridView. Run keeps the default of false, so the cursor
        /// stops at the row edges.
        /// </summary>
        public static void Setup(bool wrapRows = false)
        {
            Boot.Start(null, null);
            var food = ItemCategory.Create("Food");
            // Registers each definition and adds its "<name>_Name" entry to the item string table,
            // which gives the detail view a name to show.
            ItemDefinition Item(string name, params AttributeBase[] attributes)
            {
                var definition = ItemDefinition.Create(name, food);
                foreach (var a in attributes) definition.SetAttribute(a);
                InventorySystemManager.RegisterItemDefinition(definition);
                UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.AddEntry(TalviNex.Core.ContentDatabase.Localization.StringTableResources.TABLE_ITEM, name + "_Name", name);
                return definition;
            }
            var bag = new GameObject("Bag");
            // The bag gets its one Main collection before Initialize(true), so it initializes with
            // that collection in place.
            Rows.Set(bag.AddComponent<Inventory>(), "m_ItemCollections", new List<ItemCollection> { new ItemCollection { Name = "Main", Purpose = ItemCollectionPurpose.Main } });
            Bag = bag.GetComponent<Inventory>();
            Bag.Initialize(true);
            // Five stacks in this order: Bread, Plum, Glue, Pebble, Honey. Pebble has no
            // attributes, so its detail shows neither stamina nor repair.
            Bag.AddItem(Item("Bread", new Attribute<int>("EatStaminaRecovery", 10), new Attribute<int>("AdditionalRandomRecoveryValue", 5)), 3);
            Bag.AddItem(Item("Plum", new Attribute<int>("EatStaminaRecovery", 4)), 12);
            Bag.AddItem(Item("Glue", new Attribute<int>("RepairDurability", 20)), 1);
            Bag.AddItem(Item("Pebble"), 7);
            Bag.AddItem(Item("Honey", new Attribute<int>("EatStaminaRecovery", 6)), 2);

            // Move builds its AxisEventData from EventSystem.current, so one must exist before any
            // move.
            EventSystem.current = new GameObject("EventSystem").AddComponent<EventSystem>();
            var page = new GameObject("InventoryPage", typeof(RectTransform));
            // Unity holds back Awake and OnEnable for components under an inactive object until it
            // is activated, so the views only start once their references are all set.
            page.SetActive(false);
            // Three columns and two visible rows make a 96 by 64 viewport of 32-pixel cells.
            View = GridView(page, 3, 2, wrapRows);
            var grid = View.gameObject;
            Grid = grid.AddComponent<InventoryGridUIViewModel>();
            var info = UIJobs.Child(page, "ItemInfo");
            // The 80-wide box is the scroller's restriction: a name whose width fits inside it is
            // centred, and a longer one slides.
            var box = Player.Setup.Obj("NameBox", info.transform);
            ((RectTransform)box.transform).sizeDelta = new Vector2(80, 40);
            var name = Player.Setup.Add<TextMeshProUGUI>(box.transform, "nameTextView");
            Info = (ItemInfoUIView)Player.Setup.Fill(UIJobs.Add<ItemInfoUIView>(info, "_nameTextView", name, "_nameTextScroller", UIJobs.Add<TextScroller>(box, "_text", name, "_restriction", box.transform)), 2);
            // Activating the page starts every component added above at once.
            page.SetActive(true);
            // One frame lets the newly activated components run before anything reads them.
            PlayerLoopRunner.RunFrames(1);
            // The page shows the detail of the item under the cursor.
            View.OnSelectionChanged += (_, index) => Info.SetContent(ItemAt(index)?.Item.ItemDefinition);
        }

        // The grid's cell prefab: a slot view under a FancyGrid item.
        public static GameObject Cell() => Player.Setup.Prefab("UI/InventoryGridItem", go =>
        {
            ((RectTransform)go.transform).sizeDelta = new Vector2(32, 32);
            go.AddComponent<CanvasGroup>();
            go.AddComponent<FancyGridItemUIView>();
            var slotObject = UIJobs.Child(go, "Slot");
            // The slot gets a vertical layout group on its Tooltip child as its tooltip parent.
            var slot = UIJobs.Add<ItemSlotUIView>(slotObject, "_tooltipParentLayoutView", UIJobs.Child(slotObject, "Tooltip").AddComponent<VerticalLayoutGroup>());
            Player.Setup.Fill(slot, 2);
            UIJobs.Add<InventoryGridItemUIViewModel>(go, "_itemSlotView", slot);
        });

        // A grid of `columns` x `rows` visible cells of 32 pixels under `parent`, its cells made from the slot prefab.
        public static FancyGridUIView GridView(GameObject parent, int columns, int rows, bool wrapRows = false)
        {
            var cell = Cell();
            var grid = UIJobs.Child(parent, "Grid");
            var viewport = (RectTransform)UIJobs.Child(grid, "Viewport").AddComponent<RectTransform>().transform;
            // The viewport is 32 pixels per visible cell, e.g. 3 columns and 2 rows give 96 by 64.
            viewport.sizeDelta = new Vector2(32 * columns, 32 * rows);
            UIJobs.Add<Scroller>(grid, "viewport", viewport);
            grid.AddComponent<Selectable>();
            var view = UIJobs.Add<FancyGridUIView>(grid, "startAxisCellCount", columns, "<MaxVisibleRow>k__BackingField", rows, "<WrapRowSelection>k__BackingField", wrapRows,
                "_itemPrefab", cell.GetComponent<FancyGridItemUIView>(), "cellContainer", UIJobs.Child(grid, "Content").transform,
                "_onSelectionChanged", new UnityEvent<FancyGridUIView, int>());
            Player.Setup.Fill(view, 1);
            return view;
        }

        /// <summary>
        /// Indexes the bag's stacks, not a list held by the grid, so it assumes the grid shows the
        /// bag's stacks in bag order. Past the grid's item count it returns null. For example, with
        /// ItemCount 2 and five stacks, min(2, 5) is 2, so index 1 gives Plum and index 2 gives
        /// null.
        /// </summary>
        static Opsive.UltimateInventorySystem.Core.DataStructures.ItemStack ItemAt(int index)
        {
            // Stacks are read only when the grid has items; otherwise the count falls back to 0
            // and every index gives null.
            var stacks = Grid.ItemCount > 0 ? Bag.MainItemCollection.GetAllItemStacks() : null;
            return index < Mathf.Min(Grid.ItemCount, stacks?.Count ?? 0) ? stacks[index] : null;
        }

        /// <summary>
        /// Matches a text object by name with leading underscores ignored, inactive children
        /// included; gives null when none matches.
        /// </summary>
        static string Text(Component root, string child) => root.GetComponentsInChildren<TextMeshProUGUI>(true).FirstOrDefault(t => t.name.TrimStart('_') == child)?.text;

        /// <summary>
        /// Lists the active cells in index order as "index:", then the slot state when it is not
        /// Normal, then the count text. TrimEnd drops the space left when there is no count, so a
        /// normal cell showing 12 reads "1:12".
        /// </summary>
        public static string Cells()
        {
            var cells = View.GetComponentsInChildren<InventoryGridItemUIViewModel>(true).Where(c => c.gameObject.activeInHierarchy).OrderBy(c => c.Index);
            return string.Join(" | ", cells.Select(c =>
            {
                var slot = c.GetComponentInChildren<ItemSlotUIView>(true);
                return $"{c.Index}:{(slot.State == ItemSlotUIViewState.Normal ? "" : slot.State + " ")}{Text(slot, "countView")}".TrimEnd();
            }));
        }

        public static string Move(MoveDirection direction)
        {
            // Sends the move straight to the grid object as a controller would. The frame after
            // lets the selection and the detail view update.
            ExecuteEvents.Execute(View.gameObject, new AxisEventData(EventSystem.current) { moveDir = direction }, ExecuteEvents.moveHandler);
            PlayerLoopRunner.RunFrames(1);
            // Stamina is printed only while its view is active, so items without the attribute
            // show nothing here; the repair part works the same way.
            var stamina = Player.Setup.Get(Info, "_staminaRecoveryView") is GameObject s && s.activeSelf ? $", stamina {Text(Info, "staminaRecoveryAmountTextView")}" : "";
            var repair = Player.Setup.Get(Info, "_durabilityRecoveryView") is GameObject d && d.activeSelf ? $", repairs {Text(Info, "durabilityRecoveryAmountTextView")}" : "";
            // When the detail view is inactive, the line reads "no detail" in place of a name.
            var detail = Info.gameObject.activeSelf ? Text(Info, "nameTextView") + stamina + repair : "no detail";
            return $"{direction} -> {View.SelectedIndex} ({detail})";
        }

        /// <summary>
        /// Wraps the three-argument overload so the rank index can be read inline.
        /// </summary>
        static int Rank(FishRankIconUIViewModel rank, float size, IFishData fish, bool positive)
        {
            rank.UpdateRankIndex(size, fish, positive);
            return rank.Index;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            // Setup leaves the grid empty. The stacks are set here, and the frame after lets the
            // cells refresh.
            Setup();
            Grid.SetItemStacks(Bag.MainItemCollection.GetAllItemStacks());
            PlayerLoopRunner.RunFrames(1);
            // Padding to whole rows turns 5 stacks in 3 columns into ceil(5 / 3) = 2 rows, which
            // is 6 slots.
            output.WriteLine($"5 stacks: {Grid.GetDisplayItemCount()} slots, cells {Cells()}");
            // Makes the grid object the EventSystem's current selection before the moves start.
            EventSystem.current.SetSelectedGameObject(View.gameObject);
            // A move of None leaves the cursor in place and shows where it starts.
            output.WriteLine(Move(MoveDirection.None));
            // Left from the first cell tries the left edge; with wrapping off, the cursor should
            // stay put.
            output.WriteLine(Move(MoveDirection.Left));
            // Walks to the right end of the top row and one step further, drops a row, goes left,
            // then tries past the bottom row and comes back up.
            foreach (var step in new[] { MoveDirection.Right, MoveDirection.Right, MoveDirection.Right, MoveDirection.Down, MoveDirection.Left, MoveDirection.Down, MoveDirection.Up })
                output.WriteLine(Move(step));
            // The name's anchoredPosition.x is the offset the marquee moves, read before and after
            // each wait below.
            var name = (RectTransform)Info.GetComponentsInChildren<TextMeshProUGUI>(true).First(t => t.name == "nameTextView").transform;
            // Records the current name's offset, then moves Down to select the next item before
            // timing its slide.
            var marquee = $"name marquee: {Text(Info, "nameTextView")} x {name.anchoredPosition.x:0.#}; {Move(MoveDirection.Down)}: slid";
            // The waits add up to 1, 2.25, 3.5 and 5 s, and the offset is negated so the slide
            // prints as positive. After the 2 s hold, 2.25 s gives 0.25 × 16 = 4 px and 3.5 s
            // gives 1.5 × 16 = 24 px, each capped at the name's overflow.
            foreach (var seconds in new[] { 1f, 1.25f, 1.25f, 1.5f }) { PlayerLoopRunner.RunSeconds(seconds); marquee += $" {-name.anchoredPosition.x:0.#}"; }
            output.WriteLine(marquee + " (at 1, 2.25, 3.5, 5 s)");
            // The grid drops to two stacks while the cursor may still sit beyond them; the line
            // shows where the cursor and slots end up.
            Grid.SetItemStacks(Bag.MainItemCollection.GetAllItemStacks().Take(2));
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"2 stacks: {Grid.GetDisplayItemCount()} slots, cursor {View.SelectedIndex}, cells {Cells()}");

            // A carp whose size range runs from 10 to 30 cm.
            var fish = Rows.Asset<FishDataAsset>("Carp", "_sizeRange", new Vector2(10, 30));
            var rankObject = UIJobs.Child(View.transform.parent.gameObject, "FishRank");
            rankObject.AddComponent<Image>();
            // Three z-score thresholds in ascending order, against which each size's z-score is
            // ranked.
            var rank = UIJobs.Add<FishRankIconUIViewModel>(rankObject, "_zScores", new[] { 0.84f, 1.28f, 1.65f });
            // The two-argument overload is used for sizes on both sides of the range, 12 cm being
            // near its small end.
            output.WriteLine("fish rank (10-30 cm): " + string.Join(", ", new[] { 20f, 25f, 27f, 29.5f, 12f }.Select(size => { rank.UpdateRankIndex(size, fish); return $"{size} cm {rank.Index}"; }))
                + $"; 12 cm on the large side only: {Rank(rank, 12f, fish, true)}");
            return 0;
        }
    }
}
