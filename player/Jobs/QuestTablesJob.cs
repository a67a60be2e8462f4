// The quest-journal and NPC-note tables: a quest's synopsis, reward icons and nodes; the main
// quest chapters fetching runtime copies of their quests; an NPC's note found by its ID or by any quest in its notes,
// its Lua unlock condition, note unlock flag and chitchat unread a whole game day after it was read; a quest's unlock
// conditions.
using System.IO;
using System.Linq;
using PixelCrushers.DialogueSystem;
using PixelCrushers.QuestMachine;
using TalviNex.Core.ContentDatabase;
using TalviNex.Time;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.U2D.Animation;


namespace TalviNex.Player
{
    public static class QuestTablesJob
    {
        /// <summary>
        /// Set by Setup; Bakery is given a quest table row, an NPC note and a chapter, while
        /// Fishing appears in the chapter and the unlock table only.
        /// </summary>
        public static PixelCrushers.QuestMachine.Quest Bakery, Fishing;

        /// <summary>
        /// Creates a bare quest whose asset name and id are both id, with one node per name in the
        /// given order. No links between nodes are set, and runtime references are set only after
        /// all nodes are added.
        /// </summary>
        static PixelCrushers.QuestMachine.Quest MakeQuest(string id, params string[] nodes)
        {
            var quest = ScriptableObject.CreateInstance<PixelCrushers.QuestMachine.Quest>();
            quest.name = id;
            quest.id.value = id;
            foreach (var node in nodes) quest.nodeList.Add(new QuestNode { id = new PixelCrushers.StringField(node) });
            quest.SetRuntimeReferences();
            return quest;
        }

