/*
 * Holds the ordered nodes that the balloon platform and shadow follow. Each node supplies a world
 * position read from a scene Transform, a travel speed, an ease curve and whether the shadow
 * follows vertical changes.
 */
using System;
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Puzzles.StarSeaCave
{
    [Serializable]
    public class HotAirBalloonPath
    {
        [field: SerializeField] 
        public Node[] Nodes { get; private set; }

        [Serializable]
        public class Node
        {
            [SerializeField, AllowNesting, Label("좌표")]
            private Transform _positionTransform;

            /// <summary>
            /// Units per second; the manager divides each segment's distance by it, and the
            /// inspector keeps it at 0.01 or more.
            /// </summary>
            [SerializeField, AllowNesting, Label("속도 (초속)"), Min(0.01f)]
            private float _speed;

            [SerializeField, AllowNesting, Label("이동 Ease")]
            private Ease _ease;

            [FormerlySerializedAs("_isShadowYMoving"), SerializeField, AllowNesting, Label("그림자의 Y도 움직일 것인지 여부")]
            private bool _handleShadowYMoving;

            /// <summary>
            /// Read from the Transform on every access, so moving the marker in the scene changes
            /// the path.
            /// </summary>
            public Vector3 Position => _positionTransform.position;
            public Ease Ease => _ease;
            public float Speed => _speed;
            public bool HandleShadowYMoving => _handleShadowYMoving;
        }
    }
}
