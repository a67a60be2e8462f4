// Stand-in for UnityEngine.Audio.AudioMixer (Unity audio module), with AudioMixerSnapshot and AudioMixerGroup: exposed
// float parameters and the current snapshot kept; nothing is mixed.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> _params = new Dictionary<string, float>();
        readonly Dictionary<string, AudioMixerSnapshot> _snapshots = new Dictionary<string, AudioMixerSnapshot>();
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerSnapshot currentSnapshot { get; private set; }
        /// <summary>
        /// Always returns true and stores any name, whereas Unity returns false for a parameter
        /// that is not exposed.
        /// </summary>
        public bool SetFloat(string name, float value) { _params[name] = value; return true; }
        public bool GetFloat(string name, out float value) => _params.TryGetValue(name, out value);
        public bool ClearFloat(string name) => _params.Remove(name);
        public AudioMixerSnapshot FindSnapshot(string name)
        {
            // Any name yields a snapshot, created on first request, where Unity returns null for
            // an unknown name.
            if (!_snapshots.TryGetValue(name, out var s)) _snapshots[name] = s = new AudioMixerSnapshot { name = name, audioMixer = this };
            return s;
        }
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => new AudioMixerGroup[0];
        /// <summary>
        /// Jumps at once to the snapshot with the largest weight and ignores timeToReach, while
        /// Unity blends over that time.
        /// </summary>
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            int best = 0;
            for (int i = 1; i < snapshots.Length; i++) if (weights[i] > weights[best]) best = i;
            if (snapshots.Length > 0) currentSnapshot = snapshots[best];
        }
        internal void SetCurrent(AudioMixerSnapshot snapshot) => currentSnapshot = snapshot;
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }
        public void TransitionTo(float timeToReach) => audioMixer?.SetCurrent(this);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }
}
