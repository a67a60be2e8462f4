/*
 * Inspector data for one stone path: ordered waypoint nodes, the entrance direction the mover
 * applies after each leg, and an optional switch activated on arrival. Serialized UnityEvents are
 * exposed as plain Action delegates, so the mover calls them without depending on UnityEvent.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Puzzles.StarSeaCave {
    [Serializable]
    public class FloatingStonePath {
        private const string FOLDOUT_LABEL_EVENT = "이벤트";
        private const string FOLDOUT_PATH_EVENT = "event";

        [SerializeField] private UnityEvent _onMoveToPathBegin;
        [SerializeField] private UnityEvent _onMoveToPathComplete;

        [field: SerializeField] public Node[] Nodes { get; private set; }

        [field: SerializeField] public FloatingStone.EntranceDirection EntranceDirection { get; private set; }

        [field: SerializeField] public FloatingStoneSwitch FloatingStoneSwitch { get; private set; }

        /// <summary>
        /// Each read builds a new delegate; invoking it runs the event's listeners as they are at
        /// call time.
        /// </summary>
        public Action OnMoveToPathBegin => () => { _onMoveToPathBegin?.Invoke(); };

        public Action OnMoveToPathComplete => () => { _onMoveToPathComplete?.Invoke(); };

        /// <summary>
        /// One waypoint: its target is a scene Transform, moved at `_speed` with the chosen ease.
        /// </summary>
        [Serializable]
        public class Node {
            private const string BOX_LABEL_MOVEMENT_CONFIG = "이동 설정";

            [SerializeField]
            private Transform _positionTransform;

            /// <summary>
            /// The minimum keeps the rate positive, since the mover uses it as units per second.
            /// </summary>
            [SerializeField, Min(0.01f)]
            private float _speed;

            [SerializeField]
            private Ease _ease;

            [SerializeField]
            private UnityEvent _onMoveBegin;

            [SerializeField]
            private UnityEvent _onMoveComplete;

            /// <summary>
            /// Read live from the transform, so moving the marker in the scene changes the target
            /// of later moves.
            /// </summary>
            public Vector3 Position => _positionTransform.position;

            public Ease Ease => _ease;
            
            public float Speed => _speed;

            public Action OnMoveBegin => () => { _onMoveBegin?.Invoke(); };

            public Action OnMoveComplete => () => { _onMoveComplete?.Invoke(); };
        }
    }
}
