/*
 * Checks storage boxes, display tables, item use, the map and repair kits, placed chests, stairs,
 * item droppers, button mashing and bait unequipping. Some tests match fragments of a job's
 * report, and the rest build objects through a job's Setup and assert on inventories directly.
 * Storage tests rely on StorageJob.Opened being set by a box's Open, and they close it again
 * afterwards. Seeded Random.InitState calls make drop spots repeatable.
 */
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Player;
using UnityEngine;
using Xunit;

namespace TalviNex.Tests
{
    public class StorageDisplayTablesAndDropsTests
    {
        /// <summary>
        /// Strips carriage returns so every expectation here can use "\n" whatever newlines the job
        /// wrote.
        /// </summary>
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString().Replace("\r", "");
        }

        /// <summary>
        /// Level 1 opens one 8-slot page, level 5 gives 24/16/0, and an unknown box reads -1.
        /// Closing keeps the game paused until a moment later. With 12 herbs in the bag, the gift
        /// of 9 goes whole to the shed, yet 8 more join the bag to make 20. Mailing takes Herb x12
        /// and Stone x2 and empties both static storages.
        /// </summary>
        [Fact]
        public void StorageBoxesUnlockPagesTakeOverflowSaveAndMailTheirContents()
        {
            var text = Run("storage");
            Assert.Contains("shed: level 1, pages 8/0/0\n", text);
            Assert.Contains("one level more: Lua level 5 (start 1), pages 24/16/0; unknown box -1\n", text);
            Assert.Contains("opened: trading the shed True, paused True; available: Herb True, Cookie False, Ribbon False, Stone False\n", text);
            Assert.Contains("closed: close events 1, paused True\n", text);
            Assert.Contains("a moment later: paused False\n", text);
            Assert.Contains("gift of 9 herbs with 12 in the bag: bag Herb 12, shed Herb x9\n", text);
            Assert.Contains("gift of 8 more: bag Herb 20, shed Herb x9\n", text);
            Assert.Contains("loaded: level 5, pages 24/16/0, Herb x9\n", text);
            Assert.Contains("static storages mailed: StorageItems [ContainsItem, ReceivedToday] Herb x12 Stone x2; shed empty, cellar empty\n", text);
        }

        /// <summary>
        /// Taking the painting empties only its own slot and leaves the doll on the second, so
        /// items keep their slot positions. The keeper's conversation closes the table and reopens
        /// Gallery when it ends. Another conversation ending leaves the table closed.
        /// </summary>
        [Fact]
        public void DisplayTablesShowEachPlacedItemOnItsSlotAndRefuseOtherCategories()
        {
            var text = Run("displaytable");
            Assert.Contains("opened: title Gallery, available: Painting True, Doll True, Plant False\n", text);
            Assert.Contains("painting placed: PaintingModel(Clone), empty\n", text);
            Assert.Contains("doll placed: PaintingModel(Clone), DollModel(Clone); Lua category of the first 1\n", text);
            Assert.Contains("painting taken: empty, DollModel(Clone)\n", text);
            Assert.Contains("doll filtered: doll waves\n", text);
            Assert.Contains("the keeper talking: conversation active True, table open False\nthe keeper done: conversation active False, table open Gallery\n", text);
            Assert.Contains("another conversation ended: table open False\n", text);
        }

        /// <summary>
        /// The box's chair reaches the bag only after the popup closes. The tonic lifts fatigue to
        /// level 1 with 90/120.
        /// </summary>
        [Fact]
        public void ARandomBoxGivesItsPrizeAfterThePopupAPropKitAddsItsPropAndATonicRaisesTheFatigueLimit()
        {
            var text = Run("itemuse");
            Assert.Contains("box opened: popup shows a chair; bag FurnitureBoxItem x1, ChairKit x1\n", text);
            Assert.Contains("popup closed: bag FurnitureBoxItem x1, ChairKit x1, Chair x1\n", text);
            Assert.Contains("chair kit used: furniture Chair01 x1; bag FurnitureBoxItem x1, Chair x1\n", text);
            Assert.Contains("tonic drunk: fatigue level 1, 90/120; bag FurnitureBoxItem x1, Tonic x1, Chair x1\n", text);
            Assert.Contains("box with the bag full: popup none; bag FurnitureBoxItem x1, Apple x1, Chair x1, Gem x1\n", text);
        }

