/*
 * Models a creature's awareness of nearby things, each represented by a CreaturePreference. Every
 * frame, each active target within range gains awareness in proportion to its Exposure. Each
 * tracked target out of range then loses awareness at a fixed rate. Entries whose value drops to
 * zero, or whose target has been destroyed, are removed, and the rest are labelled Half or Full
 * recognition by the threshold. Queries pick the strongest entry that matches a preference filter
 * and a recognition filter. All awareness is lost when the component is disabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// A creature's senses: things within range build up awareness by their exposure (noticed at once, recognized
    /// at the threshold) and lose it out of range. Graphs ask for the strongest awareness of a kind.
    /// </summary>
    public class RecognitionController : MonoBehaviour
    {
        public enum RecognitionTypeFilter
        {
            Any,
            Noticed,
            Recognized,
        }

        /// <summary>
        /// Measured on the X and Y axes only; depth is ignored.
        /// </summary>
        [SerializeField, Min(0f)] private float _range = 4f;
        /// <summary>
        /// Awareness at or above this value counts as full recognition; anything below it counts as
        /// half recognition.
        /// </summary>
        [SerializeField, Min(0f)] private float _recognitionThreshold = 1f;
        [SerializeField, Min(0f)] private float _gainPerSecond = 1f;
        [SerializeField, Min(0f)] private float _lossPerSecond = 0.5f;

        private readonly Dictionary<CreaturePreference, RecognitionData> _data = new Dictionary<CreaturePreference, RecognitionData>();
        /// <summary>
        /// Entries cannot be removed while the dictionary is being enumerated, so they are
        /// collected here first and removed afterwards; the list is reused every frame.
        /// </summary>
        private readonly List<CreaturePreference> _removeBuffer = new List<CreaturePreference>();

        public IEnumerable<RecognitionData> RecognitionDatas => _data.Values;

        private void Update()
        {
            float deltaTime = UnityEngine.Time.deltaTime;
            // Converting to Vector2 drops z, so every distance below is measured in two
            // dimensions.
            Vector2 position = transform.position;

            foreach (var target in CreaturePreference.Active)
            {
                // Targets on this creature's own hierarchy are skipped, so it never senses itself.
                if (target == null || target.transform.IsChildOf(transform))
                    continue;

                Vector2 targetPosition = target.transform.position;
                // A target exactly at the range still counts as in range; the second loop uses the
                // same rule.
                if (Vector2.Distance(position, targetPosition) > _range)
                    continue;

                if (!_data.TryGetValue(target, out var data))
                    _data[target] = data = new RecognitionData(target);

                // For example, exposure 0.5 with a gain of 1 at 0.02 seconds per frame adds 0.01,
                // reaching a threshold of 1 after about 100 frames. A target with zero exposure
                // gets an entry with a value of 0, which the loop below removes in the same frame.
                data.RecognitionValue += target.Exposure * _gainPerSecond * deltaTime;
                // The position is only updated while the target is in range, so an entry that is
                // fading keeps the last position where the target was seen.
                data.Position = targetPosition;
            }

            _removeBuffer.Clear();
            foreach (var pair in _data)
            {
                var target = pair.Key;
                var data = pair.Value;
                // A target that is inactive or disabled counts as out of range and fades out like
                // any other.
                bool inRange = target != null && target.isActiveAndEnabled
                               && Vector2.Distance(position, target.transform.position) <= _range;
                // The loss does not depend on exposure: a value of 1 at 0.5 per second is gone
                // after 2 seconds.
                if (!inRange)
                    data.RecognitionValue -= _lossPerSecond * deltaTime;

                // A destroyed target is removed at once, whatever its value.
                if (target == null || data.RecognitionValue <= 0f)
                {
                    _removeBuffer.Add(target);
                    continue;
                }

                // With a threshold of 1, a value of 0.99 is half recognition and 1.0 is full
                // recognition.
                data.RecognitionType = data.RecognitionValue >= _recognitionThreshold ? RecognitionType.FullRecognize : RecognitionType.HalfRecognize;
            }

            foreach (var target in _removeBuffer)
                _data.Remove(target);
        }

        /// <summary>
        /// The awareness with the highest value among things of the kind and state asked for; null if none.
        /// </summary>
        public RecognitionData GetHighestRecognitionData(CreaturePreference.TypeFilter preferenceFilter, RecognitionTypeFilter recognitionFilter)
        {
            RecognitionData highest = null;
            foreach (var data in _data.Values)
            {
                // Skips targets destroyed since the last Update and targets that do not match the
                // preference filter.
                if (data.Target == null || !data.Target.IsMatch(preferenceFilter))
                    continue;

                if (recognitionFilter == RecognitionTypeFilter.Noticed && data.RecognitionType != RecognitionType.HalfRecognize)
                    continue;
                if (recognitionFilter == RecognitionTypeFilter.Recognized && data.RecognitionType != RecognitionType.FullRecognize)
                    continue;

                // Uses a strict comparison, so among equal values the first one enumerated is
                // kept.
                if (highest == null || data.RecognitionValue > highest.RecognitionValue)
                    highest = data;
            }

            return highest;
        }

        public void Forget(CreaturePreference target)
        {
            // A forgotten target that is still in range gets a new entry on the next Update,
            // starting again from zero.
            if (target != null)
                _data.Remove(target);
        }

        private void OnDisable()
        {
            // Disabling the component removes all awareness, so enabling it again starts with
            // nothing.
            _data.Clear();
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.yellow;
            // The sphere shows the range, though the sensing check ignores depth.
            Gizmos.DrawWireSphere(transform.position, _range);
        }
    }
}
