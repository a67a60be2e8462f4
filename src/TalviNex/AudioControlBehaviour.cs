/*
 * Plays one Timeline clip's sound through the ClockStone AudioController. When the clip starts,
 * any earlier AudioObject is stopped and a new one is played, attached to the player character's
 * transform when one exists. The new sound is then pitched to the clip speed, seeked to the
 * clip-in offset and optionally faded in. ProcessFrame counts playing time and starts a fade-out
 * stop once only FadeOutTime remains, while a pause stops the sound. Speed, ClipIn and
 * VisibleDuration are filled in by AudioControlClip.CreatePlayable, and the inner AudioSource is
 * reached by reflection.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Playables;
using NaughtyAttributes;
using ClockStone;

namespace TalviNex
{
    [Serializable]
    public class AudioControlBehaviour : PlayableBehaviour
    {
        [Header("Audio Toolkit")]
        public string AudioID;

        [HideInInspector]
        [NonSerialized]
        public float Speed = 1f;

        [Header("Fade")]
        public bool UseFadeInEffect;
        [AllowNesting]
        [ShowIf(nameof(UseFadeInEffect))]
        public float FadeInTime;

        public bool UseFadeOutEffect;
        [AllowNesting]
        [ShowIf(nameof(UseFadeOutEffect))]
        public float FadeOutTime;

        // Runtime
        [HideInInspector] [NonSerialized] public float ClipIn;
        [HideInInspector] [NonSerialized] public float VisibleDuration;

        private AudioObject _currentAudioObject;
        private double _playingTime;
        private double _startFadeOutTime;
        private bool _isStartFadeOut;

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            if (UseFadeOutEffect)
            {
                _playingTime = 0;
                _isStartFadeOut = false;

                // Converts clip length to real playing time: VisibleDuration 10 at Speed 2 gives 5
                // seconds; the 0.0001 floor avoids dividing by zero.
                float duration =
                    (VisibleDuration > 0 ? VisibleDuration : (float) playable.GetDuration()) /
                    Mathf.Max(0.0001f, Speed);
                // With duration 5 and FadeOutTime 1.5 the fade starts at 3.5; a fade longer than
                // the clip clamps to 0 and starts on the first playing frame.
                _startFadeOutTime = Math.Max(0d, duration - FadeOutTime);
            }

            // Cleanup existing audio object
            if (_currentAudioObject != null)
            {
                // Stops a sound left over from an earlier play of this behaviour so two copies
                // never overlap.
                _currentAudioObject.Stop();
                _currentAudioObject = null;
            }
            
            // Play via AudioController
            Transform followTarget = PlayerCharacterFinder.GameObject ? PlayerCharacterFinder.GameObject.transform : null;
            // Each later step tolerates a null audioObject: the reflection helper returns null for
            // it and the fade-in checks it.
            AudioObject audioObject = followTarget
                ? AudioController.Play(AudioID, followTarget)
                : AudioController.Play(AudioID);

            // Apply pitch when supported, and seek
            TrySetPitch(audioObject, Speed);
            if (ClipIn > 0f)
            {
                TrySeek(audioObject, ClipIn);
            }

            // Fade in
            if (UseFadeInEffect && FadeInTime > 0f && audioObject != null)
            {
                audioObject.FadeIn(FadeInTime);
            }

            // Kept so pause, ProcessFrame and the next OnBehaviourPlay act on this sound.
            _currentAudioObject = audioObject;
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            if (_currentAudioObject != null)
            {
                // The reference is kept; ProcessFrame only counts time while the play state is
                // Playing.
                _currentAudioObject.Stop();
            }
        }

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            // The fade-out fires at most once per play, because _isStartFadeOut is reset only in
            // OnBehaviourPlay.
            if (UseFadeOutEffect && _isStartFadeOut is false)
            {
                if (_currentAudioObject != null && info.effectivePlayState is PlayState.Playing)
                {
                    // Advances by unscaled delta so the count matches the real-time threshold
                    // computed in OnBehaviourPlay.
                    _playingTime += info.deltaTime;
                    if (_playingTime >= _startFadeOutTime)
                    {
                        _isStartFadeOut = true;
                        _currentAudioObject.Stop(FadeOutTime);
                    }
                }
            }
        }

        private void TrySetPitch(AudioObject obj, float speed)
        {
            AudioSource innerAudioSource = TryGetInnerAudioSource(obj);
            if (innerAudioSource != null)
            {
                // The floor keeps pitch positive; Speed 0.5 gives pitch 0.5.
                innerAudioSource.pitch = Mathf.Max(0.0001f, speed);
            }
        }

        private void TrySeek(AudioObject obj, float seconds)
        {
            AudioSource innerAudioSource = TryGetInnerAudioSource(obj);
            if (innerAudioSource != null)
            {
                if (innerAudioSource.clip)
                {
                    // At 44100 Hz, 2.5 seconds maps to sample 110250; offsets past the end clamp
                    // to the last sample.
                    int targetSamples = Mathf.Clamp((int) (seconds * innerAudioSource.clip.frequency), 0, innerAudioSource.clip.samples - 1);
                    innerAudioSource.timeSamples = targetSamples;
                    return;
                }
                // Without a clip there is no sample count, so the offset is set in seconds
                // instead.
                innerAudioSource.time = seconds;
            }
        }

        /// <summary>
        /// Returns the first non-null AudioSource found, checking properties before fields on the
        /// runtime type, then on each base type up to object; a member whose read throws is
        /// skipped.
        /// </summary>
        private static AudioSource TryGetInnerAudioSource(AudioObject obj)
        {
            if (obj == null) return null;
            Type t = obj.GetType();
            foreach (var prop in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                try
                {
                    if (prop.PropertyType == typeof(AudioSource) && prop.CanRead)
                    {
                        var val = prop.GetValue(obj, null) as AudioSource;
                        if (val != null) return val;
                    }
                }
                catch { }
            }
            foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                try
                {
                    if (field.FieldType == typeof(AudioSource))
                    {
                        var val = field.GetValue(obj) as AudioSource;
                        if (val != null) return val;
                    }
                }
                catch { }
            }
            // Search base types as well
            Type bt = t.BaseType;
            // GetProperties and GetFields on a type leave out private members of its base types,
            // so each base is scanned separately, and public inherited members may be checked
            // again.
            while (bt is not null && bt != typeof(object))
            {
                foreach (var prop in bt.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    try
                    {
                        if (prop.PropertyType == typeof(AudioSource) && prop.CanRead)
                        {
                            var val = prop.GetValue(obj, null) as AudioSource;
                            if (val != null) return val;
                        }
                    }
                    catch { }
                }
                foreach (var field in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    try
                    {
                        if (field.FieldType == typeof(AudioSource))
                        {
                            var val = field.GetValue(obj) as AudioSource;
                            if (val != null) return val;
                        }
                    }
                    catch { }
                }
                bt = bt.BaseType;
            }
            return null;
        }
    }
}
