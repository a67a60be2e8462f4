// Jumping the storyline from the cheat console: "start" resets the clock to the new game's and loads the
// prologue scene beside the open ones; "from the middle" pauses timelines, teleports the player to the village's
// forest, closes the bed, and clears the prologue (part 15): its quests given as succeeded with all their nodes,
// the prologue's scene objects switched off or on, and the story's Lua variables set.
using System.IO;
using System.Linq;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using PixelCrushers.QuestMachine;
using QFSW.QC;
using TalviNex.Time;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex.Player
{
    public static class StorylineJob
    {
        /// <summary>
        /// Quest IDs; each gets the two nodes "000_" and "001_" plus its ID, which the "nodes of
        /// the first" part of Quests prints.
        /// </summary>
        public static readonly string[] PrologueQuests = { "빛나는 나무 찾기", "마녀의 집으로", "청소, 마을 찾기", "작은 가시덩굴 제거", "러브럼 구해주기", "호숫가 가시덩굴 제거",
            "거대 가시덩굴 제거 방법 찾기", "거대 가시덩굴 정체 파악하기", "거대 가시덩굴 제거", "가공도구 고치기", "로지 미끼 찾기", "저주 해제 1", "트리피드 구해주기" };

        // The prologue's objects the jump switches off (active in the scene) and on (inactive until then).
        public static readonly string[] Shown = { "PrologueTrainSet", "Obstacle_Prologue_Event_02", "Eventer_Prologue_14", "Eventer_Prologue_19", "Eventer_Prologue_20",
            "PotionEventListener_BoomPotion_Prologue_25 (1)", "Item Dropper (Prologue_Thorn'sPiece)", "NPC_Aurea (GF4)", "NPC_Aurea_HaveExtractorGlass", "DropItem_QUEST_Rosie'sLure",
            "DroppedItemForTutorial", "EventChecker (Add_QUEST_ThornPiece)", "FirstNight_MoonButterFly", "Prologue_Cleaning_WitchGardenWeed", "Prologue_Cleaning_WitchGardenPotionDispenser",
            "Eventer_Prologue_Rubrum_00", "Eventer_LittleThorn (Event_17)", "Eventer_LittleThorn (GF2)", "Cleaning_1F_Dummy", "00_Basic_TriggerOn", "01_Collect_TriggerOn",
            "02_UseTool_TriggerOn", "03_Sprint_TriggerOn", "04_Recipe_TriggerOn", "05_UsePotion_TriggerOn", "Interactable_Bed_Normal", "Interactable_Bed_StrangeDream" };
        /// <summary>
        /// Created inactive by the WitchHouse builder, so the jump's switching them on shows as
        /// activeSelf.
        /// </summary>
        public static readonly string[] Hidden = { "Eventer_WitchBookShelf", "(Obsolete)EventChecker_EnterVillage_00", "Interactable_SleepBlock" };

        public static GameObject Ellie;

        public static void Setup()
        {
            foreach (var id in PrologueQuests)
            {
                var quest = ScriptableObject.CreateInstance<PixelCrushers.QuestMachine.Quest>();
                quest.id = new StringField(id);
                quest.nodeList.Add(new QuestNode { id = new StringField("000_" + id) });
                quest.nodeList.Add(new QuestNode { id = new StringField("001_" + id) });
                QuestMachine.RegisterQuestAsset(quest);
            }
            Player.Setup.Prefab("ExtendedQuantumConsole/ExtendedQuantumConsole", go => go.AddComponent<QuantumConsole>());
            Boot.Start(null, null);
            // WitchHouse is built with the player, its quest journal and the prologue objects;
            // Shown are created active and Hidden inactive, so each list can show the jump's
            // change.
            SceneManager.RegisterSceneBuilder("WitchHouse", scene =>
            {
                Ellie = TalviNex.Player.Setup.Player();
                Ellie.AddComponent<QuestJournal>();
                foreach (var name in Shown) new GameObject(name);
                foreach (var name in Hidden) new GameObject(name).SetActive(false);
            });
            // Each of the other two scenes gets a single object when it is built.
            SceneManager.RegisterSceneBuilder("GreenForest4", scene => new GameObject("Environment"));
            SceneManager.RegisterSceneBuilder("CM03_Train", scene => new GameObject("Train"));
            var hub = new GameObject("Notification");
            // The notification hub is filled while inactive and then switched on.
            hub.SetActive(false);
            Player.Setup.Fill(hub.AddComponent<NotificationCenter>(), 2);
            hub.SetActive(true);
            // The load is flushed and one frame runs, so the builder has made Ellie and the
            // prologue objects before any command runs.
            SceneManager.LoadScene("WitchHouse", LoadSceneMode.Additive);
            PlayerLoopRunner.FlushSceneLoads();
            PlayerLoopRunner.RunFrames(1);
        }

        /// <summary>
        /// Prints the first three quests' states, how many of all the quests have succeeded, and
        /// the node states of the first quest, or nothing when it has no instance.
        /// </summary>
        public static string Quests() => string.Join(", ", PrologueQuests.Take(3).Select(q => $"{q} {QuestMachine.GetQuestState(q)}")) +
            $" (all {PrologueQuests.Count(q => QuestMachine.GetQuestState(q) == QuestState.Successful)} of {PrologueQuests.Length} succeeded, nodes of the first: " +
            string.Join("/", QuestMachine.GetQuestInstance(PrologueQuests[0])?.nodeList.Select(n => n.GetState().ToString()) ?? new string[0]) + ")";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // The clock is set to a fixed time before each command, so any reset the command makes
            // shows as a change from this value.
            TimeManager.SetCurrentTime(new GameDateTime(1000, 4, 2, 17, 0, 0));
            QuantumConsole.Instance.InvokeCommand("스토리라인.시작");
            // Ten frames give the additively loaded scene time to appear in the scene list.
            PlayerLoopRunner.RunFrames(10);
            output.WriteLine($"start: clock {TimeManager.CurrentTime}, scenes {string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name))}");

            TimeManager.SetCurrentTime(new GameDateTime(1000, 4, 2, 17, 0, 0));
            QuantumConsole.Instance.InvokeCommand("스토리라인.중간부터");
            // The jump switches the prologue's objects in the open scene at once; the teleport then leaves that scene.
            var switched = "switched off: " + Shown.Count(n => !Utility.Utility.FindFromAllGameObjects(n).activeSelf) + " of " + Shown.Length + "; switched on: " +
                string.Join(", ", Hidden.Where(n => Utility.Utility.FindFromAllGameObjects(n).activeSelf));
            // Three seconds let the teleport and its scene change finish before Ellie's scene and
            // position are read.
            PlayerLoopRunner.RunSeconds(3);
            // Newlines in the pause stack's log are replaced with spaces so the report stays on
            // one line.
            output.WriteLine($"from the middle: clock {TimeManager.CurrentTime}, pauses [{PauseController.StackLogs.Replace("\n", " ")}], Ellie in {Ellie.scene.name} at ({Ellie.transform.position.x}, {Ellie.transform.position.y}), scenes {string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name))}");
            output.WriteLine("quests: " + Quests());
            output.WriteLine(switched);
            output.WriteLine($"variables: BenchPosible {DialogueLua.GetVariable("System.BenchPosible").AsBool}, BlockSleepType {DialogueLua.GetVariable("System.BlockSleepType").AsString}, " +
                $"Extractor {DialogueLua.GetVariable("System.ManufactureState_Extractor").AsInt}, Rosie's first talk {DialogueLua.GetVariable("NPC_Rosie.FirstTalk").AsBool}");
            return 0;
        }
    }
}
