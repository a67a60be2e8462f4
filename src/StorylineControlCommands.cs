/*
 * Debug console commands that jump the game's storyline to a fixed point by writing quest states,
 * Dialogue System variables, scene objects and the game clock directly. Two Quantum Console
 * commands are the entry points. One resets the clock and additively loads the train scene. The
 * other resets the clock, teleports the player, sets up sleep blocking and encyclopedia entries,
 * then applies storyline part 15. StoryLineClearPart holds one snapshot per part number: parts 10
 * to 15 stand alone, while 0 to 4 and 55 first apply an earlier part recursively and then add
 * their own writes, which small wrappers route to Quest Machine and DialogueLua.
 */
using QFSW.QC;
using QFSW.QC.Actions;

using UnityEngine;
using UnityEngine.SceneManagement;

using PixelCrushers.DialogueSystem;
using PixelCrushers.QuestMachine;
using TalviNex;
using TalviNex.Time;
using Utility = TalviNex.Utility.Utility;


/// <summary>
/// Holds no fields, so all state it changes lives in TimeManager, Quest Machine, the Dialogue
/// System Lua environment and the scene objects it toggles.
/// </summary>
public static class StorylineControlCommands
{
    /// <summary>시간 빨리감기</summary>
    /// <param name="hour">시간 변경</param>
    private static void StoryLineAddHour(int hour) {
        // The integer goes through GameTime.FromHours and is added to the current time, so 24
        // moves the clock one day forward. Parts 0, 2 and 3 each call it with 24, so applying part
        // 3 or 4 advances the clock 72 hours past the value it had when the call began.
        TimeManager.SetCurrentTime(TimeManager.CurrentTime + GameTime.FromHours(hour));
    }

    /// <summary>
    /// Registered with Quantum Console under the name in the attribute. It takes no arguments and
    /// only rewinds the clock and loads the opening scene, leaving quests untouched.
    /// </summary>
    [Command("스토리라인.시작", MonoTargetType.Single)]
    public static void StoryLineStartPrologue()
    {
        // Resetting to the new-game time first means the prologue starts from the same clock value
        // however far time had advanced.
        TimeManager.SetCurrentTime(TimeManager.NewGameInitializedDateTime);
        // Additive mode keeps the scenes already loaded and adds the train scene beside them. The
        // out result is discarded, so nothing here waits for the load to finish.
        SceneLoader.LoadSceneAsync("CM03_Train", out _, LoadSceneMode.Additive);

        
    }