        public static void Setup()
        {
            Bakery = MakeQuest("Bakery", "Start", "Bake", "Deliver");
            Fishing = MakeQuest("Fishing", "Start", "Catch");
            var library = ScriptableObject.CreateInstance<SpriteLibraryAsset>();
            // The sprites are made with a null texture and default rect and pivot, then fetched
            // back by label on the next two lines and named, so the reward icons print as
            // "GoldIcon" and "FoodIcon".
            foreach (var reward in new[] { "Gold", "Food" }) library.AddCategoryLabel(Sprite.Create(null, default, default), "Reward", reward);
            library.GetSprite("Reward", "Gold").name = "GoldIcon";
            library.GetSprite("Reward", "Food").name = "FoodIcon";
            // Only Bakery gets a quest table row, so the Fishing lookup in Run tests the case
            // where no row exists.
            var bakeryInfo = new QuestInfoTable.QuestInfo(Bakery);
            Rows.Set(bakeryInfo, "_synopsysText", new LocalizedString("Quest", "Bakery_Synopsis"));
            Rows.Set(bakeryInfo, "_rewardTypes", new[] { QuestInfoTable.RewardType.Gold, QuestInfoTable.RewardType.Food });
            // The note unlock ID 1 and the chitchat read time ID 4 are the same global variable
            // numbers that Run sets with GlobalVariable.Set(1, …) and GlobalVariable.Set(4, …).
            // The quest page unlock follows the Lua variable Met_Anna, and the one note detail
            // points at Bakery, marked as the last quest.
            var anna = Rows.Make<NPCInfoTable.Field>("_npcID", "Anna", "_noteUIUnlockID", 1, "_chitchatReadTimeID", 4,
                "_questUIUnlockCondition", Rows.Make<NPCInfoTable.Field.LuaCondition>("_luaCondition", "Variable[\"Met_Anna\"] == true"),
                "_detailInfos", new object[] { Rows.Make<NPCInfoTable.Field.DetailInfo>("Quest", Bakery, "IsLastQuest", true) });
            // A single unlock condition row for Fishing: its Lua condition holds once
            // Friendship_Anna reaches 2, and it carries the localized text key "Friendship2".
            var unlock = Rows.Make(Rows.Nested(typeof(NPCQuestUnlockConditionInfoTable), "UnlockConditionInfo"), "_quest", Fishing, "_conditions", new object[] {
                Rows.Make<NPCQuestUnlockConditionInfoTable.LuaCondition>("_luaCondition", "Variable[\"Friendship_Anna\"] >= 2", "_localizedText", new LocalizedString("Quest", "Friendship2")) });
            var conditions = Rows.Asset<NPCQuestUnlockConditionInfoTable>("NPCQuestUnlockConditionInfoTable");
            // The row's type is nested and built through Rows.Nested, so the array is created with
            // the field's own element type through reflection. A length of 1 holds exactly the one
            // Fishing row.
            var field = typeof(NPCQuestUnlockConditionInfoTable).GetField("_conditionInfos", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var array = System.Array.CreateInstance(field.FieldType.GetElementType(), 1);
            array.SetValue(unlock, 0);
            field.SetValue(conditions, array);
            // All four tables are registered together, so ContentDatabaseHandler.GetTable can find
            // each of them in Run.
            Rows.Database(
                Rows.Asset<QuestInfoTable>("QuestInfoTable", "_spriteLibrary", library, "_questInfos", new[] { bakeryInfo }),
                Rows.Asset<NPCInfoTable>("NPCInfoTable", "_records", new[] { anna }),
                Rows.Asset<MainQuestInfoTable>("MainQuestInfoTable", "_mainQuestInfos", new object[] {
                    Rows.Make<MainQuestInfoTable.Field>("_chapter", new LocalizedString("Quest", "Chapter1"), "_quests", new object[] { Bakery, Fishing }) }),
                conditions);
            GlobalVariablesJob.Setup(GlobalVariablesJob.Variable(GlobalVariableData.Type.String, ""));
            LocalizationSettings.StringDatabase.AddEntry("Quest", "Bakery_Synopsis", "Help Anna bake bread for the festival.");
            LocalizationSettings.StringDatabase.AddEntry("Quest", "Chapter1", "Chapter 1: A New Home");
            // Both quests are added to a QuestJournal, and Run later asks
            // QuestMachine.GetQuestInstance for their runtime copies.
            var journal = new GameObject("Journal").AddComponent<QuestJournal>();
            journal.AddQuest(Bakery);
            journal.AddQuest(Fishing);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var quests = ContentDatabaseHandler.GetTable<QuestInfoTable>();
            var npcs = ContentDatabaseHandler.GetTable<NPCInfoTable>();
            var main = ContentDatabaseHandler.GetTable<MainQuestInfoTable>();
            var conditions = ContentDatabaseHandler.GetTable<NPCQuestUnlockConditionInfoTable>();

            // Each chapter prints its quests, marking with " (copy)" those FetchQuestInstances
            // returns as instances rather than the assets.
            foreach (var chapter in main.MainQuestInfos)
                output.WriteLine($"{chapter.Chapter}: {string.Join(", ", chapter.FetchQuestInstances().Select(q => $"{q.id.value}{(q.isInstance ? " (copy)" : "")}"))}");
            var bakery = QuestMachine.GetQuestInstance("Bakery");
            // The lookup gets the runtime copy while the table row was built from the asset, so
            // this line shows whether a copy still finds its row.
            var model = quests.GetQuestInfoModel(bakery);
            output.WriteLine($"Bakery: \"{model.SynopsysText}\", rewards {string.Join(", ", model.RewardIcons.Select(s => s ? s.name : "none"))}, nodes {string.Join(", ", model.QuestNodes.Select(n => n.id.value))}");
            output.WriteLine($"Fishing info: {(quests.GetQuestInfoModel(QuestMachine.GetQuestInstance("Fishing")) == null ? "none" : "found")}");

            // The NPC is looked up three ways: through a quest in its notes (the Bakery copy),
            // through a quest in no note (Fishing), and by an ID with no record ("Bob"). Anna is
            // taken from the first lookup and used on the lines after.
            output.WriteLine($"NPC of the Bakery copy: {(npcs.TryGetNPCInfo(bakery, out var anna) ? anna.ID : "none")}; of Fishing: {(npcs.TryGetNPCInfo(QuestMachine.GetQuestInstance("Fishing"), out _) ? "found" : "none")}; Bob: {(npcs.TryGetNPCInfo("Bob", out _) ? "found" : "none")}");
            output.WriteLine($"Anna's notes: {string.Join(", ", anna.FetchDetailInfos().Select(d => $"{d.Quest.id.value}{(d.Quest.isInstance ? " (copy)" : "")}, last {d.IsLastQuest}"))}");
            output.WriteLine($"quest page unlocked: {anna.QuestUIUnlockCondition.IsTrue}, note unlocked: {anna.IsNoteUIUnlock}");
            DialogueLua.SetVariable("Met_Anna", true);
            // Global variable 1 is the note unlock ID given to the record in Setup.
            GlobalVariable.Set(1, true);
            output.WriteLine($"after meeting: quest page unlocked: {anna.QuestUIUnlockCondition.IsTrue}, note unlocked: {anna.IsNoteUIUnlock}");

            // The clock is set before the first unread check, while variable 4 still holds no read
            // time.
            TimeManager.SetCurrentTime(new GameDateTime(1, 3, 5, 20, 0));
            output.WriteLine($"chitchat never read: unread {anna.IsUnreadChitchat}");
            // Variable 4 holds the read time as a string. It is set for the same day as "now" but
            // eleven hours earlier, by changing only the fourth argument from 20 to 9.
            GlobalVariable.Set(4, new GameDateTime(1, 3, 5, 9, 0).ToString());
            output.WriteLine($"read 09:00, now {TimeManager.CurrentTime}: unread {anna.IsUnreadChitchat}");
            // This time differs from the stored read time only by one in the third argument. It is
            // the case the header describes as a whole game day after reading.
            TimeManager.SetCurrentTime(new GameDateTime(1, 3, 6, 9, 0));
            output.WriteLine($"now {TimeManager.CurrentTime}: unread {anna.IsUnreadChitchat}");

            var fishing = conditions.GetUnlockConditionInfos("Fishing");
            DialogueLua.SetVariable("Friendship_Anna", 1);
            output.WriteLine($"Fishing unlock: {string.Join(", ", fishing.Select(c => $"{c.LocalizedText.GetLocalizedString()} {c.IsTrue}"))}");
            DialogueLua.SetVariable("Friendship_Anna", 2);
            // Bakery has no unlock row, so its lookup is compared with null.
            output.WriteLine($"Fishing unlock at friendship 2: {string.Join(", ", fishing.Select(c => $"{c.LocalizedText.GetLocalizedString()} {c.IsTrue}"))}; Bakery: {(conditions.GetUnlockConditionInfos("Bakery") == null ? "none" : "some")}");
            return 0;
        }
    }
}
