// Stand-in for UnityEngine.AudioSource (Unity audio module): playback state and settings kept; the play position advances
// with the frame clock while playing; no sound is made.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float _time;
        float _startedAt = -1f;
        public AudioClip clip { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public int priority { get; set; } = 128;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool isPlaying
        {
            get
            {
                if (_startedAt < 0f) return false;
                if (!loop && clip != null && time >= clip.length) _startedAt = -1f;
                return _startedAt >= 0f;
            }
        }
        public float time
        {
            get
            {
                // The position follows Time.time, so it speeds up, slows down or stops with
                // Time.timeScale, which Unity audio playback does not.
                float t = _startedAt < 0f ? _time : _time + (Time.time - _startedAt) * pitch;
                return loop && clip != null && clip.length > 0f ? t % clip.length : t;
            }
            set { _time = value; if (_startedAt >= 0f) _startedAt = Time.time; }
        }
        public int timeSamples
        {
            get => clip != null ? (int)(time * clip.frequency) : 0;
            set => time = clip != null && clip.frequency > 0 ? (float)value / clip.frequency : 0f;
        }
        public void Play() { _time = 0f; _startedAt = Time.time; }
        /// <summary>
        /// The delay is ignored: this and PlayDelayed and PlayScheduled all start at once, unlike
        /// Unity.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void PlayScheduled(double time) => Play();
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
        public void Stop() { _startedAt = -1f; _time = 0f; }
        public void Pause() { _time = time; _startedAt = -1f; }
        public void UnPause() { if (_startedAt < 0f) _startedAt = Time.time; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { }
    }
}
