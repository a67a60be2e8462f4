/*
 * Drives a cursor graphic from a CursorState and a focus flag by swapping the sprites of a fill
 * Image and an outline Image. Callers only write State and HasFocus. Update compares those values
 * with the ones it last rendered. A focus change re-picks sprites from CursorStyles, and a state
 * change plays a timed start transition through a coroutine. HasFocus can be set automatically by
 * a SelectableObserver that RefreshFocusObserver attaches to SelectableObservingTargetView, unless
 * HandleFocusManually is set. OnEnable renders the current values directly, so enabling the view
 * plays no transition.
 */
using System.Collections;
using TalviNex.UI.Core.UVMP.Shared;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components
{
    public sealed class CursorUIView : UIView
    {
        /// <summary>
        /// Added as a component on the observed target object so that the event system's select and
        /// deselect callbacks for that object reach the view.
        /// </summary>
        private sealed class SelectableObserver : MonoBehaviour, ISelectHandler, IDeselectHandler
        {
            private CursorUIView _view;
            private bool _initialized = false;

            public void Initialize(CursorUIView view)
            {
                _view = view;
                // A null or destroyed view leaves nothing to report to, so the observer removes
                // itself at once.
                if (!_view)
                {
                    Destroy(this);
                    return;
                }

                // In automatic mode focus is sampled once from the current selection here; later
                // select events update it unless HandleFocusManually is set.
                if (!_view.HandleFocusManually)
                {
                    _view.HasFocus = EventSystem.current.currentSelectedGameObject == gameObject;
                }

                _initialized = true;
            }

            private void Update()
            {
                // Acts only after Initialize has run. From then on, a destroyed view (caught by
                // Unity's null check) makes the observer remove itself.
                if (_initialized && !_view)
                {
                    Destroy(this);
                }
            }

            void ISelectHandler.OnSelect(BaseEventData eventData)
            {
                if (_initialized && !_view)
                {
                    Destroy(this);
                    return;
                }

                if (_view.HandleFocusManually)
                {
                    return;
                }

                _view.HasFocus = true;
            }

            void IDeselectHandler.OnDeselect(BaseEventData eventData)
            {
                if (_initialized && !_view)
                {
                    Destroy(this);
                    return;
                }

                if (_view.HandleFocusManually)
                {
                    return;
                }

                _view.HasFocus = false;
            }
        }
        

        /// <summary>
        /// _state is the requested state and _renderedState is the one Update last rendered. A
        /// difference between them is what starts a transition.
        /// </summary>
        private                  CursorState _state;
        private                  CursorState _renderedState;
        private                  Coroutine   _transitionCoroutine;

        [SerializeField]
        [Header("스타일 설정")]
        private CursorStyles _styles;

        private SelectableObserver _selectableObserver;
        
        public CursorState State
        {
            get => _state;
            set => _state = value;
        }

        [SerializeField]
        private Image _fillView;
        [SerializeField]
        private Image _outlineView;

        /// <summary>
        /// Holds HasFocus as it was at the last Update, for the same comparison.
        /// </summary>
        private bool _renderedHasFocus;
        private bool _hasFocus;
        [SerializeField]
        private GameObject _selectableObservingTargetView;
        [SerializeField]
        private bool _handleFocusManually;

        public bool HasFocus
        {
            get => _hasFocus;
            set => _hasFocus = value;
        }

        public GameObject SelectableObservingTargetView
        {
            get => _selectableObservingTargetView;
            set
            {
                // Reassigning the same target keeps the existing observer instead of rebuilding
                // it.
                if (_selectableObservingTargetView == value)
                {
                    return;
                }

                _selectableObservingTargetView = value;
                RefreshFocusObserver();
            }
        }

        public bool HandleFocusManually
        {
            get => _handleFocusManually;
            set
            {
                if (_handleFocusManually == value)
                {
                    return;
                }

                _handleFocusManually = value;
            }
        }

        /// <summary>
        /// Write-only helpers that apply a sprite immediately. Enabling the Image from the sprite's
        /// implicit bool hides it when the sprite is null or destroyed.
        /// </summary>
        private Sprite _fill
        {
            set
            {
                if (_fillView)
                {
                    _fillView.sprite  = value;
                    _fillView.enabled = value;
                }
            }
        }
        private Sprite _outline
        {
            set
            {
                if (_outlineView)
                {
                    _outlineView.sprite  = value;
                    _outlineView.enabled = value;
                }
            }
        }

        public Sprite Fill
        {
            get => _fillView ? _fillView.sprite : null;
            set
            {
                // StartCoroutine cannot run on an inactive or disabled component, so in that case
                // the sprite is applied at once. Otherwise it is applied one frame later.
                if (!isActiveAndEnabled)
                {
                    _fill = value;
                    return;
                }
                StartCoroutine(_WaitOneFrameAndSetFill());
                
                IEnumerator _WaitOneFrameAndSetFill()
                {
                    yield return null;
                    _fill = value;
                }
            }
        }
        public Sprite Outline
        {
            get => _outlineView ? _outlineView.sprite : null;
            set
            {
                if (!isActiveAndEnabled)
                {
                    _outline = value;
                    return;
                }
                StartCoroutine(_WaitOneFrameAndSetOutline());
                
                IEnumerator _WaitOneFrameAndSetOutline()
                {
                    yield return null;
                    _outline = value;
                }
            }
        }

        /// <summary>
        /// True while a start transition coroutine runs. The handle is cleared when the coroutine
        /// finishes and when it is stopped.
        /// </summary>
        public bool IsTransitioning => _transitionCoroutine != null;

        private void OnEnable()
        {
            // Renders the current state and focus, then records them as rendered, so the next
            // Update sees no difference.
            var (fillSprite, outlineSprite) = _styles[_state].GetSpriteByFocusState(HasFocus);
            _fill                           = fillSprite;
            _outline                        = outlineSprite;

            _renderedHasFocus = HasFocus;
            _renderedState    = State;

            RefreshFocusObserver();
        }
        private void OnDisable()
        {
            // Stopping explicitly and clearing the handle keeps IsTransitioning false while
            // disabled.
            if (_transitionCoroutine != null)
            {
                StopCoroutine(_transitionCoroutine);
                _transitionCoroutine = null;
            }

            // This does not detach the observer. It only replaces it when the target is no longer
            // the object the observer sits on.
            RefreshFocusObserver();
        }

        private void OnTransformParentChanged()
        {
            RefreshFocusObserver();
        }

        /// <summary>
        /// Keeps at most one observer, and only on the current target. An observer already on the
        /// target is kept, one on another object is destroyed, and a new one is added when a target
        /// is set.
        /// </summary>
        private void RefreshFocusObserver()
        {
            if (_selectableObserver)
            {
                if (_selectableObservingTargetView == _selectableObserver.gameObject)
                {
                    return;
                }

                Destroy(_selectableObserver);
                _selectableObserver = null;
            }

            if (!_selectableObservingTargetView)
            {
                return;
            }

            _selectableObserver = _selectableObservingTargetView.AddComponent<SelectableObserver>();
            _selectableObserver.Initialize(this);
        }

        /// <summary>
        /// A focus change alone re-picks sprites for the rendered state. A state change then calls
        /// PlayCursorTransition, which writes the sprites itself, so when both change in one frame
        /// the transition's sprites win.
        /// </summary>
        private void Update()
        {
            if (_renderedHasFocus != HasFocus)
            {
                var (fillSprite, outlineSprite) = _styles[_renderedState].GetSpriteByFocusState(HasFocus);
                _fill                           = fillSprite;
                _outline                        = outlineSprite;
            }
            if (_renderedState != _state)
            {
                PlayCursorTransition(_renderedState, _state);
            }
            // Recording both values after the checks means each change is handled once.
            _renderedHasFocus = HasFocus;
            _renderedState    = State;
        }
        /// <summary>
        /// Shows the new state's default sprites at once in three cases: without focus, when
        /// inactive in the hierarchy, or when the style has no start transition from previousState.
        /// Otherwise it animates over the transition's duration.
        /// </summary>
        private void PlayCursorTransition(CursorState previousState, CursorState nextState)
        {
            // A running transition is stopped first so two coroutines never write the sprites
            // together.
            if (_transitionCoroutine != null)
            {
                StopCoroutine(_transitionCoroutine);
                _transitionCoroutine = null;
            }
            var style = _styles[nextState];
            var (defaultFillSprite, defaultOutlineSprite) = style.GetSpriteByFocusState(HasFocus);
            // An inactive object cannot start a coroutine, so the defaults are written directly.
            if (!HasFocus || !gameObject.activeInHierarchy)
            {
                (_fill, _outline) = (defaultFillSprite, defaultOutlineSprite);
                return;
            }
            if (!style.TryGetStartTransition(previousState, out var startTransition))
            {
                (_fill, _outline) = (defaultFillSprite, defaultOutlineSprite);
                return;
            }
            _transitionCoroutine = StartCoroutine(_CoPlay_T());

            IEnumerator _CoPlay_T()
            {
                // Unscaled time keeps the transition running while the game is paused through
                // UnityEngine.Time.timeScale.
                for (var time = 0.0f; time < startTransition.DurationSeconds; time += UnityEngine.Time.unscaledDeltaTime)
                {
                    // EvaluateSprite receives the destination defaults and the elapsed time. Its
                    // result is written each frame until the duration passes, and after the loop
                    // the last evaluated sprites stay shown.
                    var (fillSprite, outlineSprite) = startTransition.EvaluateSprite((defaultFillSprite, defaultOutlineSprite), time);
                    _fill                           = fillSprite;
                    _outline                        = outlineSprite;
                    yield return null;
                }
                // Clearing the handle marks the transition finished for IsTransitioning.
                _transitionCoroutine = null;
            }
        }
    }
    
}
