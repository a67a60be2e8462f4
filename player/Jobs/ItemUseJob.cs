// Item actions that open things and add props. A furniture box opened from the bag takes one box,
// shows the prize it rolled from its pool in the random-box popup and, once the popup has closed, puts the prize in the
// bag; with no free slot the box stays shut. A chair kit adds its prop to the player's furniture and is used up. A tonic
// raises the fatigue status level: the limit grows by a level's worth and the maximum and current fatigue with it.
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Core.ContentDatabase;
using TalviNex.GridBuildingSystem;
using TalviNex.ItemPoolingRule;
using UnityEngine;
using UnityEngine.AddressableAssets;
using static TalviNex.Core.ContentDatabase.RandomBoxItemPool;

namespace TalviNex.Player
{
    public static class ItemUseJob
    {
        /// <summary>
        /// Setup fills these, and Run builds bag contents and action calls from them.
        /// </summary>
        public static ItemDefinition Box, Chair, Kit, Tonic;

        /// <summary>
        /// The box's pool has one weight group, "common", at weight 1, and one random pool in that
        /// group whose only rule lists Chair, so every roll gives a chair. The box names its pool
        /// by the same "FurnitureBox" key, and the kit's PropID matches the registered Chair01
        /// prop. The furniture owner starts with an empty inventory that is not saved.
        /// </summary>
        public static Inventory Setup()
        {
            var furniture = ItemCategory.Create("Furniture");
            Chair = ItemDefinition.Create("Chair", furniture);
            // The chair carries an icon built from an 8 by 8 texture.
            Chair.Attributes.SetAttribute(new Attribute<Sprite>(InventoryPredefinedRule.ITEM_ICON_NAME_ATTRIBUTE_NAME, Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero)));
            var pool = Rows.Make<RandomItemPool>("GroupGUID", "common", "_randomItemPoolingRuleSet",
                Rows.Make<ItemPoolingRuleSet>("_rules", new object[] { Rows.Make<FixedItemDefinitionListRule>("_itemDefinitions", new[] { Chair }) }));
            var boxes = new RandomBoxItemPoolDictionary { ["FurnitureBox"] = Rows.Asset<RandomBoxItemPool>("FurnitureBox", "ID", "FurnitureBox",
                "_weightGroups", new object[] { Rows.Make<WeightGroup>("Name", "Common", "GUID", "common", "Weight", 1f) }, "_randomItemPools", new object[] { pool }) };
            Addressables.Clear();
            Addressables.Register("Chair01", Rows.Asset<PropData>("Chair01", "ID", "Chair01", "SubCategoryGUID", "chairs"), PropDatabase.PROP_ADDRESSABLE_LABEL_NAME);
            Rows.Database(Rows.Asset<RandomBoxItemPoolTable>("RandomBoxItemPoolTable", "_randomBoxItemPoolDictionary", boxes));
            RandomItemBoxJob.Setup();
            // Gives the rolled chair its name, "a chair", for the popup.
            UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.AddEntry("Item", "Chair_Name", "a chair");
            var bag = InventoryUtility.PlayerInventory;
            bag.gameObject.tag = "Player";
            Box = ItemDefinition.Create("FurnitureBoxItem", furniture);
            Box.Attributes.SetAttribute(new Attribute<string>(ContentDatabaseKeys.ItemDefinition.RandomItemPoolID, "FurnitureBox"));
            Kit = ItemDefinition.Create("ChairKit", furniture);
            Kit.Attributes.SetAttribute(new Attribute<string>("PropID", "Chair01"));
            Tonic = ItemDefinition.Create("Tonic", furniture);
            foreach (var d in new[] { Chair, Box, Kit, Tonic }) InventorySystemManager.RegisterItemDefinition(d);
            var owner = UIJobs.Child(bag.gameObject, "Furniture").AddComponent<PropDataInventoryOwner>();
            Rows.Set(owner, "_useSave", false);
            Rows.Set(owner, "_inventory", new PropDataInventory());
            return bag;
        }

