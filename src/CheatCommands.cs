/*
 * Developer console commands and a hotkey component for testing. Static methods marked with the
 * console's Command attribute toggle the player's dialogue skip flag, start conversations after
 * closing the console, add or remove inventory items, grant money through Lua, and switch player
 * input and tools. The dialogue-skip and tool commands look up the player through
 * PlayerCharacterFinder on each call, while PlayerInputCommands caches the PlayerInput it finds in
 * a static field. QuickSaver creates itself at startup, survives scene loads, and on F5 or F9
 * saves to or loads from the quick-save slot while CheatController.Enable is set.
 */
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using PixelCrushers.DialogueSystem;
using QFSW.QC;
using QFSW.QC.Utilities;
using TalviNex;
using TalviNex.Cat;
using TalviNex.Cheat;
using TalviNex.Save.Utility;
using TalviNex.Time;
using static TalviNex.Tool;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.Scripting;

public class DialogueCommands
{
    [Command("debug-skip.on", "debug-skip.on", MonoTargetType.Scene)]
    static void debug_skip_on()
    {
        // A missing player or a player without a DialogueInputController throws a null reference,
        // which is caught and logged as a warning.
        try
        {
            // Passing true includes inactive children, so the flag can be set while the
            // controller's object is disabled.
            PlayerCharacterFinder.GameObject.GetComponentInChildren<DialogueInputController>(true).DebugConversationSkippable = true;
            UnityEngine.Debug.Log("디버그 대화 스킵 <color=green>활성화</color>");
        }
        catch
        {
            UnityEngine.Debug.LogWarning("플레이어를 찾는데 실패했습니다.");
        }
    }

    [Command("debug-skip.off", "debug-skip.off", MonoTargetType.Scene)]
    static void debug_skip_off()
    {
        try
        {
            PlayerCharacterFinder.GameObject.GetComponentInChildren<DialogueInputController>(true).DebugConversationSkippable = false;
            UnityEngine.Debug.Log("디버그 대화 스킵 <color=red>비활성화</color>");
        }
        catch
        {
            UnityEngine.Debug.LogWarning("플레이어를 찾는데 실패했습니다.");
        }
    }

    [Command("debug-skip.toggle", "debug-skip.toggle", MonoTargetType.Scene)]
    static void debug_skip_toggle()
    {
        try
        {
            var controller = PlayerCharacterFinder.GameObject.GetComponentInChildren<DialogueInputController>(true);
            controller.DebugConversationSkippable = !controller.DebugConversationSkippable;
            // The flag is read after the flip, so the log shows the new state.
            UnityEngine.Debug.Log("디버그 대화 스킵 " + (controller.DebugConversationSkippable ? "<color=green>활성화</color>" : "<color=red>비활성화</color>"));
        }
        catch
        {
            UnityEngine.Debug.LogWarning("플레이어를 찾는데 실패했습니다.");
        }
    }

    [Command("Dialogue.StartConversation")]
    static void StartConversation(int conversationID, int entryID = -1)
    {
        // Resolves the ID to a title and forwards to the title overload; an unknown ID does
        // nothing.
        var targetConversation = DialogueManager.masterDatabase.GetConversation(conversationID);
        if (targetConversation != null)
        {
            StartConversation(targetConversation.Title, entryID);
        }
    }

    [Command("Dialogue.StartConversation.Silent", "대화창을 강제로 여는 명령어입니다. PlayerInput이" +
        "있으면 입력이 차단됩니다.")]
    static void StartConversation(string conversationTitle, int entryID = -1)
    {
        // The console is closed first, and the conversation begins four frames later from a
        // coroutine on the global runner, which keeps running after this static method returns.
        QuantumConsole.Instance.Deactivate();
        GlobalCoroutineRunner.StartCoroutine(delayedStart());

        IEnumerator delayedStart()
        {
            yield return null;
            yield return null;
            yield return null;
            yield return null;

            DialogueManager.StartConversation(conversationTitle, null, null, entryID);
        }
    }
}

public class ItemCommands
{
    static void GiveItemInternal(string name, int amount = 1, int index = -1)
    {
        // A negative index goes through AddItemWithFailsafe, where AddItemFailsafeDropItem handles
        // items that do not fit. A zero or positive index places the item in that slot of the
        // player's main collection, which must be a FixedSizeItemCollection or the cast throws.
        if (index < 0)
        {
            InventoryUtility.AddItemWithFailsafe(
                null,
                new ItemInfo(name, amount),
                new AddItemFailsafeDropItem(),
                null);
        }
        else
            ((FixedSizeItemCollection)InventoryUtility.PlayerInventory.MainItemCollection).AddItem(new ItemInfo(name, amount), index);
    }

