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
        // The mini-games paused under All (brewing phases, button mashing) run on Time.deltaTime and
        // WaitForSeconds, so All leaves Unity time running; the freezes below stop it too.
        All = Input | GameTime,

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

        // The bubble ride pauses under Pause while its carrier moves on fixed steps, so Pause leaves Unity time
        // running; the freezes stop it.
        Pause = All,
        Freeze = All | UnityTime,
        PauseMenu = Freeze,
        Full = Freeze,
        // The area map popup pauses under FullScreen while its map pans on Time.deltaTime, so FullScreen leaves Unity
        // time running.
        FullScreen = All,
        // The trading catalogue blocks under it while its merchant's phrase types out on WaitForSeconds.
        BLOCKING = UI,
        SaveProgress = Freeze,
        // The console's PauseGameTimeToggle, typed only there, pauses and resumes game time itself.
        DebugConsole = Input | UnityTime,
        Loading = Freeze,
        LoadingGameplay = Freeze,
        System = Freeze,
    }
}