        /// <summary>
        /// Lists only the stacks with an amount, as "name xN".
        /// </summary>
        static string Bag(Inventory bag) => string.Join(", ", bag.MainItemCollection.GetAllItemStacks().Where(s => s.Amount > 0).Select(s => $"{s.Item.name} x{s.Amount}"));

        /// <summary>
        /// LINQ's First throws when the bag has no stack of `d`, so every call here expects the
        /// item to be present.
        /// </summary>
        static ItemInfo Stack(Inventory bag, ItemDefinition d) => bag.MainItemCollection.GetAllItemStacks().First(s => s.Item?.ItemDefinition == d).ItemInfo;

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var bag = Setup();
            // Two boxes: one is opened now, and the other is tried later once the bag is full.
            bag.AddItem(Box, 2);
            bag.AddItem(Kit, 1);
            var open = new PickRandomItemAction();
            open.InvokeAction(Stack(bag, Box), null);
            // Five seconds give the popup time to appear before it is looked up.
            PlayerLoopRunner.RunSeconds(5);
            var popup = Object.FindObjectOfType<RandomItemBoxPopup>();
            output.WriteLine($"box opened: popup shows {popup?.transform.Find("Name").GetComponent<TMPro.TextMeshProUGUI>().text ?? "nothing"}; bag {Bag(bag)}");
            popup.CloseRandomBoxItemBoxPopup();
            // After the close, 1.5 s pass before the bag is read again, since the prize goes in
            // only once the popup has closed.
            PlayerLoopRunner.RunSeconds(1.5f);
            output.WriteLine($"popup closed: bag {Bag(bag)}");

            var addProp = new PropAddAction();
            addProp.InvokeAction(Stack(bag, Kit), null);
            var furniture = bag.GetComponentInChildren<PropDataInventoryOwner>().Inventory;
            // Lists each furniture entry as its prop ID and total amount.
            output.WriteLine($"chair kit used: furniture {string.Join(", ", furniture.ItemCollection.Select(i => $"{i.GridBuildingAsset?.ID} x{i.TotalAmount}"))}; bag {Bag(bag)}");

            var fatigue = UIJobs.Child(bag.gameObject, "Fatigue").AddComponent<Fatigue>();
            // The status level is zeroed before the tonic, so the level shown starts from none.
            PixelCrushers.DialogueSystem.DialogueLua.SetVariable("StatusLevel_Fatigue", 0);
            fatigue.MaxValue = 100;
            fatigue.CurrentValue = 70;
            // Two tonics go in; the one left after drinking is removed below so it takes no slot
            // during the full-bag check.
            bag.AddItem(Tonic, 2);
            new IncreaseFatigueAction().InvokeAction(Stack(bag, Tonic), null);
            output.WriteLine($"tonic drunk: fatigue level {StatusLevelController.GetStatusLevel("Fatigue")}, {fatigue.CurrentValue}/{fatigue.MaxValue}; bag {Bag(bag)}");
            InventoryUtility.RemoveItem(bag, new ItemInfo(Stack(bag, Tonic).Item, 1));
            // The level lives in a dialogue variable, which outlives a boot: back to none for what runs next.
            PixelCrushers.DialogueSystem.DialogueLua.SetVariable("StatusLevel_Fatigue", 0);

            // The apple and the gem are there to take the remaining room, so the second box has no
            // free slot for a prize.
            bag.AddItem(ItemsJob.Apple, 1);
            bag.AddItem(ItemsJob.Gem, 1);
            open.InvokeAction(Stack(bag, Box), null);
            PlayerLoopRunner.RunSeconds(1);
            // Only one second passes here, since a popup would appear within that time if the box
            // had opened.
            output.WriteLine($"box with the bag full: popup {(Object.FindObjectOfType<RandomItemBoxPopup>() ? "shown" : "none")}; bag {Bag(bag)}");
            // The string table is shared, so the entry added in Setup is taken out again.
            UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetTable("Item").RemoveEntry("Chair_Name");
            return 0;
        }
    }
}