        /// <summary>
        /// A kit mends 3 up to the maximum: 5 + 3 = 8, then 8 + 3 stops at 10. A kit is spent and
        /// an effect added only when a repair happens. With no broomstick or an unworn one, the
        /// kits stay at 3 and the player is told why.
        /// </summary>
        [Fact]
        public void TheMapShowsItsPopupOverTheInventoryPageAndIsKeptARepairKitMendsOnlyAnEquippedWornBroomstick()
        {
            var text = Run("maprepair");
            Assert.Contains("map used: inventory open True, map popup shown, maps 1\nmap cancelled on Close: popup gone\n", text);
            Assert.Contains("kit with nothing equipped: no broomstick, kits 3, told 'There is no broomstick to repair.', effects on the player 0\n", text);
            Assert.Contains("broomstick equipped: its vehicle under the player True, hidden True\n", text);
            Assert.Contains("kit on a new broomstick: broomstick 10/10, kits 3, told 'The broomstick needs no repair.', effects on the player 0\n", text);
            Assert.Contains("kit on a broomstick worn to 5, from the open inventory: broomstick 8/10, kits 2, told 'none', effects on the player 1; inventory open True\n", text);
            Assert.Contains("another kit: broomstick 10/10, kits 1, told 'none', effects on the player 2\n", text);
        }

        /// <summary>
        /// Level 3 gives pages 4/2. A chest holding herbs cannot be picked up and the player is
        /// told 'Empty it first.'. Moving it to 1,0 or reloading keeps the level and the contents.
        /// </summary>
        [Fact]
        public void APlacedStorageChestKeepsItsLevelAndContentsWhenMovedOrReloadedAndGoesBackToTheCatalogueOnlyEmpty()
        {
            var text = Run("placedstorage");
            Assert.Contains("select Chest, enter: chest level 1, pages 2/0, holds nothing, saved as True; placed at 0,0, not held, catalogue chests 1/1\n", text);
            Assert.Contains("level 3 set from Lua, 3 herbs put in: chest level 3, pages 4/2, holds Herb x3, saved as True\n", text);
            Assert.Contains("enter, x: no chest; not placed, held, catalogue chests 1/1; told 'Empty it first.'\n", text);
            Assert.Contains("right, enter: chest level 3, pages 4/2, holds Herb x3, saved as True; placed at 1,0, not held, catalogue chests 1/1\n", text);
            Assert.Contains("load: chest level 3, pages 4/2, holds Herb x3, saved as True; placed at 1,0, not held, catalogue chests 1/1\n", text);
            Assert.Contains("enter, x: no chest; not placed, not held, catalogue chests 0/1\n", text);
        }

        /// <summary>
        /// The level changes only when the player leaves the stairs towards a level, so stepping
        /// back down from halfway stays on 0. Level 1's wall is ignored only while the player is on
        /// level 0.
        /// </summary>
        [Fact]
        public void StairsPutThePlayerOnTheLevelTheyLeaveTowardsAndOtherLevelsWallsAreIgnored()
        {
            var text = Run("stairs");
            Assert.Contains("halfway up, beside the upper wall: level 0, upper wall ignored True\nback down from halfway: level 0\n", text);
            Assert.Contains("up the stairs: level 1, upper wall ignored False\ndown the stairs: level 0\n", text);
            Assert.Contains("on the bridge: sorting group at z 2.5, holding the sprite True\noff the bridge: sorting group at z 0\n", text);
        }

