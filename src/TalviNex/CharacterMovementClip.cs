/*
 * A Timeline clip asset that creates a CharacterMovementBehaviour for one waypoint path and, in
 * the editor, sizes the clip to match that path. CreatePlayable resolves the exposed waypoint
 * through the graph's resolver and copies the settings into a template, which
 * ScriptPlayable.Create clones. CharacterMovementTrack fills in Clip while building its mixer
 * outside play mode. SetClipDuration then uses that Clip and the waypoint cached here to set the
 * length to path length divided by speed.
 */
using Bg.WaypointSystemForTimeline;

using NaughtyAttributes;

using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace TalviNex
{
    [System.Serializable]
    public class CharacterMovementClip : PlayableAsset, ITimelineClipAsset, IPropertyPreview
    {
        public TimelineClip Clip { get; set; }
        public ClipCaps clipCaps => ClipCaps.None;

        [SerializeField] private ExposedReference<WaypointComponent> _waypoint;
        [SerializeField] private float _moveSpeed = 5f;
        [SerializeField] private bool _useLookDirectionNormalize = true;

        [SerializeField, HideInInspector]
        private CharacterMovementBehaviour _template = new CharacterMovementBehaviour();

        /// <summary>
        /// Cached only outside play mode, for SetClipDuration. It stays empty until the editor has
        /// built a graph.
        /// </summary>
        private WaypointComponent _resolvedWaypoint;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            if (!Application.isPlaying)
            {
                _resolvedWaypoint = _waypoint.Resolve(graph.GetResolver());
            }

            _template.Waypoint = _waypoint.Resolve(graph.GetResolver());
            _template.UseLookDirectionNormalize = _useLookDirectionNormalize;
            return ScriptPlayable<CharacterMovementBehaviour>.Create(graph, _template);
        }

        /// <summary>
        /// Registers the local position axes, so Timeline preview can restore the transform after
        /// scrubbing moves it.
        /// </summary>
        void IPropertyPreview.GatherProperties(PlayableDirector director, IPropertyCollector driver)
        {
            driver.AddFromName<Transform>("m_LocalPosition.x");
            driver.AddFromName<Transform>("m_LocalPosition.y");
            driver.AddFromName<Transform>("m_LocalPosition.z");
        }

        private void OnValidate()
        {
            if (Application.isPlaying)
                return;

            SetClipDuration();
        }

        [Button]
        private void SetClipDuration()
        {
            if (_resolvedWaypoint && Clip != null)
            {
                // For example, a path 20 units long at a speed of 5 gives a 4-second clip.
                Clip.duration = WaypointUtility.GetWaypointLength(_resolvedWaypoint.wayPoints) / _moveSpeed;
            }
        }
    }
}
