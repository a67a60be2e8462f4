// Stand-in for AudioObject (ClockStone AudioToolkit, global namespace): one playing sound with its id, start time, volume and play/pause/stop state.
using UnityEngine;

public class AudioObject : MonoBehaviour
{
    static double _clock;

    public string audioID { get; private set; }
    public string category { get; private set; }
    public float volume { get; set; } = 1;
    public double startedPlayingAtTime { get; private set; }
    public bool isLooping { get; private set; }
    public AudioSource primaryAudioSource { get; private set; }

    bool _playing, _paused;

    internal void Setup(string id, string categoryName, float vol, bool loop)
    {
        audioID = id;
        category = categoryName;
        volume = vol;
        isLooping = loop;
        primaryAudioSource = gameObject.AddComponent<AudioSource>();
        startedPlayingAtTime = _clock = System.Math.Max(_clock + 1e-6, Time.unscaledTime);
        _playing = true;
    }

    /// <summary>
    /// A sound that does not loop stops on its first Update in this stub, unlike AudioToolkit,
    /// where it plays to the end of its clip.
    /// </summary>
    void Update()
    {
        if (_playing && !_paused && !isLooping) Stop();
    }

    public void Play(float delay = 0)
    {
        if (_paused) { _paused = false; return; }
        _playing = true;
        startedPlayingAtTime = _clock = System.Math.Max(_clock + 1e-6, Time.unscaledTime);
    }

    public void Stop() => Stop(0);

    public void Stop(float fadeOutLength)
    {
        if (!_playing) return;
        _playing = false;
        _paused = false;
        Destroy(gameObject);
    }

    public void Pause(float fadeOutTime = 0) { if (_playing) _paused = true; }
    public void Unpause(float fadeInTime = 0) => _paused = false;
    public void FadeIn(float fadeInTime) { }
    public void FadeOut(float fadeOutLength) { }
    public bool IsPaused(bool returnTrueIfStillFadingOut = true) => _playing && _paused;
    public bool IsPlaying() => _playing && !_paused;
}