        /// <summary>
        /// Items stay previews until they land, and three stacks of 2 apples add up to Apple 6.
        /// Spots sit on a 1/16 grid: 2.3125 = 37/16, 2.875 = 46/16, 12.4375 = 199/16 and 0.0625 =
        /// 1/16.
        /// </summary>
        [Fact]
        public void ADropperDrawsNewSpotsUntilNoneLandsInABlockedPlaceAndSnapsThemToThePixelGrid()
        {
            var text = Run("dropper");
            Assert.Contains("falling: 3 previews, dropped []\n", text);
            Assert.Contains("landed: [2 Apple at (2.3125, 10, 1), 2 Apple at (2.5, 10, 1), 2 Apple at (2.875, 10, 1)]; in the pond 0; drop-complete events 3\n", text);
            Assert.Contains("picked up: Apple 6, on the ground []\n", text);
            Assert.Contains("chest opened by the player at (13, 0): gem in the air at (11.25, 0.85), dropped []\ngem landed: [1 Gem at (12.4375, 0.0625, 1)]\n", text);
        }

        [Fact]
        public void ADropSpotIsCheckedWhereItIsSnappedSoNoneLandsOnThePondsEdge()
        {
            var output = new StringWriter();
            // Reruns the dropper job with the argument "1" and requires that no landed apple is
            // counted in the pond.
            Assert.Equal(0, Jobs.Run("dropper", new[] { "1" }, new StringReader(""), output));
            Assert.Contains("; in the pond 0;", output.ToString());
        }

        /// <summary>
        /// Starting the mashing pauses both input and game time. Each queued key gets its own frame
        /// so every press is read, and three presses lift the value above 95. Left alone for 11 s,
        /// the gauge fails once, stops mashing and lifts both pauses.
        /// </summary>
        [Fact]
        public void RandomMashingCountsEveryBoundPressAndAGaugeLeftAloneFailsAndLiftsThePause()
        {
            var controller = ButtonMashingJob.Setup(MashingType.Random);
            var value = controller.GetComponent<ButtonMashingValueController>();
            var failed = 0;
            controller.OnMashingFailed += () => failed++;
            controller.InvokeMashingStartEvent();
            Assert.True(PauseController.IsInputPaused && PauseController.IsGameTimePaused);
            foreach (var key in new[] { "a", "a", "a" }) { UnityEngine.InputSystem.InputSystem.QueueKey(key); PlayerLoopRunner.RunFrames(1); }
            Assert.True(value.CurrentValue > 95f);
            PlayerLoopRunner.RunSeconds(11);
            Assert.Equal(1, failed);
            Assert.False(controller.ButtonMashing.IsMashing);
            Assert.False(PauseController.IsInputPaused || PauseController.IsGameTimePaused);
        }

        /// <summary>
        /// Worms stack to 3 and all 3 are equipped. Then 30 apples and 1 loose worm go into the
        /// bag, which leaves room for only part of the bait. Unequipping reports false, yet 2 move
        /// in: 1 + 2 = 3 in the bag and 1 still equipped.
        /// </summary>
        [Fact]
        public void BaitUnequippedIntoABagWithRoomForPartMovesThatPartAndReportsFailure()
        {
            var equipment = EquipJob.Setup();
            EquipJob.Worm.Attributes.SetAttribute(new Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<int>("StackSize", 3));
            var bag = InventoryUtility.PlayerInventory;
            InventoryUtility.AddItem(bag, ItemsJob.Info(EquipJob.Worm, 3));
            Assert.True(equipment.TryEquip(bag.MainItemCollection.GetAllItemStacks().First(s => s.Item?.ItemDefinition == EquipJob.Worm).ItemInfo));
            InventoryUtility.AddItem(bag, ItemsJob.Info(ItemsJob.Apple, 30));
            InventoryUtility.AddItem(bag, ItemsJob.Info(EquipJob.Worm, 1));
            Assert.False(equipment.TryUnequip(InventoryUtility.EQUIPMENT_SLOT_NAME_BAIT, bag.MainItemCollection));
            Assert.Equal(3, InventoryUtility.GetItemCount(null, EquipJob.Worm));
            Assert.Equal(1, InventoryUtility.GetBaitEquipmentInfo().Amount);
        }

