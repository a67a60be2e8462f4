// A save of an older build is brought to the newest on load. SavedGameLoader hands the save to
// SaveMigration, which runs every version script newer than the save in order (here 4.23.0.0's crafting-desk state, set
// to 2 once Diane's first talk has run) and writes the migrated dialogue data back; the job prints the save's keys each
// step changed. Each save holds what every save of the game holds (Ellie's inventories with her broom in the vehicle
// driver's, her quest journal with every quest the scripts look up, the dialogue variables and the conversations the
// scripts reset), so a save of any build from the oldest that can still be migrated goes through all the version scripts
// with no error: the broom moves into the equipment (4.17) and the tools she never had come in a migration mail (4.20.13).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.SaveSystem;
using PixelCrushers;
using TalviNex.Core.ContentDatabase;
using TalviNex.Friendship;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.Player
{
    public static class MigrationJob
    {
        public const string OldVersion = "4.22.0.0", NotFinished = "the load did not finish";

        /// <summary>Saves as <paramref name="version"/> a session whose dialogue data holds Diane's first talk with entry 1 in
        /// <paramref name="firstTalkStatus"/> ("d" run, "u" not) and the desk state 0, loads it back and returns the
        /// version and the dialogue text the loaded session holds; each migration step that runs adds to <paramref name="steps"/>
        /// what it changed.</summary>
        public static string SaveAndLoad(string version, string firstTalkStatus, System.Action<SavedGameData> oldData = null, List<string> steps = null)
        {
            TitleScene.Assets();
            // The tables the newer version scripts read (4.25.0.0 friendship, 4.29.0.0 tutorials) come with the boot.
            Boot.Start(null, null);
            Object.FindObjectOfType<GlobalVariableHandler>().gameObject.AddComponent<GlobalVariableSaver>();
            Records(firstTalkStatus, oldData);
            Application.version = version;
            var path = SaveJob.SaveSession();
            Application.version = TitleScene.Version;
            ES3.DeleteKey("Player_Dialogue", ES3SettingsCache.Default);

            if (!SaveJob.Load(path, steps)) return NotFinished;
            var loaded = SaveSystem.Deserialize<SavedGameData>(ES3.Load("Player_Dialogue", string.Empty, ES3SettingsCache.Default));
            return $"version {ES3.Load("System_SavedGameVersion", "none", ES3SettingsCache.Default)}, {loaded?.GetData("DialogueData") ?? "no dialogue"}";
        }

        /// <summary>Puts into the session the player's dialogue data: Diane's first talk with entry 1 in
        /// <paramref name="firstTalkStatus"/>, the desk state 0, and what <paramref name="oldData"/> adds to it.</summary>
        public static void Records(string firstTalkStatus, System.Action<SavedGameData> oldData)
        {
            var dialogue = new SavedGameData();
            dialogue.SetData("DialogueData", -1,
                $"Variable={{[\"System.ManufactureState_Desk\"]=0, [\"Alert\"]=\"\", }}; Conversation[114].SimX=\"0;d;1;{firstTalkStatus}\"");
            oldData?.Invoke(dialogue);
            ES3.Save("Player_Dialogue", SaveSystem.Serialize(dialogue), ES3SettingsCache.Default);
        }

        /// <summary>Drops from the session what <see cref="OldSession"/> put into it and what its migration added.</summary>
        public static void Forget()
        {
            Resources.Unregister("QuestDatabases");
            foreach (var key in new[] { "Player_Dialogue", "Player_Inventory", mailKey }) ES3.DeleteKey(key, ES3SettingsCache.Default);
        }

        static readonly string[] OldQuests = { "카일라 이사 완료" };

        // The quests the version scripts look up (each "id|node id|..."), as they name them, not started yet.
        static readonly string[] UnstartedQuests = {
            "달의 눈물 조제|001_쪽지 해독하기", "A존 분수 수리|02_폭죽물약 조제", "이상한 꿈|002_꿈 기억 물약 조제", "청소, 마을 찾기|02_마녀의 집 청소",
            "거대 가시덩굴 제거|00_태양빛 물약 조제|02_달의 기름 조제", "카일라 집의 가시덩굴 조사", "마녀의 집 수리 1", "용을 저주하는 자", "모두의 무대", "무대 밑 배우",
            "가시 없는 장미", "마녀와 빗자루", "사연 없는 물건은 없다", "용이 기억하는 자", "저주받은 약속", "네가 없는 천 년의 삶", "아르덴 가방 찾기", "용의 목사정",
            "용의 이빨", "침묵의 수호자", "진실의 무게", "가족의 역사", "후원자 초상화 퀘스트", "도서관의 불청객", "가로등 수리", "뜨개질 선물", "재료 선별", "용기의 물약",
            "등 좀 긁어줘!", "최고의 안주", "또 한 번 책갈피를 꽂고", "행운의 편지", "부르지 않은 주민", "달바라기 로즈마리", "팬지색 마음", "푸른 장미 바다", "마스터 도넛",
            "하이라이언 특별 의뢰", "작은 다리 만들기", "황금사과 전설", "사이프러스가 있는 집", "고생 끝에 좋은 물감이 와요", "마을 복구 A", "돌아올 사람은 누구 1",
            "돌아올 사람은 누구 2", "돌아올 사람은 누구 3", "낚시 배우기|002_프레디에게 물고기 전달", "고양이와 놀아주는 방법|004_러브럼과 수리된 가구 구경하기",
            "가구 제작하기|004_소파 제작"
        };

        // The conversations the version scripts reset, each with its start entry not run yet.
        static readonly int[] OldConversations = { 1531, 36, 1515, 17, 121, 1523, 196, 8, 1507 };

        const string mailKey = "94702b4e-9f36-4c1e-a3a5-4772873ef5fc_MailBoxData";

        public const string VehicleKey = "VehicleDriver_Opsive.UltimateInventorySystem.SaveSystem.InventorySaver_Ellie_Vehicles",
            EquipmentKey = "Equipment_Opsive.UltimateInventorySystem.SaveSystem.InventorySaver_EllieEquipment",
            ItemsKey = "InventorySaver_Opsive.UltimateInventorySystem.SaveSystem.InventorySystemManagerItemSaver_InventorySystemManager",
            BagKey = "Inventory_TalviNex.Save.FixedSizeInventorySaver_EllieInventory",
            CurrencyKey = "Inventory_Opsive.UltimateInventorySystem.SaveSystem.CurrencyOwnerSaver_EllieCurrency";

        static Opsive.Shared.Utility.Serialization Data(object data) => Opsive.Shared.Utility.Serialization.Serialize(data);

        static IDAmountSaveData[][] Collections(params IDAmountSaveData[] first) => new[] { first };

        // What a save of an older build held besides Diane's talk: Ellie's quest journal, the dialogue variables, and her
        // inventories: she rides broom item 7 (her vehicle driver's inventory, before 4.17 moved vehicles into the equipment),
        // her equipment's broom slot is empty, her bag and purse too.
        public static void OldSession(SavedGameData dialogue)
        {
            // Ellie's quest journal (the "Player" record) with the quests the newer scripts look at, none of them done yet.
            var quests = OldQuests.Concat(UnstartedQuests).Select(entry =>
            {
                var ids = entry.Split('|');
                var quest = ScriptableObject.CreateInstance<PixelCrushers.QuestMachine.Quest>();
                quest.name = ids[0];
                quest.id.value = ids[0];
                foreach (var node in ids.Skip(1))
                    quest.nodeList.Add(new PixelCrushers.QuestMachine.QuestNode(new StringField(node), new StringField(node), PixelCrushers.QuestMachine.QuestNodeType.Condition));
                quest.SetRuntimeReferences();
                if (OldQuests.Contains(entry)) quest.SetState(PixelCrushers.QuestMachine.QuestState.Active);
                return quest;
            }).ToList();
            Resources.Unregister("QuestDatabases");
            Resources.Register("QuestDatabases", Rows.Asset<PixelCrushers.QuestMachine.QuestDatabase>("Quests", "questAssets", quests));
            var journal = new PixelCrushers.QuestMachine.QuestListContainer.SaveData();
            foreach (var quest in quests)
            {
                journal.staticQuestIds.Add(quest.id.value);
                journal.staticQuestData.Add(new PixelCrushers.QuestMachine.QuestListContainer.StaticQuestSaveData { bytes = PixelCrushers.QuestMachine.QuestStateSerializer.Serialize(quest) });
            }
            dialogue.SetData("Player", 0, SaveSystem.Serialize(journal));
            // The dialogue variables of that build: the witch net not bought from Diane yet, the workbenches' upgrade states at 0.
            dialogue.SetData("DialogueData", -1, dialogue.GetData("DialogueData").Replace("[\"Alert\"]=\"\", ", "[\"Alert\"]=\"\", [\"Store_Diane.Purchasable_WitchNet\"]=false, " +
                "[\"System.ManufactureUpgradeState_Extractor\"]=0, [\"System.ManufactureUpgradeState_Roaster\"]=0, [\"System.ManufactureUpgradeState_WtichPot\"]=0, ") +
                string.Concat(OldConversations.Select(id => $"; Conversation[{id}].SimX=\"0;u\"")));

            var broom = ItemDefinition.Create("Broomstick_Standard", ItemCategory.Create("Broomstick"), 5001);
            InventorySystemManager.RegisterItemDefinition(broom);
            var inventory = new SaveData();
            inventory.Set(ItemsKey, Data(new InventorySystemManagerItemSaver.ItemsSaveData { Items = new[] { new Item(broom, null, 7) } }));
            inventory.Set(VehicleKey, Data(new InventorySaver.InventorySaveData { ItemIDAmountsPerCollection = Collections(new IDAmountSaveData(7, 1)) }));
            inventory.Set(EquipmentKey, Data(new InventorySaver.InventorySaveData { ItemIDAmountsPerCollection = Collections(new IDAmountSaveData(0, 0)) }));
            inventory.Set(BagKey, Data(new Save.FixedSizeInventorySaver.InventorySaveData { ItemIDAmountsPerCollection = Collections(), itemCollectionSizes = new[] { 12 } }));
            inventory.Set(CurrencyKey, Data(new CurrencyOwnerSaver.CurrencyOwnerSaveData { CurrencyAmounts = new IDAmountSaveData[0] }));
            ES3.Save("Player_Inventory", JsonUtility.ToJson(inventory), ES3SettingsCache.Default);
        }

        // What the loaded session holds: the vehicle driver's and the equipment's item IDs, and the migration mails' attachments.
        public static string Inventories()
        {
            var inventory = JsonUtility.FromJson<SaveData>(ES3.Load("Player_Inventory", string.Empty, ES3SettingsCache.Default));
            string Items(string key) => inventory != null && inventory.TryGetValue(key, out var data) && data.DeserializeFields() is InventorySaver.InventorySaveData saved
                ? string.Join(" ", saved.ItemIDAmountsPerCollection.SelectMany(c => c).Select(a => a.ToString())) : "none";
            var mails = ES3.KeyExists(mailKey, ES3SettingsCache.Default) ? ES3.Load<MailSystem.MailBoxDataSaver.MailBoxSaveData>(mailKey, ES3SettingsCache.Default).MigrationMails : null;
            var attached = mails == null ? "none" : string.Join("; ", mails.Select(m => string.Join(" ", m.ItemIDWithAmount.Select(i => $"{i.Object} x{i.Amount}"))));
            return $"vehicle driver [{Items(VehicleKey)}], equipment [{Items(EquipmentKey)}]; migration mail: {attached}";
        }

        public static string OldSaveAndLoad(string version, string firstTalkStatus = "d", List<string> steps = null)
        {
            var loaded = SaveAndLoad(version, firstTalkStatus, OldSession, steps);
            if (loaded != NotFinished) loaded += $"; {Inventories()}";
            Forget();
            return loaded;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var version = args.Length > 0 ? args[0] : OldVersion;
            var oldest = args.Length > 1 ? args[1] : SaveMigration.MinimumVersion;
            var finished = true;
            void Print(string save, string firstTalkStatus, string what)
            {
                var steps = new List<string>();
                var loaded = OldSaveAndLoad(save, firstTalkStatus, steps);
                finished &= loaded != NotFinished;
                output.WriteLine($"save of {save}{what}: {loaded}");
                foreach (var step in steps) output.WriteLine($"migration to {step}");
            }
            Print(version, "d", ", Diane's first talk run");
            Print(version, "u", ", Diane's first talk not run");
            Print(oldest, "d", " riding a broom");
            return finished ? 0 : 1;
        }
    }
}