    /// <summary>
    /// Console command that skips ahead to entering the village: a reset clock, player placement
    /// and sleep setup, then every write of part 15 on top.
    /// </summary>
    [Command("스토리라인.중간부터", MonoTargetType.Single)]
    public static void StoryLineStartVillage()
    {
        TimeManager.SetCurrentTime(TimeManager.NewGameInitializedDateTime);
        // Pauses the Timeline category, passing a key built from this class name and "Cheat" to
        // identify the pause.
        PauseController.Pause(PauseType.Timeline, new("StorylineControlCommands", "Cheat"));
        // Moves the player, through SystemCommands.Teleport, to the map name and coordinates given
        // as they stand.
        SystemCommands.Teleport("GreenForest4", 46, -27);
        // Part 15 at the end of this method writes true to the same variable, so after the command
        // finishes System.BenchPosible holds true, not this false.
        SetVariable("System.BenchPosible", false);
        // The two bed interactables are turned off and the sleep block turned on.
        // System.BlockSleepType below records which block type applies.
        Utility.FindFromAllGameObjects("Interactable_Bed_Normal").SetActive(false);
        Utility.FindFromAllGameObjects("Interactable_Bed_StrangeDream").SetActive(false);
        Utility.FindFromAllGameObjects("Interactable_SleepBlock").SetActive(true);
        SetVariable("System.BlockSleepType", "Main_EnterVillage");
        
        // Six encyclopedia entries are unlocked directly, independent of the quest state written
        // afterward.
        Encyclopedia.Unlock("PT_MoonOil");
        Encyclopedia.Unlock("PD_FastWalkPotion");
        Encyclopedia.Unlock("PT_LazyFairyDust");
        Encyclopedia.Unlock("PQ_HealingCandy");
        Encyclopedia.Unlock("PT_BoomPotion");
        Encyclopedia.Unlock("PT_SunlightPotion");

        // Runs last, so its quest and object writes happen after the teleport and the bed changes
        // above.
        StoryLineClearPart(15);
        
    }

    
    /// <summary>
    /// 강제로 스토리라인을 해당 파트로 설정합니다.
    /// </summary>
    /// <param name="_part">설정할 스토리라인 파트</param>
    private static void StoryLineClearPart(int _part) {
        // Each case writes one storyline snapshot. A part number with no case, such as 5 or 99,
        // changes nothing but still reaches NoQuestNotification below. Cases 0 to 4 chain: part 4
        // runs 3, which runs 2, then 1, 0 and finally 15. The writes therefore happen in the order
        // 15, 0, 1, 2, 3, 4, and a later part can override an earlier one.
        switch (_part) {
        // Part 10 marks the first two quests successful, which also sets all their nodes true. It
        // opens the third as active without touching its nodes.
        case 10:
            GiveQuestAndSetState("빛나는 나무 찾기", QuestState.Successful);
            GiveQuestAndSetState("마녀의 집으로", QuestState.Successful);
            GiveQuestAndSetState("청소, 마을 찾기", QuestState.Active);
            Utility.FindFromAllGameObjects("Eventer_Prologue_07").SetActive(true);
            Utility.FindFromAllGameObjects("Eventer_Prologue_10").SetActive(true);
                

            // GameObject.Find returns only active objects, so each name passed to it must be
            // active in a loaded scene. Otherwise Find returns null and the SetActive call throws,
            // stopping the rest of this case, any calling case and the final NoQuestNotification.
            GameObject.Find("PrologueTrainSet").SetActive(false);
            GameObject.Find("Obstacle_Prologue_Event_02").SetActive(false);
            GameObject.Find("FirstNight_MoonButterFly").SetActive(false);
            GameObject.Find("00_Basic_TriggerOn").SetActive(false);
            GameObject.Find("01_Collect_TriggerOn").SetActive(false);
            GameObject.Find("02_UseTool_TriggerOn").SetActive(false);
            GameObject.Find("03_Sprint_TriggerOn").SetActive(false);
            break;

        // Part 11 repeats part 10's quest setup. It then marks the first two nodes of the third
        // quest true and leaves the other three active.
        case 11:
            GiveQuestAndSetState("빛나는 나무 찾기", QuestState.Successful);
            GiveQuestAndSetState("마녀의 집으로", QuestState.Successful);
            GiveQuestAndSetState("청소, 마을 찾기", QuestState.Active);
            // The node IDs must match the quest asset exactly, including the numeric prefixes,
            // since they are passed through to Quest Machine unchanged.
            SetQuestNodeState("청소, 마을 찾기", "00_기차로 돌아가자", QuestNodeState.True);
            SetQuestNodeState("청소, 마을 찾기", "01_주변을 살펴보자", QuestNodeState.True);
            SetQuestNodeState("청소, 마을 찾기", "02_마녀의 집 청소", QuestNodeState.Active);
            SetQuestNodeState("청소, 마을 찾기", "03_마을 위치 찾기", QuestNodeState.Active);
            SetQuestNodeState("청소, 마을 찾기", "04_완료 확인", QuestNodeState.Active);
            
            Utility.FindFromAllGameObjects("Eventer_Prologue_11").SetActive(true);
            GameObject.Find("PrologueTrainSet").SetActive(false);
            GameObject.Find("Obstacle_Prologue_Event_02").SetActive(false);
            GameObject.Find("FirstNight_MoonButterFly").SetActive(false);
            Utility.FindFromAllGameObjects("Eventer_Prologue_11_RemoveWeed").SetActive(true);
            GameObject.Find("00_Basic_TriggerOn").SetActive(false);
            GameObject.Find("01_Collect_TriggerOn").SetActive(false);
            GameObject.Find("02_UseTool_TriggerOn").SetActive(false);
            GameObject.Find("03_Sprint_TriggerOn").SetActive(false);
            break;

        // Part 12 completes the earlier quests and opens two new active quests. For the
        // tool-repair quest only two nodes are set, both active.
        case 12:
            GiveQuestAndSetState("빛나는 나무 찾기", QuestState.Successful);
            GiveQuestAndSetState("마녀의 집으로", QuestState.Successful);
            GiveQuestAndSetState("청소, 마을 찾기", QuestState.Successful);
            GiveQuestAndSetState("작은 가시덩굴 제거", QuestState.Successful);
            GiveQuestAndSetState("거대 가시덩굴 제거 방법 찾기", QuestState.Active);
            GiveQuestAndSetState("가공도구 고치기", QuestState.Active);

            SetQuestNodeState("가공도구 고치기", "000_착즙기 유리병 찾기", QuestNodeState.Active);
            SetQuestNodeState("가공도구 고치기", "003_태엽 손잡이 찾기", QuestNodeState.Active);
            Utility.FindFromAllGameObjects("EventChecker (Add_QUEST_Rosie'sLure)").SetActive(true);
            GameObject.Find("Eventer_Prologue_14").SetActive(false);
            GameObject.Find("Eventer_Prologue_19").SetActive(false);
            GameObject.Find("FirstNight_MoonButterFly").SetActive(false);
            GameObject.Find("Prologue_Cleaning_WitchGardenWeed").SetActive(false);
            GameObject.Find("Prologue_Cleaning_WitchGardenPotionDispenser").SetActive(false);

            GameObject.Find("Cleaning_1F_Dummy").SetActive(false);

            // In this part all five manufacture state variables are 1. Parts 13 to 15 raise
            // Extractor and Roaster to 2 and keep the other three at 1.
            SetVariable("System.ManufactureState_Extractor", 1);
            SetVariable("System.ManufactureState_Roaster", 1);
            SetVariable("System.ManufactureState_MakingPot", 1);
            SetVariable("System.ManufactureState_Box", 1);
            SetVariable("System.ManufactureState_Desk", 1);
            SetVariable("System.GateEventer_EHS_EHM", true);
            SetVariable("System.GateEventer_EHM_EHS", true);
            GameObject.Find("PrologueTrainSet").SetActive(false);
            GameObject.Find("Obstacle_Prologue_Event_02").SetActive(false);
            Utility.FindFromAllGameObjects("Eventer_WitchBookShelf").SetActive(true);
            GameObject.Find("Eventer_LittleThorn (Event_17)").SetActive(false);
            // Marks this keyword's Acquired field true in the Dialogue System through
            // SetKeywordAcquired.
            SetKeywordAcquired("Main_RoasterHandle", true);
            SetVariable("System.BenchPosible", true);
            GameObject.Find("00_Basic_TriggerOn").SetActive(false);
            GameObject.Find("01_Collect_TriggerOn").SetActive(false);
            GameObject.Find("02_UseTool_TriggerOn").SetActive(false);
            GameObject.Find("03_Sprint_TriggerOn").SetActive(false);
            GameObject.Find("04_Recipe_TriggerOn").SetActive(false);
            GameObject.Find("05_UsePotion_TriggerOn").SetActive(false);

            break;
        
        // In part 13 the quest for finding a removal method stays active, with its first node true
        // and its second active. The tool-repair quest is now successful, which sets all of its
        // nodes true.
        case 13:
            GiveQuestAndSetState("빛나는 나무 찾기", QuestState.Successful);
            GiveQuestAndSetState("마녀의 집으로", QuestState.Successful);
            GiveQuestAndSetState("청소, 마을 찾기", QuestState.Successful);
            GiveQuestAndSetState("작은 가시덩굴 제거", QuestState.Successful);
            GiveQuestAndSetState("러브럼 구해주기", QuestState.Successful);
            GiveQuestAndSetState("호숫가 가시덩굴 제거", QuestState.Successful);
            GiveQuestAndSetState("거대 가시덩굴 제거 방법 찾기", QuestState.Active);
            SetQuestNodeState("거대 가시덩굴 제거 방법 찾기", "00_거대 가시덩굴을 없앨 방법 찾기", QuestNodeState.True);
            SetQuestNodeState("거대 가시덩굴 제거 방법 찾기", "01_러브럼 다리 치료", QuestNodeState.Active);
            GiveQuestAndSetState("저주 해제 1", QuestState.Successful);
            GiveQuestAndSetState("가공도구 고치기", QuestState.Successful);

            Utility.FindFromAllGameObjects("EventChecker (Add_QUEST_Rosie'sLure)").SetActive(true);
            GameObject.Find("Eventer_Prologue_14").SetActive(false);
            GameObject.Find("Eventer_Prologue_19").SetActive(false);
            GameObject.Find("DroppedItemForTutorial").SetActive(false);
            GameObject.Find("FirstNight_MoonButterFly").SetActive(false);
            GameObject.Find("Prologue_Cleaning_WitchGardenWeed").SetActive(false);
            GameObject.Find("Prologue_Cleaning_WitchGardenPotionDispenser").SetActive(false);
            Utility.FindFromAllGameObjects("EventChecker_NPC_WitchCrow").SetActive(true);

            GameObject.Find("Cleaning_1F_Dummy").SetActive(false);

            SetVariable("System.ManufactureState_Extractor", 2);
            SetVariable("System.ManufactureState_Roaster", 2);
            SetVariable("System.ManufactureState_MakingPot", 1);
            SetVariable("System.ManufactureState_Box", 1);
            SetVariable("System.ManufactureState_Desk", 1);
            SetVariable("System.GateEventer_EHS_EHM", true);
            SetVariable("System.GateEventer_EHM_EHS", true);

            GameObject.Find("PrologueTrainSet").SetActive(false);
            GameObject.Find("Obstacle_Prologue_Event_02").SetActive(false);
            GameObject.Find("NPC_Aurea_HaveExtractorGlass").SetActive(false);
            Utility.FindFromAllGameObjects("Eventer_WitchBookShelf").SetActive(true);
            Utility.FindFromAllGameObjects("NPC_Rubrum (Prologue)").SetActive(true);
            GameObject.Find("Eventer_Prologue_Rubrum_00").SetActive(false);
            GameObject.Find("Eventer_LittleThorn (Event_17)").SetActive(false);
            GameObject.Find("Eventer_LittleThorn (GF2)").SetActive(false);
            SetVariable("NPC_Rosie.FirstTalk", true);
            SetVariable("NPC_Aurea.FirstTalk", true);
            SetVariable("NPC_Aurea.CurseOfNature", true);
            SetVariable("System.BenchPosible", true);
            GameObject.Find("00_Basic_TriggerOn").SetActive(false);
            GameObject.Find("01_Collect_TriggerOn").SetActive(false);
            GameObject.Find("02_UseTool_TriggerOn").SetActive(false);
            GameObject.Find("03_Sprint_TriggerOn").SetActive(false);
            GameObject.Find("04_Recipe_TriggerOn").SetActive(false);
            GameObject.Find("05_UsePotion_TriggerOn").SetActive(false);

            break;
            
        // Part 14 is part 13 with the method-finding quest completed and the removal quest opened
        // as active. Two more event checkers are turned off and one turned on.
        case 14:
            GiveQuestAndSetState("빛나는 나무 찾기", QuestState.Successful);
            GiveQuestAndSetState("마녀의 집으로", QuestState.Successful);
            GiveQuestAndSetState("청소, 마을 찾기", QuestState.Successful);
            GiveQuestAndSetState("작은 가시덩굴 제거", QuestState.Successful);
            GiveQuestAndSetState("러브럼 구해주기", QuestState.Successful);
            GiveQuestAndSetState("호숫가 가시덩굴 제거", QuestState.Successful);
            GiveQuestAndSetState("거대 가시덩굴 제거 방법 찾기", QuestState.Successful);
            GiveQuestAndSetState("거대 가시덩굴 정체 파악하기", QuestState.Successful);
            GiveQuestAndSetState("저주 해제 1", QuestState.Successful);
            GiveQuestAndSetState("거대 가시덩굴 제거", QuestState.Active);
            GiveQuestAndSetState("가공도구 고치기", QuestState.Successful);
            
            Utility.FindFromAllGameObjects("EventChecker (Add_QUEST_Rosie'sLure)").SetActive(true);
            GameObject.Find("EventChecker (Add_QUEST_ThornPiece)").SetActive(false);
            GameObject.Find("EventChecker (Add_QUEST_RoasterHandle)").SetActive(false);
            GameObject.Find("Eventer_Prologue_14").SetActive(false);
            GameObject.Find("Eventer_Prologue_19").SetActive(false);
            GameObject.Find("DroppedItemForTutorial").SetActive(false);
            GameObject.Find("FirstNight_MoonButterFly").SetActive(false);
            GameObject.Find("Prologue_Cleaning_WitchGardenWeed").SetActive(false);
            GameObject.Find("Prologue_Cleaning_WitchGardenPotionDispenser").SetActive(false);

            GameObject.Find("Cleaning_1F_Dummy").SetActive(false);

            SetVariable("System.ManufactureState_Extractor", 2);
            SetVariable("System.ManufactureState_Roaster", 2);
            SetVariable("System.ManufactureState_MakingPot", 1);
            SetVariable("System.ManufactureState_Box", 1);
            SetVariable("System.ManufactureState_Desk", 1);
            SetVariable("System.GateEventer_EHS_EHM", true);
            SetVariable("System.GateEventer_EHM_EHS", true);

            GameObject.Find("PrologueTrainSet").SetActive(false);
            GameObject.Find("Obstacle_Prologue_Event_02").SetActive(false);
            GameObject.Find("NPC_Aurea_HaveExtractorGlass").SetActive(false);
            Utility.FindFromAllGameObjects("Eventer_WitchBookShelf").SetActive(true);
            Utility.FindFromAllGameObjects("NPC_Rubrum (Prologue)").SetActive(true);
            Utility.FindFromAllGameObjects("EventChecker (Add_PT_SunlightPotion)").SetActive(true);
            GameObject.Find("Eventer_Prologue_Rubrum_00").SetActive(false);
            GameObject.Find("Eventer_LittleThorn (Event_17)").SetActive(false);
            GameObject.Find("Eventer_LittleThorn (GF2)").SetActive(false);
            SetVariable("NPC_Rosie.FirstTalk", true);
            SetVariable("NPC_Aurea.FirstTalk", true);
            SetVariable("NPC_Aurea.CurseOfNature", true);
            SetVariable("System.BenchPosible", true);
            GameObject.Find("00_Basic_TriggerOn").SetActive(false);
            GameObject.Find("01_Collect_TriggerOn").SetActive(false);
            GameObject.Find("02_UseTool_TriggerOn").SetActive(false);
            GameObject.Find("03_Sprint_TriggerOn").SetActive(false);
            GameObject.Find("04_Recipe_TriggerOn").SetActive(false);
            GameObject.Find("05_UsePotion_TriggerOn").SetActive(false);
            break;
            
        // Part 15 marks thirteen quests successful, every quest the earlier parts touch. Parts 0
        // to 4 and 55 build on it.
        case 15:
            GiveQuestAndSetState("빛나는 나무 찾기", QuestState.Successful);
            GiveQuestAndSetState("마녀의 집으로", QuestState.Successful);
            GiveQuestAndSetState("청소, 마을 찾기", QuestState.Successful);
            GiveQuestAndSetState("작은 가시덩굴 제거", QuestState.Successful);
            GiveQuestAndSetState("러브럼 구해주기", QuestState.Successful);
            GiveQuestAndSetState("호숫가 가시덩굴 제거", QuestState.Successful);
            GiveQuestAndSetState("거대 가시덩굴 제거 방법 찾기", QuestState.Successful);
            GiveQuestAndSetState("거대 가시덩굴 정체 파악하기", QuestState.Successful);
            GiveQuestAndSetState("거대 가시덩굴 제거", QuestState.Successful);
            GiveQuestAndSetState("가공도구 고치기", QuestState.Successful);
            GiveQuestAndSetState("로지 미끼 찾기", QuestState.Successful);
            GiveQuestAndSetState("저주 해제 1", QuestState.Successful);
            GiveQuestAndSetState("트리피드 구해주기", QuestState.Successful);

            GameObject.Find("PrologueTrainSet").SetActive(false);
            GameObject.Find("Obstacle_Prologue_Event_02").SetActive(false);
            GameObject.Find("Eventer_Prologue_14").SetActive(false);
            GameObject.Find("Eventer_Prologue_19").SetActive(false);
            GameObject.Find("Eventer_Prologue_20").SetActive(false);
            Utility.FindFromAllGameObjects("PotionEventListener_BoomPotion_Prologue_25 (1)").SetActive(false);
            GameObject.Find("Item Dropper (Prologue_Thorn'sPiece)").SetActive(false);
            GameObject.Find("NPC_Aurea (GF4)").SetActive(false);
            
            GameObject.Find("NPC_Aurea_HaveExtractorGlass").SetActive(false);
            GameObject.Find("DropItem_QUEST_Rosie'sLure").SetActive(false);
            GameObject.Find("DroppedItemForTutorial").SetActive(false);
            GameObject.Find("EventChecker (Add_QUEST_ThornPiece)").SetActive(false);
            GameObject.Find("FirstNight_MoonButterFly").SetActive(false);
            GameObject.Find("Prologue_Cleaning_WitchGardenWeed").SetActive(false);
            GameObject.Find("Prologue_Cleaning_WitchGardenPotionDispenser").SetActive(false);
            
            Utility.FindFromAllGameObjects("Eventer_WitchBookShelf").SetActive(true);
            // Turned on here, then turned off again by part 0 through GameObject.Find. That lookup
            // only succeeds because this line has made the object active first.
            Utility.FindFromAllGameObjects("(Obsolete)EventChecker_EnterVillage_00").SetActive(true);
            GameObject.Find("Eventer_Prologue_Rubrum_00").SetActive(false);
            GameObject.Find("Eventer_LittleThorn (Event_17)").SetActive(false);
            GameObject.Find("Eventer_LittleThorn (GF2)").SetActive(false);

            GameObject.Find("Cleaning_1F_Dummy").SetActive(false);

            SetVariable("System.ManufactureState_Extractor", 2);
            SetVariable("System.ManufactureState_Roaster", 2);
            SetVariable("System.ManufactureState_MakingPot", 1);
            SetVariable("System.ManufactureState_Box", 1);
            SetVariable("System.ManufactureState_Desk", 1);
            SetVariable("System.GateEventer_EHS_EHM", true);
            SetVariable("System.GateEventer_EHM_EHS", true);
            SetVariable("NPC_Rosie.FirstTalk", true);
            SetVariable("NPC_Aurea.FirstTalk", true);
            SetVariable("NPC_Aurea.CurseOfNature", true);
            SetVariable("System.BenchPosible", true);

            GameObject.Find("00_Basic_TriggerOn").SetActive(false);
            GameObject.Find("01_Collect_TriggerOn").SetActive(false);
            GameObject.Find("02_UseTool_TriggerOn").SetActive(false);
            GameObject.Find("03_Sprint_TriggerOn").SetActive(false);
            GameObject.Find("04_Recipe_TriggerOn").SetActive(false);
            GameObject.Find("05_UsePotion_TriggerOn").SetActive(false);
            break;
            
        // Part 0 applies part 15 first, then opens the village quest with its first four nodes
        // true and the fifth active.
        case 0:
            // The nested call finishes completely, including its own NoQuestNotification, before
            // any village write below runs.
            StoryLineClearPart(15);
            
            GiveQuestAndSetState("마을 살피기", QuestState.Active);
            SetQuestNodeState("마을 살피기", "000_마을 둘러보기", QuestNodeState.True);
            SetQuestNodeState("마을 살피기", "001_러브럼 찾기", QuestNodeState.True);
            SetQuestNodeState("마을 살피기", "002_에니트 찾기", QuestNodeState.True);
            SetQuestNodeState("마을 살피기", "003_내일 다시 찾아오기", QuestNodeState.True);
            SetQuestNodeState("마을 살피기", "004_에니트와 대화", QuestNodeState.Active);
            // The current time is saved before the 24-hour jump below, so TimeCheck.WorldStartTime
            // ends up one day behind the clock when this part finishes.
            SetVariable("TimeCheck.WorldStartTime", TimeManager.CurrentTime);
            StoryLineAddHour(24);
            GameObject.Find("(Obsolete)EventChecker_EnterVillage_00").SetActive(false);
            GameObject.Find("Village_House_Arden_Sign").SetActive(false);

            // The village NPCs are enabled here, while their in-village prologue copies below are
            // disabled.
            Utility.FindFromAllGameObjects("NPC_Arden").SetActive(true);
            Utility.FindFromAllGameObjects("NPC_Rubrum").SetActive(true);
            Utility.FindFromAllGameObjects("NPC_Enite").SetActive(true);
            Utility.FindFromAllGameObjects("EventChecker_NPC_Arden_Sign_On").SetActive(true);
            
            GameObject.Find("NPC_Rubrum (Prologue_InVillage)").SetActive(false);
            GameObject.Find("NPC_Enite (Prologue_InVillage)").SetActive(false);
        break;
            
        // Part 1 closes the village node that part 0 left active. It opens the thorn-removal quest
        // with its early nodes true and the letter-writing node active.
        case 1:
            StoryLineClearPart(0);
            SetQuestNodeState("마을 살피기", "004_에니트와 대화", QuestNodeState.True);
            GiveQuestAndSetState("카일라 집의 가시덩굴 제거", QuestState.Active);
            SetQuestNodeState("카일라 집의 가시덩굴 제거", "100_카일라 가시덩굴 확인", QuestNodeState.True);
            SetQuestNodeState("카일라 집의 가시덩굴 제거", "001_0_아르덴과 대화", QuestNodeState.True);
            SetQuestNodeState("카일라 집의 가시덩굴 제거", "001_1_에니트와 대화", QuestNodeState.True);
            SetQuestNodeState("카일라 집의 가시덩굴 제거", "001_2_러브럼과 대화", QuestNodeState.True);
            SetQuestNodeState("카일라 집의 가시덩굴 제거", "000_마을 사람들과 대화", QuestNodeState.True);
            SetQuestNodeState("카일라 집의 가시덩굴 제거", "001_마녀의 집에 있는 책 살피기", QuestNodeState.True);
            SetQuestNodeState("카일라 집의 가시덩굴 제거", "이벤트 체크", QuestNodeState.True);
            SetQuestNodeState("카일라 집의 가시덩굴 제거", "002_가시덩굴 살피기", QuestNodeState.True);
            SetQuestNodeState("카일라 집의 가시덩굴 제거", "003_가시덩굴의 핵 찾기", QuestNodeState.True);
            SetQuestNodeState("카일라 집의 가시덩굴 제거", "004_마녀학교 편지쓰기", QuestNodeState.Active);
            GiveQuestAndSetState("아르덴 가방 찾기", QuestState.Successful);

            Utility.FindFromAllGameObjects("Crow_Talk").SetActive(true);
            GameObject.Find("EventChecker (DropItem_Arden'sBag)").SetActive(false);
            SetVariable("NPC_Arden.FirstTalk", true);
            break;
            
        // Part 2 runs part 1, and through it part 0, so the clock has already moved 24 hours. The
        // jump below brings the total to 48 hours.
        case 2:
            StoryLineClearPart(1);
            SetQuestNodeState("카일라 집의 가시덩굴 제거", "004_달의 기름 조제하기", QuestNodeState.True);
            SetQuestNodeState("카일라 집의 가시덩굴 제거", "005_가시덩굴 제거", QuestNodeState.True);
            GiveQuestAndSetState("카일라에게 편지 보내기", QuestState.Active);
            SetQuestNodeState("카일라에게 편지 보내기", "000_에니트와 대화", QuestNodeState.Active);
            StoryLineAddHour(24); //24시간 더해짐

            GameObject.Find("LisaThorn").SetActive(false);
            GameObject.Find("Crow_Talk").SetActive(false);
            // Recorded after the jump, so it holds the advanced time rather than the value part 0
            // saved.
            SetVariable("NPC_Aurea.Visit_Last", TimeManager.CurrentTime);

            Utility.FindFromAllGameObjects("EventChecker_NPC_Diane").SetActive(true);
            
            SetVariable("NPC_Diane.FirstTalk", true);
            SetKeywordAcquired("M_BeforeWitch", true);
            break;
            
        // Part 3 adds a third 24-hour jump after its own variable writes. A run of part 3 or 4
        // therefore ends 72 hours past the clock's starting value.
        case 3:
            StoryLineClearPart(2);
            SetQuestNodeState("카일라에게 편지 보내기", "000_에니트와 대화", QuestNodeState.True);
            SetQuestNodeState("카일라에게 편지 보내기", "001_아우레아에게 편지 전달", QuestNodeState.True);
            GiveQuestAndSetState("카일라 이사 완료", QuestState.Active);
            SetQuestNodeState("카일라 이사 완료", "000_카일라와 대화", QuestNodeState.Active);
            
            Utility.FindFromAllGameObjects("NPC_Kyla").SetActive(true);
            
            Utility.FindFromAllGameObjects("EventChecker_NPC_Kyla").SetActive(true);
            Utility.FindFromAllGameObjects("(Obsolete)EventChecker_Awake (Event/BlackCat/004/Start)").SetActive(true);
            // NPC_Kyla.BuildHouse is written false here. Part 4 then sets NPC_Kyla.GetHouse true
            // and swaps the first house object for the finished one.
            SetVariable("NPC_Kyla.BuildHouse", false);
            SetVariable("NPC_Kyla.WelcomeKylaLetter", 2);
            SetVariable("NPC_Kyla.IsCome", true);
            StoryLineAddHour(24);
            break;
            
        case 4:
            StoryLineClearPart(3);
            SetQuestNodeState("카일라 이사 완료", "000_카일라와 대화", QuestNodeState.True);
            SetQuestNodeState("카일라 이사 완료", "001_카일라 집 완성", QuestNodeState.True);
            GiveQuestAndSetState("마을 복구", QuestState.Active);
            GiveQuestAndSetState("카일라 집짓기 도와주기", QuestState.Successful);
            GiveQuestAndSetState("카일라 선물주기", QuestState.Successful);

            GameObject.Find("Village_House_Kyla_First").SetActive(false);
            Utility.FindFromAllGameObjects("House_Kailla").SetActive(true);
            SetVariable("NPC_Kyla.GetHouse", true);
            SetVariable("NPC_Kyla.FirstTalk", true);
            break;
            
        // Part 55 branches off part 1 rather than following part 4. It skips part 2's time jump
        // and the letter quests, and only adds the streetlight quest with its first five nodes
        // true and the last active.
        case 55:
            StoryLineClearPart(1);
            GiveQuestAndSetState("가로등 수리", QuestState.Active);
            SetQuestNodeState("가로등 수리", "000_에니트와 대화", QuestNodeState.True);
            SetQuestNodeState("가로등 수리", "001_아르덴과 대화", QuestNodeState.True);
            SetQuestNodeState("가로등 수리", "002_다른사람과 대화", QuestNodeState.True);
            SetQuestNodeState("가로등 수리", "003_별별주스 조제법", QuestNodeState.True);
            SetQuestNodeState("가로등 수리", "004_별별주스 조제", QuestNodeState.True);
            SetQuestNodeState("가로등 수리", "005_별별주스 주기", QuestNodeState.Active);
            break;
            
        case 100:
            // Walks a fixed hierarchy by name from a root found with GameObject.Find. The root
            // must be active and each child name must exist, since a missing step yields null and
            // the next access in the chain throws.
            GameObject.Find("EarlyAccess").transform.Find("GF0").transform.Find("Event").transform.Find("First_EnterVillage_05").gameObject.SetActive(true);
            break;
            
        } // switch
        // Runs once per call, after whichever case matched or none. A chained part reaches it
        // several times: part 4 reaches it six times.
        NoQuestNotification();
    } // StoryLineClearPart