        /// <summary>
        /// Each keepsake has its own definition, so none stack and each takes a slot. Level 4 opens
        /// pages 24/8/0 for 32 slots. The first 32 adds return 1 each and the 33rd returns 0.
        /// </summary>
        [Fact]
        public void AStorageFillsItsFirstPageThenTheNextAndRefusesWhatItsLevelHasNoSlotFor()
        {
            StorageJob.Setup();
            var box = StorageJob.Box("Shed");
            box.SetUnlockLevel(4);
            var added = Enumerable.Range(0, 33).Select(i =>
            {
                var definition = ItemDefinition.Create("Keepsake" + i, StorageJob.Stone.Category);
                InventorySystemManager.RegisterItemDefinition(definition);
                return InventoryUtility.AddItem(box.Inventory, new ItemInfo(InventorySystemManager.CreateItem(definition), 1));
            }).ToList();
            Assert.Equal("24/8/0", StorageJob.Pages(box));
            Assert.Equal(new[] { 24, 8 }, box.Inventory.ItemCollectionsReadOnly.Take(2).Select(c => c.GetAllItemStacks().Count(s => s.Item != null)));
            Assert.Equal(32, added.Take(32).Sum());
            Assert.Equal(0, added[32]);
        }

        [Fact]
        public void AChestPoppingItsItemInARandomDirectionIsStoppedByTheWallsAroundIt()
        {
            var dropper = DropperJob.Setup();
            var chest = new GameObject("WalledChest");
            // The chest stays inactive while its components are added and configured, so they
            // first run with those fields set when it is activated.
            chest.SetActive(false);
            chest.transform.position = new Vector3(20, 0, 1);
            var pop = UIJobs.Add<ItemPopupAnimation>(chest, "_playerTowards", false);
            var chestDropper = UIJobs.Add<ItemDropper>(chest, "_dropItemDefinition", ItemsJob.Gem, "dropAnimation", pop,
                "_dropItemPrefab", Resources.Load<DropItem>("ItemObjectPrefabs/DropObject"), "_onDropComplete", new UnityEngine.Events.UnityEvent());
            chest.SetActive(true);
            // The walls are 0.2 thick at ±1.1 from (20, 0), so their inner faces lie at ±1.0, and
            // each gem must end within 1 of x = 20 and 1.2 of y = 0.
            foreach (var (at, size) in new[] { (new Vector3(21.1f, 0, 1), new Vector2(0.2f, 2.4f)), (new Vector3(18.9f, 0, 1), new Vector2(0.2f, 2.4f)),
                (new Vector3(20, 1.1f, 1), new Vector2(2.4f, 0.2f)), (new Vector3(20, -1.1f, 1), new Vector2(2.4f, 0.2f)) })
            {
                var wall = new GameObject("Wall") { layer = 9 }.AddComponent<BoxCollider2D>();
                wall.transform.position = at;
                wall.size = size;
            }
            PlayerLoopRunner.RunFrames(1);
            Random.InitState(5);
            chestDropper.Drop(3);
            PlayerLoopRunner.RunSeconds(1.5f);
            var gems = Object.FindObjectsOfType<DropItem>().Where(d => d.gameObject.activeInHierarchy && d.Item.ItemDefinition == ItemsJob.Gem).ToList();
            Assert.Equal(3, gems.Count);
            Assert.All(gems, g => Assert.True(Mathf.Abs(g.transform.position.x - 20) < 1f && Mathf.Abs(g.transform.position.y) < 1.2f, $"{g.transform.position}"));
        }