    [Command("item.give", "아이템을 입력한 이름만큼 인벤토리에 추가합니다.")]
    static void GiveItem(string name, int amount = 1, int index = -1)
    {
        // A bad name is reported at once, while the actual add is queued through ReserveAction to
        // run later.
        if (InventorySystemManager.GetItemDefinition(name) != null)
            QuantumConsoleExtension.ReserveAction(() => GiveItemInternal(name, amount, index));
        else
            Debug.Log($"[아이템] '{name}' 이름을 가진 아이템이 없습니다.");
    }

    [Command("item.remove", "해당 이름을 가진 아이템을 가능한 만큼 제거합니다.")]
    static void RemoveItem([Autocomplete("og")] string itemName, int amount = -1)
    {
        InventoryUtility.RemoveItem(null, new ItemInfo(itemName, amount));
    }

    [Command("unlock-craft", "모든 레시피를 무조건 제조가능상태로 만듭니다.")]
    public static void manufacture_unlock(bool value) => RecipeManager.ForceUnlock = value;

    [Command("gold", "'g', 'r', 'w'를 입력하면 각각 공방, 약국, 마녀 상점에 지정된 금액을 제공합니다.")]
    static void GiveMoney(int money, string type = "g")
    {
        // Only the prefix matters, so "r" and "rit" both run the second function. Any type
        // starting with neither "g" nor "r" falls to the last branch.
        if (type.StartsWith("g"))
            Lua.Run($"GiveMoney({money})");
        else if (type.StartsWith("r"))
            Lua.Run($"GiveRitoringMoney({money})");
        else
            Lua.Run($"GiveWitchMoney({money})");
    }
}

public static class PlayerInputCommands
{
    /// <summary>
    /// Filled on the first successful lookup. Unity treats a destroyed object as null, so a missing
    /// or destroyed PlayerInput is searched for again on the next call.
    /// </summary>
    static UnityEngine.InputSystem.PlayerInput _playerInput;

    public static void SetPlayerInput(bool activate)
    {
        if (_playerInput == null)
            _playerInput = FindPlayerInput();

        if (_playerInput != null)
        {
            if (activate)
                _playerInput.ActivateInput();
            else
                _playerInput.DeactivateInput();
        }
    }

    static UnityEngine.InputSystem.PlayerInput FindPlayerInput()
    {
        UnityEngine.InputSystem.PlayerInput result = UnityEngine.Object.FindObjectOfType<UnityEngine.InputSystem.PlayerInput>();

        if (result != null)
            return result;
        else
            UnityEngine.Debug.Log("PlayerInput가 있는 게임 오브젝트가 없습니다.");
        return null;
    }

    [Command("setToolAvailable", "조정 가능한 도구 리스트에서 설정된 index에 해당하는 도구의 사용 가능 여부를 바꿉니다.")]
    public static void SetToolAvailable(
        [QFSW.QC.Autocomplete("tool"), Preserve] int index,
        bool value)
    {
        // Without a try/catch here, a missing player or ToolController throws into the console.
        var toolController = PlayerCharacterFinder.GameObject.GetComponentInChildren<ToolController>(true);
        if (value)
        {
            toolController.SetAvailableTool(index);
        }
        else
        {
            toolController.SetUnavailableTool(index);
        }
    }

    [Command("setToolAvailableAll", "조정 가능한 모든 도구를 조정 가능하도록 만듭니다.")]
    public static void SetToolAvailableAll()
    {
        var toolController = PlayerCharacterFinder.GameObject.GetComponentInChildren<ToolController>(true);
        toolController.SetAvailableAllTools();
    }
}

public class QuickSaver : MonoBehaviour {

    //항상 실행
    [RuntimeInitializeOnLoadMethod()]
    public static void Initialize()
    {
        // With no argument this runs after the first scene loads, creating one hidden instance per
        // play session.
        var quickSaver = new GameObject("QuickSaver").AddComponent<QuickSaver>();
        quickSaver.gameObject.hideFlags = HideFlags.HideInHierarchy;
    }

    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

    private void Update()
    {
        // Both keys are checked in the same frame, so pressing F5 and F9 together saves before it
        // loads.
        if (CheatController.Enable && UnityEngine.Input.GetKeyDown(KeyCode.F5))
        {
            QuickSave();
        }

        if (CheatController.Enable && UnityEngine.Input.GetKeyDown(KeyCode.F9))
        {
            QuickLoad();
        }
   }

    public void QuickSave()
    {
        GameplayIngredients.Manager.Get<CurrentGameSessionSaver>().SaveSession(SaveFileNameCreator.GetFullSaveFilePath(SaveFileNameCreator.SaveMode.QuickSave), out _);
    }

    public void QuickLoad()
    {
        // Last() throws when there are no quick-save files.
        GameplayIngredients.Manager.Get<SavedGameLoader>().LoadGame(out _, new SavedDataSource(SaveFileGetter.QuickSaveFiles.Last()));
    }

}
