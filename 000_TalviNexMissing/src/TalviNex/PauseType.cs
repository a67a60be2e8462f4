using System;

namespace TalviNex
{
    /// <summary>
    /// What a pause stops: player input, game time (the clock and things in the level) and Unity
    /// time (Time.timeScale). The named reasons are the combinations their callers pause.
    /// </summary>
    [Flags]
    public enum PauseType
    {
        None = 0,
        Input = 1 << 0,
        GameTime = 1 << 1,
        UnityTime = 1 << 2,
        All = Input | GameTime | UnityTime,

        InputPause = Input,
        AllInput = Input,
        CameraControl = Input,

        TimePause = GameTime,
        Time = GameTime,
        ThingsInLevel = GameTime,
        Environment = GameTime,
        VFX = GameTime,
        SFX = GameTime,

        UI = Input | GameTime,
        UIPause = UI,
        UIOpen = UI,
        UIChange = UI,
        Popup = UI,
        Menu = UI,
        IngameMenu = UI,
        Read = UI,
        Crafting = UI,
        Dialogue = UI,
        NpcDialogue = UI,
        DialogueSystem = UI,
        Cutscene = UI,
        Timeline = UI,
        Event = UI,
        ContentTrigger = UI,
        LevelCoroutineEvent = UI,
        StarSeaCavePuzzle = UI,

        Pause = All,
        PauseMenu = All,
        Full = All,
        FullScreen = All,
        Freeze = All,
        BLOCKING = All,
        SaveProgress = All,
        DebugConsole = All,
        Loading = All,
        LoadingGameplay = All,
        System = All,
    }
}