        /// <summary>
        /// Asks the currently opened storage's item predicate whether a one-item stack of the
        /// definition may go in. This requires StorageJob.Opened to be set by an earlier Open.
        /// </summary>
        static bool Available(ItemDefinition d) =>
            StorageJob.Opened.OnPredicateAvailableItem(default, new ItemStack(new ItemAmount(InventorySystemManager.CreateItem(d), 1)));

        /// <summary>
        /// Only Stone's category is whitelisted, so Herb is refused. Closing is followed by 0.1 s
        /// so the close can finish.
        /// </summary>
        [Fact]
        public void AStorageWithAWhitelistTakesOnlyStorableItemsOfItsListedCategories()
        {
            StorageJob.Setup();
            var box = StorageJob.Box("Pantry", "_whitelistCategories", new[] { StorageJob.Stone.Category });
            box.Open();
            Assert.True(Available(StorageJob.Stone));
            Assert.False(Available(StorageJob.Herb));
            StorageJob.Opened.OnClose();
            PlayerLoopRunner.RunSeconds(0.1f);
        }

        /// <summary>
        /// SetStorageLevel clamps 12 to the maximum level of 9, which opens 24/24/24.
        /// AddUnlockLevel at 9 leaves it there.
        /// </summary>
        [Fact]
        public void AStorageLevelSetPastItsMaximumStopsAtTheMaximum()
        {
            StorageJob.Setup();
            var box = StorageJob.Box("Shed");
            StorageJob.Lua("SetStorageLevel(\"Shed\", 12)");
            Assert.Equal(9, box.UnlockLevel);
            Assert.Equal("24/24/24", StorageJob.Pages(box));
            box.AddUnlockLevel();
            Assert.Equal(9, box.UnlockLevel);
        }

        /// <summary>
        /// A level set or loaded before the box's Start must produce 24/8/0 once, not pages added
        /// twice. Save, destroy, rebuild unstarted and load repeat the case for a loaded level.
        /// </summary>
        [Fact]
        public void AStorageLevelSetOrLoadedBeforeItsStartGetsThePagesOfThatLevelOnce()
        {
            StorageJob.Setup();
            var shed = StorageJob.Unstarted("Shed");
            StorageJob.Lua("SetStorageLevel(\"Shed\", 4)");
            PlayerLoopRunner.RunFrames(1);
            Assert.Equal("24/8/0", StorageJob.Pages(shed));
            shed.GetComponent<ItemStorageBoxSaver>().Save();
            Object.DestroyImmediate(shed.gameObject);
            shed = StorageJob.Unstarted("Shed");
            shed.GetComponent<ItemStorageBoxSaver>().Load();
            PlayerLoopRunner.RunFrames(1);
            Assert.Equal(4, shed.UnlockLevel);
            Assert.Equal("24/8/0", StorageJob.Pages(shed));
        }

        /// <summary>
        /// Level 1 has one 8-stack page, and the herbs saved in slot 2 must come back in slot 2
        /// with slots 0 and 1 still empty.
        /// </summary>
        [Fact]
        public void ALoadedStoragePutsItemsBackInTheSlotsTheyWereSavedIn()
        {
            StorageJob.Setup();
            var box = StorageJob.Box("Shed");
            var page = (FixedSizeItemCollection)box.Inventory.MainItemCollection;
            page.AddItem(new ItemInfo(InventorySystemManager.CreateItem(StorageJob.Herb), 4), 2);
            box.GetComponent<ItemStorageBoxSaver>().Save();
            Object.DestroyImmediate(box.gameObject);
            box = StorageJob.Box("Shed");
            box.GetComponent<ItemStorageBoxSaver>().Load();
            var stacks = box.Inventory.MainItemCollection.GetAllItemStacks();
            Assert.Equal(8, stacks.Count);
            Assert.Null(stacks[0].Item);
            Assert.Null(stacks[1].Item);
            Assert.Equal("Herb", stacks[2].Item.name);
            Assert.Equal(4, stacks[2].Amount);
        }

