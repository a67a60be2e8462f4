// Stand-in for AudioController (ClockStone AudioToolkit, global namespace): plays sounds by id as AudioObjects and keeps music, ambience and category volumes; no sound is output.
using System.Collections.Generic;
using AudioToolkit;
using ClockStone;
using UnityEngine;

public class AudioController : SingletonMonoBehaviour<AudioController>
{
    public float musicCrossFadeTime = 0;
    public float ambienceSoundCrossFadeTime = 0;
    public float Volume = 1;

    readonly Dictionary<string, AudioCategory> _categories = new Dictionary<string, AudioCategory>();
    AudioObject _music, _ambience;

    static AudioCategory Category(string name)
    {
        var c = Instance._categories;
        if (!c.TryGetValue(name, out var cat)) c[name] = cat = new AudioCategory { Name = name };
        return cat;
    }

    static AudioObject Spawn(string audioID, string category, Vector3 position, Transform parent, float volume, bool loop)
    {
        var go = new GameObject("AudioObject:" + audioID);
        if (parent != null) go.transform.SetParent(parent, false);
        else go.transform.position = position;
        var obj = go.AddComponent<AudioObject>();
        obj.Setup(audioID, category, volume, loop);
        return obj;
    }

    public static AudioObject Play(string audioID) => Play(audioID, Vector3.zero, null, 1);
    public static AudioObject Play(string audioID, float volume, float delay = 0, float startTime = 0) => Play(audioID, Vector3.zero, null, volume);
    public static AudioObject Play(string audioID, Transform parentObj) => Play(audioID, Vector3.zero, parentObj, 1);
    public static AudioObject Play(string audioID, Transform parentObj, float volume, float delay = 0, float startTime = 0) => Play(audioID, Vector3.zero, parentObj, volume);
    public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj = null) => Play(audioID, worldPosition, parentObj, 1);

    /// <summary>
    /// Delay and start time are ignored, and any non-empty id spawns a new object, unlike
    /// AudioToolkit, which waits out the delay and gives null for an id that is not configured.
    /// </summary>
    public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj, float volume, float delay = 0, float startTime = 0) =>
        string.IsNullOrEmpty(audioID) ? null : Spawn(audioID, "SFX", worldPosition, parentObj, volume, false);

    public static AudioObject PlayMusic(string audioID, float volume = 1, float delay = 0, float startTime = 0)
    {
        StopMusic(Instance.musicCrossFadeTime);
        return Instance._music = Spawn(audioID, "Music", Vector3.zero, Instance.transform, volume, true);
    }

    public static AudioObject PlayAmbienceSound(string audioID, float volume = 1, float delay = 0, float startTime = 0)
    {
        StopAmbienceSound(Instance.ambienceSoundCrossFadeTime);
        return Instance._ambience = Spawn(audioID, "AmbienceSound", Vector3.zero, Instance.transform, volume, true);
    }

    public static bool StopMusic() => StopMusic(Instance.musicCrossFadeTime);

    public static bool StopMusic(float fadeOut)
    {
        var m = Instance._music;
        Instance._music = null;
        if (m == null) return false;
        m.Stop(fadeOut);
        return true;
    }

    public static bool StopAmbienceSound(float fadeOut)
    {
        var a = Instance._ambience;
        Instance._ambience = null;
        if (a == null) return false;
        a.Stop(fadeOut);
        return true;
    }

    public static bool PauseMusic(float fadeOut = 0)
    {
        if (Instance._music == null) return false;
        Instance._music.Pause(fadeOut);
        return true;
    }

    public static bool UnpauseMusic(float fadeIn = 0)
    {
        if (Instance._music == null) return false;
        Instance._music.Unpause(fadeIn);
        return true;
    }

    public static AudioObject GetCurrentMusic() => Instance._music != null && Instance._music.IsPlaying() ? Instance._music : null;
    public static AudioObject GetCurrentAmbienceSound() => Instance._ambience != null && Instance._ambience.IsPlaying() ? Instance._ambience : null;

    public static List<AudioObject> GetPlayingAudioObjects(bool includePausedAudio = false)
    {
        var list = new List<AudioObject>();
        foreach (var o in FindObjectsOfType<AudioObject>())
            if (o.IsPlaying() || includePausedAudio && o.IsPaused()) list.Add(o);
        return list;
    }

    public static List<AudioObject> GetPlayingAudioObjects(string audioID, bool includePausedAudio = false) =>
        GetPlayingAudioObjects(includePausedAudio).FindAll(o => o.audioID == audioID);

    public static int StopCategory(string categoryName, float fadeOut = 0)
    {
        int n = 0;
        foreach (var o in GetPlayingAudioObjects(true))
            if (o.category == categoryName) { o.Stop(fadeOut); n++; }
        if (categoryName == "AmbienceSound") Instance._ambience = null;
        if (categoryName == "Music") Instance._music = null;
        return n;
    }

    /// <summary>
    /// Both fades only create the category entry in this stub and change no volume, unlike
    /// AudioToolkit, which fades the category's sounds over the given time.
    /// </summary>
    public static void FadeInCategory(string categoryName, float fadeInTime, bool stopCurrentFadeOut = true) => Category(categoryName);
    public static void FadeOutCategory(string categoryName, float fadeOut, float startToFadeTime = 0) => Category(categoryName);
    public static float GetCategoryVolume(string name) => Category(name).Volume;
    public static void SetCategoryVolume(string name, float volume) => Category(name).Volume = volume;

    /// <summary>
    /// The volume is set at once and duration is ignored, unlike AudioToolkit, which changes it
    /// over that time.
    /// </summary>
    public static void ControlAudioVolume(string audioID, float volume, float duration)
    {
        foreach (var o in GetPlayingAudioObjects(audioID, true)) o.volume = volume;
    }
}
