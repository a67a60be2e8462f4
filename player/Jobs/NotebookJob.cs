// The villager notebook. The note event handler marks what is new in a villager's note: a
// friendship level-up, a present of hers unlocked (loved or liked ones only, shown ones only, each once; a unique fish
// as the fish it is a variant of), and a quest of her notes completed (its name, personality and memo); each new entry
// sends a note notification.
using System.IO;
using Opsive.UltimateInventorySystem.Core;
using PixelCrushers.QuestMachine;
using TalviNex.Core.ContentDatabase;
using TalviNex.Friendship;
using TalviNex.People;
using TalviNex.People.Runtime.Metadata;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.Player
{
    public static class NotebookJob
    {
        /// <summary>
        /// The same Bakery quest asset is Anna's detail-info quest and the one quest in the
        /// journal, so changing its state in Run reaches her note.
        /// </summary>
        public static PixelCrushers.QuestMachine.Quest Bakery;

        public static void Setup()
        {
            Bakery = ScriptableObject.CreateInstance<PixelCrushers.QuestMachine.Quest>();
            // The name and the ID are both "Bakery", which is the ID that GetQuestInstance looks
            // up in Run.
            Bakery.name = Bakery.id.value = "Bakery";
            PresentsJob.Items();
            var fish = ItemCategory.Create("Fish");
            var trout = ItemDefinition.Create("Trout", fish);
            // Anna's table has Cake as Love, Rock as Hate, Rose as Like but hidden from the UI,
            // and Trout as Like. Trout_Unique is not listed at all, and each unlock in Run tests
            // one of these entries.
            var presents = Rows.Asset<NPCPresentTableAsset>("NPCPresentTableAsset", "_generalItemFilter", new ItemFilter(), "_characterPresentInfosList", new object[] {
                Rows.Make<CharacterPresentInfos>("CharacterId", "Anna", "CategoryInfos", new object[0], "PresentInfos", new object[] { PresentsJob.Item(PresentsJob.Cake, PresentRank.Love),
                    PresentsJob.Item(PresentsJob.Rock, PresentRank.Hate), Rows.Make<PresentDefinitionInfo>("ItemDefinition", PresentsJob.Rose, "PresentRank", PresentRank.Like, "HideFromUI", true),
                    PresentsJob.Item(trout, PresentRank.Like) }) });
            var anna = Rows.Make<NPCInfoTable.Field>("_npcID", "Anna", "_detailInfos", new object[] {
                Rows.Make<NPCInfoTable.Field.DetailInfo>("Quest", Bakery, "Name", new LocalizedString("People", "Anna_Name"), "Personality", new LocalizedString(), "MemoPrefab", PlayerLoopRunner.NewPrefab("BakeryMemo")) });
            FriendshipJob.Setup(Rows.Asset<NPCInfoTable>("NPCInfoTable", "_records", new[] { anna }), presents);
            // Unregistering first drops whatever an earlier setup in the same process left under
            // "StaticVariables". The fresh asset's type is then looked up by name in the game
            // assembly.
            Resources.Unregister("StaticVariables");
            Resources.Register("StaticVariables", ScriptableObject.CreateInstance(Boot.Game.GetType("TalviNex.StaticVariableAsset")));
            // The definitions are cleared and then registered again, including Trout_Unique, which
            // exists only here and not in the present table.
            InventorySystemManager.Clear();
            foreach (var item in new[] { PresentsJob.Apple, PresentsJob.Cake, PresentsJob.Rose, PresentsJob.Rock, trout, ItemDefinition.Create("Trout_Unique", fish) })
                InventorySystemManager.RegisterItemDefinition(item);
            TalviNex.Player.Setup.Notifications();
            new GameObject("PeopleNote").AddComponent<PeopleNoteEventHandler>();
            // The journal holds Bakery, so QuestMachine.GetQuestInstance in Run has an instance to
            // change.
            new GameObject("Journal").AddComponent<QuestJournal>().AddQuest(Bakery);
        }

        public static string Note(string id)
        {
            // Bob has no record in the NPCInfoTable built in Setup. The "no note" branch covers
            // any ID for which GetData returns null.
            var data = PeopleMetadataManager.GetData(id);
            return data == null ? "no note" : $"level updated {data.IsLevelUpdated}, name updated {data.IsNameUpdated}, unread presents [{string.Join(", ", data.UnreadPresentList)}], " +
                $"unlocked [{string.Join(", ", data.UnlockedPresentList)}], unread memos [{string.Join(", ", data.UnreadMemoList)}]";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine($"Anna's note: {Note("Anna")}; Bob's: {Note("Bob")}");
            // The gift action comes before the level-up, and the printed note shows the state
            // after both.
            FriendshipHandler.PerformFriendshipAction("Anna", "Gift");
            FriendshipHandler.FriendshipLevelUp("Anna");
            output.WriteLine($"Anna's friendship level up: {Note("Anna")}");
            // Traced against the table: Rock is hated, Rose is hidden, the second Cake repeats the
            // first, and Trout_Unique is only the variant whose base, Trout, is listed.
            foreach (var item in new[] { "Cake", "Rock", "Rose", "Cake", "Trout_Unique" }) PresentSystem.UnlockPresent("Anna", item);
            output.WriteLine($"presents Cake, Rock, Rose, Cake, Trout_Unique unlocked: {Note("Anna")}");
            var bakery = QuestMachine.GetQuestInstance("Bakery");
            // The quest goes through Active before Successful, and the note is printed after each
            // step, so the start and the completion are seen apart.
            bakery.SetState(QuestState.Active);
            output.WriteLine($"her Bakery quest started: {Note("Anna")}");
            bakery.SetState(QuestState.Successful);
            output.WriteLine($"her Bakery quest completed: {Note("Anna")}");
            return 0;
        }
    }
}