        /// <summary>
        /// PaintedPot is both Painting and Plant, and the table refuses it for Plant even though
        /// Painting alone is allowed. Items added straight to the collection skip that check. The
        /// table shows only two models, so the third item, the painting, is not shown.
        /// </summary>
        [Fact]
        public void ADisplayTableRefusesAnItemWithAnyCategoryItDoesNotShowAndShowsNoMoreItemsThanSlots()
        {
            var table = DisplayTableJob.Setup();
            var box = table.GetComponent<ItemStorageBox>();
            var mixed = ItemDefinition.Create("PaintedPot", StorageJob.Stone.Category);
            mixed.Attributes.SetAttribute(new Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<bool>("Storable", true));
            mixed.Attributes.SetAttribute(new Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<DisplayableCategory>("DisplayableCategory", DisplayableCategory.Painting | DisplayableCategory.Plant));
            table.GetComponent<DisplayTableUICaller>().Open();
            Assert.False(Available(mixed));
            Assert.True(Available(DisplayTableJob.Painting));
            StorageJob.Opened.OnClose();
            Rows.Set(box, "_itemCollectionSlotCountLimit", 3);
            box.SetUnlockLevel(1);
            ((FixedSizeItemCollection)box.Inventory.MainItemCollection).SetNumberOfStacks(3);
            foreach (var d in new[] { DisplayTableJob.Plant, DisplayTableJob.Doll, DisplayTableJob.Painting })
                box.Inventory.MainItemCollection.AddItem(InventorySystemManager.CreateItem(d), 1);
            Assert.Equal("PlantModel(Clone), DollModel(Clone)", DisplayTableJob.Shown(table));
            PlayerLoopRunner.RunSeconds(0.1f);
        }

        /// <summary>
        /// Five herbs on top of 18 do not fit in the bag, and "Attic" names no storage, so the
        /// herbs go nowhere and the shed stays empty. Sending from the empty shed adds no mail
        /// after two frames.
        /// </summary>
        [Fact]
        public void AGiftThatDoesNotFitAndWhoseStorageIsUnknownGoesNowhereAndEmptyStaticStoragesSendNoMail()
        {
            StorageJob.Setup();
            var shed = StorageJob.Box("Shed");
            InventoryUtility.AddItem(InventoryUtility.PlayerInventory, new ItemInfo(InventorySystemManager.CreateItem(StorageJob.Herb), 18));
            StorageJob.Lua("GiveItemOrGoToStorageOnFail(\"Herb\", 5, \"Attic\")");
            Assert.Equal(18, InventoryUtility.GetItemCount(null, StorageJob.Herb));
            Assert.Equal("", StorageJob.Contents(shed));
            var mails = TalviNex.MailSystem.MailBoxData.NormalMails.Count();
            UIJobs.Add<StaticStorageItemSender>(new GameObject("StaticStorages"), "_staticStorages", new[] { shed },
                "_mailAssetToSendItems", Rows.Asset<TalviNex.MailSystem.MailAsset>("StorageItems")).SendMail();
            PlayerLoopRunner.RunFrames(2);
            Assert.Equal(mails, TalviNex.MailSystem.MailBoxData.NormalMails.Count());
        }

        [Fact]
        public void ADropperWithNoBlockedLayersKeepsItsFirstSpotEvenInAPond()
        {
            var dropper = DropperJob.Setup();
            // A mask of 0 blocks no layer, so the first drawn spots stand, and with seed 3 at
            // least one item lands inside the pond.
            Rows.Set(dropper, "InvalidLocationLayers", (LayerMask)0);
            Random.InitState(3);
            dropper.Drop(3);
            PlayerLoopRunner.RunSeconds(1);
            var pond = Object.FindObjectsOfType<BoxCollider2D>().First(c => c.name == "Pond");
            Assert.True(Object.FindObjectsOfType<DropItem>().Count(d => d.gameObject.activeInHierarchy && pond.OverlapPoint(d.transform.position)) > 0);
        }
    }
}
