/*
 * Holds one drawing target's progress and broadcasts each stage of a drawing as serialized
 * UnityEvents, which callers reach through the C# event wrappers below. The IDrawable members are
 * explicit interface implementations, so a driver such as QuillController calls them through an
 * IDrawable reference in this order: DrawingStart, then Drawing every frame, then DrawingComplete
 * or DrawingCancel, then DrawingFinish. IsDrawing is the shared state that decides whether Drawing
 * fills or drains Progress.
 */
using System;
using TalviNex.Creature;
using TalviNex.Interaction;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    public class Drawable : Interactable, IDrawable
    {
        [SerializeField] private UnityEvent<IDrawable> _onDrawingStart = new();
        [SerializeField] private UnityEvent<IDrawable> _onDrawing = new();
        [SerializeField] private UnityEvent<string> _onDrawingComplete = new();
        [SerializeField] private UnityEvent<string> _onDrawingCancel = new();
        [SerializeField] private UnityEvent<string> _onDrawingCompleteFinish = new();
        [SerializeField] private UnityEvent<string> _onDrawingCancelFinish = new();
        
        public event UnityAction<IDrawable> DrawingStartEvent
        {
            add => _onDrawingStart.AddListener(value);
            remove => _onDrawingStart.RemoveListener(value);
        }
        public event UnityAction<IDrawable> DrawingEvent
        {
            add => _onDrawing.AddListener(value);
            remove => _onDrawing.RemoveListener(value);
        }
        public event UnityAction<string> DrawingCompleteEvent
        {
            add => _onDrawingComplete.AddListener(value);
            remove => _onDrawingComplete.RemoveListener(value);
        }
        public event UnityAction<string> DrawingCancelEvent
        {
            add => _onDrawingCancel.AddListener(value);
            remove => _onDrawingCancel.RemoveListener(value);
        }
        public event UnityAction<string> DrawingCompleteFinishEvent
        {
            add => _onDrawingCompleteFinish.AddListener(value);
            remove => _onDrawingCompleteFinish.RemoveListener(value);
        }
        public event UnityAction<string> DrawingCancelFinishEvent
        {
            add => _onDrawingCancelFinish.AddListener(value);
            remove => _onDrawingCancelFinish.RemoveListener(value);
        }
        
        [field: SerializeField] public float RequiredTime { get; private set; } = 2;

        [SerializeField] private ObjectIdentifier _identifier;
        /// <summary>
        /// Null when no identifier is set or when the identifier is not an EntityKindIdentifier.
        /// </summary>
        public EntityKindIdentifier EntityKindIdentifier => _identifier as EntityKindIdentifier;
        
        private const float _decreaseTime = 4;
        
        [field: SerializeField] public IDrawable.DrawableType Type { get; private set; }
        /// <summary>
        /// Empty string when no identifier could be found, so listeners still receive a non-null
        /// id.
        /// </summary>
        public string ID => _identifier != null ? _identifier.ID : string.Empty;
        public float Progress { get; private set; }
        public bool IsDrawing { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            
            // An inspector-assigned identifier wins; otherwise the search starts at this object
            // and walks up through its parents.
            if (_identifier == null)
            {
                _identifier = GetComponentInParent<ObjectIdentifier>();
            }
        }
        void IDrawable.DrawingStart()
        {
            IsDrawing = true;
            _onDrawingStart?.Invoke(this);
        }
        void IDrawable.DrawingCancel(string targetID)
        {
            IsDrawing = false;
            _onDrawingCancel?.Invoke(targetID);
        }
        void IDrawable.DrawingComplete(string targetID)
        {
            IsDrawing = false;
            _onDrawingComplete?.Invoke(targetID);
        }
        void IDrawable.Drawing()
        {
            // While drawing, Progress gains deltaTime / RequiredTime, so with RequiredTime 2 it
            // gains 0.5 per second and fills in 2 seconds; otherwise it drains at 0.25 per second,
            // so a full bar empties in 4 seconds.
            if (IsDrawing) { Progress += 1 / RequiredTime * UnityEngine.Time.deltaTime; }
            else { Progress -= 0.25f * UnityEngine.Time.deltaTime; }
            // Keeps Progress in 0 to 1, the range QuillController tests against 1 and the progress
            // indicator uses as its fill amount.
            Progress = Mathf.Clamp01(Progress);
            _onDrawing?.Invoke(this);
        }
        void IDrawable.DrawingFinish(string targetID, bool completed)
        {
            // Only the finish events split by outcome; the id is passed through unchanged.
            if (completed) { _onDrawingCompleteFinish?.Invoke(targetID); }
            else { _onDrawingCancelFinish?.Invoke(targetID); }
        }
    }
}
