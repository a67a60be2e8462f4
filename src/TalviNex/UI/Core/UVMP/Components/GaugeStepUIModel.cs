using System;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.UI.Core.UVMP.Components
{
    /// <summary>
    /// One step of a gauge: qualified once the gauge reaches its position.
    /// </summary>
    [Serializable]
    public class GaugeStepUIModel : IGaugeStepModelSchema
    {
        [SerializeField, Range(0f, 1f)] private float _position;
        [SerializeField] private UnityEvent _onQualified = new UnityEvent();
        [SerializeField] private UnityEvent _onDisqualified = new UnityEvent();

        public float Position { get => _position; set => _position = Mathf.Clamp01(value); }

        /// <summary>
        /// How far the gauge has come toward this step, from 0 to 1.
        /// </summary>
        public float Percentage { get; internal set; }

        public event UnityAction OnQualified { add => _onQualified.AddListener(value); remove => _onQualified.RemoveListener(value); }
        public event UnityAction OnDisqualified { add => _onDisqualified.AddListener(value); remove => _onDisqualified.RemoveListener(value); }

        public void BroadcastQualified() => _onQualified.Invoke();
        public void BroadcastDisqualified() => _onDisqualified.Invoke();
    }
}
