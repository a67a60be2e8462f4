// Mail. Each sleep's fade-in sends the catalog mails whose Lua condition holds and, past a 3-day cooldown
// and a dice roll, one friendship letter from a villager at level 2+; SendMail sends one by ID. Mails are read,
// received into the inventory, removed (their asset released), shown on the world mailbox and saved per unique ID.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;
using PixelCrushers.DialogueSystem;
using TalviNex.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.Friendship;
using TalviNex.MailSystem;
using TalviNex.Time;
using TalviNex.Utilities;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Object = UnityEngine.Object;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds an inventory, friendship tables, a mail catalog and a mailbox, then steps through
    /// sleeps, direct sends, reading, receiving, removal, save and load, collecting one status line
    /// per step.
    /// </summary>
    public static class MailJob
    {
        /// <summary>
        /// Setup replaces both; Run(IEnumerator) starts coroutines on MailObject, and Mails reads
        /// the mailbox on Box.
        /// </summary>
        public static GameObject MailObject, Box;

        public static void Setup()
        {
            // Clearing first and then touching Instance gives each Setup a fresh registry holding
            // only the money currency and the three goods.
            InventorySystemManager.Clear();
            _ = InventorySystemManager.Instance;
            InventorySystemManager.RegisterCurrency(Currency.Create(InventoryUtility.CURRENCY_NAME_MONEY));
            var goods = ItemCategory.Create("Goods");
            foreach (var name in new[] { "Herb", "Cookie", "Ribbon" }) InventorySystemManager.RegisterItemDefinition(ItemDefinition.Create(name, goods));
            ObjectWithAmount<ItemDefinition> Item(string name, int amount) => new ObjectWithAmount<ItemDefinition>(InventorySystemManager.GetItemDefinition(name), amount);
            // Local helpers for the table rows: item amounts from registered definitions, NPC rows
            // keyed by _npcID, and friendship characters with empty override lists.
            object Npc<T>(string id) => Rows.Make<T>("_npcID", id);
            object Character(string id) => Rows.Make<CharacterFriendshipDataField>("_id", id, "_pointsToNextLevelOverrides", new object[0], "_friendshipActionOverrides", new object[0]);
            // The coin icon that receiving money shows.
            var icons = ScriptableObject.CreateInstance(Boot.Game.GetType("TalviNex.StaticVariableAsset"));
            // Rows.Set fills the static-variable asset's coin icon by field name with a blank
            // sprite.
            Rows.Set(icons, "_normalCoinIcon", Blank("Coin"));
            // Unregistering before registering means a repeated Setup swaps in the new asset
            // rather than meeting the one left by the previous run.
            Resources.Unregister("StaticVariables");
            Resources.Register("StaticVariables", icons);
            // The table's nested RandomAttachedItem type is found by name; the rows give Anna 2
            // Cookie and Bob 1 Herb.
            var rewards = Rows.Nested(typeof(FriendshipRewardMailItemTable), "RandomAttachedItem");
            Rows.Database(
                Rows.Asset<NPCFriendshipActionTable>("NPCFriendshipActionTable", "_actions", new object[0]),
                Rows.Asset<NPCFriendshipTable>("NPCFriendshipTable", "_pointsToNextLevel", new object[] { 10, 20, 30 }, "_characters", new[] { Character("Anna"), Character("Bob") }),
                Rows.Asset<NPCInfoTable>("NPCInfoTable", "_records", new[] { Npc<NPCInfoTable.Field>("Anna"), Npc<NPCInfoTable.Field>("Bob") }),
                Rows.Asset<FriendshipRewardMailItemTable>("FriendshipRewardMailItemTable", "_randomAttachedItemsTable",
                    new[] { Rows.Make(rewards, "Actor", "Anna", "RandomAttachedItems", new[] { Item("Cookie", 2) }), Rows.Make(rewards, "Actor", "Bob", "RandomAttachedItems", new[] { Item("Herb", 1) }) }));
            // Festival starts false, so the Festival catalog's condition fails on the first sleep
            // and holds on the second, after Run sets it true; MailsSent counts how many mails ran
            // their send script.
            DialogueLua.SetVariable("Festival", false);
            DialogueLua.SetVariable("MailsSent", 0);

            // The catalog (Resources) and the mail assets (Addressables, by the catalog's address).
            MailCatalog Catalog(string id, string condition) => new MailCatalog(id) { LuaCondition = condition };
            // Welcome's condition is always true and Festival's depends on the variable; the other
            // three catalogs carry no condition.
            Resources.Unregister("MailCatalogContainer/MailCatalogContainer");
            Resources.Register("MailCatalogContainer/MailCatalogContainer", Rows.Asset<MailCatalogContainer>("MailCatalogContainer", "_catalogs", new object[]
            {
                Catalog("Welcome", "true"), Catalog("Festival", "Variable[\"Festival\"] == true"), Catalog("Parcel", null),
                Catalog("FriendshipRewardMail_Anna_01", null), Catalog("FriendshipRewardMail_Bob_01", null),
            }));
            Addressables.Clear();
            // Each asset is registered at Mails/{id}.asset, the address built from its catalog ID,
            // and every one gets the same send script, which adds one to MailsSent.
            void Mail(string id, MailAsset.MailType type, string author, object[] items, object[] currencies) => Addressables.Register($"Mails/{id}.asset",
                Rows.Asset<MailAsset>(id, "_type", type, "_author", author, "_attachedItems", items, "_attachedCurrencies", currencies,
                    "_onMailSentScript", "Variable[\"MailsSent\"] = Variable[\"MailsSent\"] + 1"));
            Mail("Welcome", MailAsset.MailType.MailBoxMail, "Mayor", new object[] { Item("Herb", 3) }, null);
            Mail("Festival", MailAsset.MailType.MailBoxMail, "Mayor", null, null);
            Mail("Parcel", MailAsset.MailType.BoxMail, "Shop", new object[] { Item("Ribbon", 1) }, null);
            Mail("FriendshipRewardMail_Anna_01", MailAsset.MailType.FriendshipReward, "Anna", null, null);
            Mail("FriendshipRewardMail_Bob_01", MailAsset.MailType.FriendshipReward, "Bob", new object[] { Item("Herb", 1) }, null);

            TalviNex.Player.Setup.Notifications();
            // The player (inventory 1: a bag of 4 stacks and a purse), the friendship data, the mail system and the mailbox.
            var player = new GameObject("Player");
            // The player stays inactive until its item collection is set, and Initialize runs only
            // after activation.
            player.SetActive(false);
            var bag = new FixedSizeItemCollection { Name = "Bag", Purpose = ItemCollectionPurpose.Main };
            // The bag holds four stacks, and the restriction added below applies its fixed size.
            bag.SetNumberOfStacks(4);
            Rows.Set(player.AddComponent<Inventory>(), "m_ItemCollections", new List<ItemCollection> { bag });
            player.GetComponent<Inventory>().AddRestriction(new FixedSizeItemCollectionStackSizeRestriction());
            player.AddComponent<CurrencyOwner>();
            player.AddComponent<InventoryIdentifier>();
            player.SetActive(true);
            player.GetComponent<Inventory>().Initialize(true);
            // The injector is pointed at the object carrying the friendship data saver.
            var friendship = new GameObject("FriendshipData", typeof(FriendshipDataContainerSaver));
            Rows.Set(new GameObject("NPCFriendship").AddComponent<NPCFriendshipDataInjector>(), "_dataContainerGameObject", friendship);
            // The mail data, its saver and the friendship letter handler share this one object,
            // the one Run(IEnumerator) runs coroutines on; Run destroys and rebuilds it to test
            // loading.
            MailObject = new GameObject("MailSystem", typeof(UniqueIDReference), typeof(MailBoxData), typeof(MailBoxDataSaver),
                typeof(FriendshipRewardMailHandler), typeof(FriendshipRewardMailSaver));
            Box = new GameObject("MailBox");
            Box.SetActive(false);
            var mailBox = Box.AddComponent<MailBox>();
            mailBox.UnreadSprite = new GameObject("Unread");
            mailBox.LettersSpriteRenderer = new GameObject("Letters").AddComponent<SpriteRenderer>();
            mailBox.BoxesSpriteRenderer = new GameObject("Boxes").AddComponent<SpriteRenderer>();
            mailBox.BodyCollider = Box.AddComponent<PolygonCollider2D>();
            // Each stack state pairs a count with a named sprite: letters 1 and 2, boxes 1 and 3;
            // Mails prints the name of the sprite chosen.
            MailBox.StackState Stack(int count, string sprite) => new MailBox.StackState { Count = count, Sprite = Blank(sprite) };
            mailBox.LetterSprites = new[] { Stack(1, "OneLetter"), Stack(2, "Letters") };
            mailBox.BoxSprites = new[] { Stack(1, "OneBox"), Stack(3, "Boxes") };
            Box.SetActive(true);
            // One frame lets the new components start before the first sleep.
            PlayerLoopRunner.RunFrames(1);
        }

        /// <summary>
        /// An 8 by 8 sprite with no texture; only its name is read back, in Mails.
        /// </summary>
        static Sprite Blank(string name)
        {
            var sprite = Sprite.Create(null, new Rect(0, 0, 8, 8), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        /// <summary>Runs a coroutine on the mail system's object until it is done.</summary>
        public static void Run(IEnumerator routine)
        {
            // done is set only after the wrapped routine has finished, and RunUntil stops there or
            // at its 600 limit.
            var done = false;
            IEnumerator Wrap() { yield return routine; done = true; }
            MailObject.GetComponent<MailBoxData>().StartCoroutine(Wrap());
            PlayerLoopRunner.RunUntil(() => done, 600);
        }

        /// <summary>One sleep: the next morning, then the fade-in's listeners (the mail refresh among them).</summary>
        public static void Sleep(int seed)
        {
            // Moves the clock exactly one day ahead, keeping the hour, before the fade-in
            // listeners run.
            TimeManager.SetCurrentTime(TimeManager.CurrentTime + GameTime.FromHours(24));
            // Seeding right before the fade-in fixes the dice roll for the friendship letter.
            UnityEngine.Random.InitState(seed);
            Run(SleepCoroutineEvent.Coroutine_OnBeginFadeIn.Invoke());
        }

        public static string Mails()
        {
            // A null amount list prints as nothing, so a mail with no items or no currency just
            // shows its ID and state.
            string Amounts(IEnumerable<ObjectWithAmount<string>> pairs) => pairs == null ? "" : string.Concat(pairs.Select(p => $" {p.Object} x{p.Amount}"));
            var mailBox = Box.GetComponent<MailBox>();
            // RefreshVisual runs first so the unread marker and the sprites match the current
            // mails.
            mailBox.RefreshVisual();
            return string.Join(", ", MailBoxData.NormalMails.Select(m => $"{m.CatalogID} [{m.State}]{Amounts(m.ItemIDWithAmount)}{Amounts(m.CurrencyIDWithAmount)}")) +
                $"; mailbox: unread {mailBox.UnreadSprite.activeSelf}, letters {mailBox.LettersSpriteRenderer.sprite?.name ?? "none"}, boxes {mailBox.BoxesSpriteRenderer.sprite?.name ?? "none"}";
        }

        /// <summary>
        /// Counts the three goods plus the money, after mails have been received.
        /// </summary>
        static string Bag() => string.Join(", ", new[] { "Herb", "Cookie", "Ribbon" }
            .Select(name => $"{name} x{InventoryUtility.GetItemCount(null, InventorySystemManager.GetItemDefinition(name))}")) + $"; money {InventoryUtility.GetMoney()}";

        public static List<string> Run()
        {
            Setup();
            // The clock starts at 6:00; each Sleep adds 24 hours to it.
            TimeManager.SetCurrentTime(new GameDateTime(1000, 4, 1, 6, 0, 0));
            var lines = new List<string>();
            // Anna at level 2 can send a friendship letter on the first sleep; Bob, not yet
            // raised, cannot.
            FriendshipHandler.SetFriendshipLevel("Anna", 2);
            Sleep(1);
            lines.Add($"sleep 1: {Mails()}; sent scripts {DialogueLua.GetVariable("MailsSent").AsInt}");
            // The Parcel is sent directly with 150 money added, besides the Ribbon its asset
            // already attaches.
            MailBoxData.SendMail("Parcel", null, new[] { new CurrencyNameWithAmount(InventoryUtility.CURRENCY_NAME_MONEY, 150) });
            PlayerLoopRunner.RunFrames(1);
            lines.Add($"parcel sent: {Mails()}");
            // Every mail is marked read and then received by index, and each receive's all flag is
            // collected in mail order.
            var received = Enumerable.Range(0, MailBoxData.NormalMails.Count()).Select(i =>
            {
                MailBoxData.TryMarkAsReadMailAtIndex(i);
                MailBoxData.TryReceiveMailItemAtIndex(i, out var all);
                return all;
            }).ToList();
            lines.Add($"read and received ({string.Join(", ", received)}): {Mails()}; bag {Bag()}");
            // The Parcel is found by catalog ID, as its index depends on the order the mails were
            // sent in.
            var parcel = MailBoxData.NormalMails.ToList().FindIndex(m => m.CatalogID == "Parcel");
            MailBoxData.TryRemoveMailAtIndex(parcel);
            // After removal, Parcel's asset lookup shows whether it was released, and Welcome's,
            // still held, serves as a comparison.
            lines.Add($"parcel removed: its asset loaded {MailBoxData.TryGetMailAssetByCatalogID("Parcel", out _)}, welcome's {MailBoxData.TryGetMailAssetByCatalogID("Welcome", out _)}");
            DialogueLua.SetVariable("Festival", true);
            // Festival now holds, and Bob is raised to 3, but the second sleep is one day after
            // the first friendship letter, still inside the 3-day cooldown.
            FriendshipHandler.SetFriendshipLevel("Bob", 3);
            Sleep(1);
            lines.Add($"sleep 2: {Mails()}");
            // Both savers run to completion before their objects are destroyed.
            Run(MailObject.GetComponent<MailBoxDataSaver>().Save());
            Run(MailObject.GetComponent<FriendshipRewardMailSaver>().Save());
            Object.DestroyImmediate(MailObject);
            Object.DestroyImmediate(Box);
            // The clock is read before the rebuild and put back after it, so the loaded cooldown
            // is measured against the same time.
            var now = TimeManager.CurrentTime;
            Setup();
            TimeManager.SetCurrentTime(now);
            Run(MailObject.GetComponent<MailBoxDataSaver>().Load());
            Run(MailObject.GetComponent<FriendshipRewardMailSaver>().Load());
            // Marks the first of the loaded mails checked, a state the earlier steps never set.
            MailBoxData.TryMarkAsCheckedMailAtIndex(0);
            lines.Add($"loaded, first checked: {Mails()}");
            // The levels are set again on the rebuilt friendship data before the next sleeps.
            FriendshipHandler.SetFriendshipLevel("Anna", 2);
            FriendshipHandler.SetFriendshipLevel("Bob", 3);
            Sleep(1);
            lines.Add($"sleep 3 (friendship letter sent 2 days ago): {Mails()}");
            // Sleep 3 comes two days after the friendship letter and sleep 4 three days after, the
            // first one past the cooldown.
            Sleep(1);
            lines.Add($"sleep 4: {Mails()}");
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