    /// <summary>
    /// Hands the quest ID to QuestMachine.GiveQuest. GiveQuestAndSetState sets the quest's state
    /// right after.
    /// </summary>
    private static void GiveQuest(string questID)
    {
        QuestMachine.GiveQuest(questID);
    }
    
    /// <summary>
    /// Gives the quest, then sets its state. Only Successful also forces every node true; Active
    /// and other states leave nodes as they are, so the cases set individual nodes after opening a
    /// quest.
    /// </summary>
    private static void GiveQuestAndSetState(string questID, QuestState state) {
        GiveQuest(questID);
        SetQuestState(questID, state);
        if (state == QuestState.Successful)
            SetAllQuestNodeStates(questID, QuestNodeState.True);
    }
    
    private static void SetQuestState(string questID, QuestState state)
    {
        // Same kind of call as the other wrappers, written with the fully qualified Quest Machine
        // type name.
        PixelCrushers.QuestMachine.QuestMachine.SetQuestState(questID, state);
    }

    private static void SetQuestNodeState(string questID, string nodeID, QuestNodeState state)
    {
        QuestMachine.SetQuestNodeState(questID, nodeID, state);
    }
    
    /// <summary>
    /// Reads node IDs from the quest asset returned by GetQuestAsset and sets each one by ID on the
    /// given quest. Every node in the asset's list is written, in list order.
    /// </summary>
    private static void SetAllQuestNodeStates(string questID, QuestNodeState state) {
        foreach (var node in QuestMachine.GetQuestAsset(questID).nodeList) {
            SetQuestNodeState(questID, node.id.value, state);
        }
    }
    
    /// <summary>
    /// Sets the "Acquired" field of the named keyword entry through DialogueLua.SetKeywordField.
    /// </summary>
    private static void SetKeywordAcquired(string keyword, bool value) {
        DialogueLua.SetKeywordField(keyword, "Acquired", value);
    }
    
    /// <summary>
    /// Stores the value under the given Dialogue System variable name. Callers pass bools, ints and
    /// the current TimeManager time.
    /// </summary>
    private static void SetVariable(string variable, object value) {
        DialogueLua.SetVariable(variable, value);
    }

    /// <summary>
    /// Calls NotificationCenter.Verify for the large center message path. StoryLineClearPart
    /// invokes it at the end of every call, including nested ones.
    /// </summary>
    private static void NoQuestNotification()
    {
        NotificationCenter.Verify<INotificationArgument>(NotificationPath.LargeCenterMessage);
    }
    
}
