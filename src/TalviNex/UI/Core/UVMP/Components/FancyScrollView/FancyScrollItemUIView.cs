/*
 * A scroll cell that turns the scroll library's cell callbacks into serialized UnityEvents, each
 * also exposed as a C# event so code can add listeners beside inspector ones. Initialize,
 * SetVisible, UpdateContent and UpdatePosition raise their events around the base behaviour.
 * UpdateContent also hides slots past the data count through the CanvasGroup. LateUpdate polls
 * selection from the shared context and raises select or deselect only when the result changes.
 * ResetSelectionState, or disabling the cell, clears that selection.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using FancyScrollView;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace TalviNex.UI.Core.UVMP.Components.FancyScrollView
{
    [RequireComponent(typeof(CanvasGroup))]
    public class FancyScrollItemUIView : FancyScrollRectCell<int, FancyScrollUIViewContext>
    {
        [SerializeField]
        [FormerlySerializedAs("UnityEvent_OnInitializeEvent")]
        UnityEvent<FancyScrollItemUIView> _onInitialized = default;

        [SerializeField]
        [FormerlySerializedAs("UnityEvent_OnVisible")]
        UnityEvent<FancyScrollItemUIView> _onVisible = default;

        [SerializeField]
        [FormerlySerializedAs("UnityEvent_OnInvisible")]
        UnityEvent<FancyScrollItemUIView> _onInvisible = default;

        [SerializeField]
        [FormerlySerializedAs("UnityEvent_OnUpdateContent")]
        public UnityEvent<FancyScrollItemUIView> _onUpdateContent = default;

        [SerializeField]
        [FormerlySerializedAs("UnityEvent_OnUpdatePosition")]
        UnityEvent<FancyScrollItemUIView, float> _onUpdatePosition = default;

        [SerializeField]
        UnityEvent<FancyScrollItemUIView> _onSelect = default;

        [SerializeField]
        UnityEvent<FancyScrollItemUIView> _onDeselect = default;

        /// <summary>
        /// 초기화 이벤트입니다.
        /// </summary>
        public event UnityAction<FancyScrollItemUIView> OnInitialized { add => _onInitialized.AddListener(value); remove => _onInitialized.RemoveListener(value); }

        /// <summary>
        /// 컨텐츠 표시 이벤트입니다.
        /// </summary>
        public event UnityAction<FancyScrollItemUIView> OnVisible { add => _onVisible.AddListener(value); remove => _onVisible.RemoveListener(value); }

        /// <summary>
        /// 컨텐츠 숨김 이벤트입니다.
        /// </summary>
        public event UnityAction<FancyScrollItemUIView> OnInvisible { add => _onInvisible.AddListener(value); remove => _onInvisible.RemoveListener(value); }

        /// <summary>
        /// 컨텐츠 업데이트 이벤트입니다.
        /// </summary>
        public event UnityAction<FancyScrollItemUIView> OnUpdateContent { add => _onUpdateContent.AddListener(value); remove => _onUpdateContent.RemoveListener(value); }

        /// <summary>
        /// 위치 갱신 이벤트입니다.
        /// </summary>
        public event UnityAction<FancyScrollItemUIView, float> OnUpdatePosition { add => _onUpdatePosition.AddListener(value); remove => _onUpdatePosition.RemoveListener(value); }

        /// <summary>
        /// 선택되었을 때 이벤트입니다.
        /// </summary>
        public event UnityAction<FancyScrollItemUIView> OnSelect { add => _onSelect.AddListener(value); remove => _onSelect.RemoveListener(value); }

        /// <summary>
        /// 선택이 해제되었을 때 이벤트입니다.
        /// </summary>
        public event UnityAction<FancyScrollItemUIView> OnDeselect { add => _onDeselect.AddListener(value); remove => _onDeselect.RemoveListener(value); }

        /// <summary>
        /// 해당 어이템이 선택되었는지 여부입니다.
        /// </summary>
        protected bool _isSelected { get; private set; }
        protected bool _wasSelected { get; private set; }

        public RectTransform RectTransform { get; protected set; }
        public CanvasGroup CanvasGroup { get; protected set; }

        /// <summary>
        /// Exposes the protected Context to code in this assembly, such as item view models that
        /// look up their parent presenter through it.
        /// </summary>
        internal FancyScrollUIViewContext GetContext() => Context;

        #region UNITY_EVENT
        protected virtual void Awake()
        {
            if (!CanvasGroup)
            {
                CanvasGroup = GetComponent<CanvasGroup>();
                if (!CanvasGroup)
                {
                    return;
                }
            }

            // This is reached only once a CanvasGroup is found. Raising deselect here puts
            // listeners into their unselected state before LateUpdate starts tracking selection.
            _onDeselect?.Invoke(this);
        }

        protected virtual void OnDestroy()
        {
            // Clearing every event, inspector listeners included, drops the references that bound
            // view models hold once the cell is destroyed.
            _onInitialized?.RemoveAllListeners();
            _onVisible?.RemoveAllListeners();
            _onInvisible?.RemoveAllListeners();
            _onUpdateContent?.RemoveAllListeners();
            _onUpdatePosition?.RemoveAllListeners();
            _onSelect?.RemoveAllListeners();
            _onDeselect?.RemoveAllListeners();
        }

        protected virtual void LateUpdate()
        {
            // With no context there is nothing to compare against, so the selection state stays as
            // it is.
            if (Context == null)
            {
                return;
            }

            // A cell counts as selected only while the view itself is selected and its selected
            // index equals this cell's Index. With SelectedIndex 4, only the cell at Index 4
            // reports true, and none does while the view is not selected.
            var currentSelect = Context.IsSelected && Context.SelectedIndex == Index;
            if (_isSelected != currentSelect)
            {
                _isSelected = currentSelect;

                if (currentSelect)
                {
                    _onSelect?.Invoke(this);
                }
                else
                {
                    _onDeselect?.Invoke(this);
                }
            }

            // While selected, the cell pushes the cursor position to the scroll view every frame,
            // so a cell that moves during scrolling keeps the cursor on it.
            if (currentSelect)
            {
                UpdateSelectionPosition();
            }
        }

        public void ResetSelectionState()
        {
            // Deselect fires only when the cell was selected, so repeated resets raise nothing. If
            // the context still points at this cell, the next LateUpdate selects it again.
            if (_isSelected)
            {
                _isSelected = false;
                _onDeselect?.Invoke(this);
            }
        } 
        #endregion

        private void UpdateSelectionPosition()
        {
            if (Context == null || !Context.ScrollView)
            {
                return;
            }

            if (!RectTransform)
            {
                // The transform is cast once and kept in RectTransform for later frames.
                RectTransform = (RectTransform)transform;
            }

            Context.ScrollView.OnUpdateSelectionCursorPosition(RectTransform);
        }


        /// <summary>
        /// 첫 초기화
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Base initialization runs before listeners are told, so they see an initialized cell.
            _onInitialized?.Invoke(this);
        }

        private void OnDisable()
        {
            if (_isSelected)
            {
                ResetSelectionState();
            }
        }

        /// <summary>
        /// 표시 상태 변경
        /// </summary>
        /// <param name="visibility"></param>
        public override void SetVisible(bool visibility)
        {
            base.SetVisible(visibility);

            if (visibility)
            {
                _onVisible?.Invoke(this);
            }
            else
            {
                _onInvisible?.Invoke(this);
            }
        }

        /// <summary>
        /// 내용 갱신 요청
        /// </summary>
        /// <param name="r">
        /// 위치 인덱스
        /// 
        /// 특정 위치에서 컨텐츠 내용을 갱신할 때 건네집니다.
        /// 일반적으로 영향이 없습니다.
        /// </param>
        public override void UpdateContent(int r = default)
        {
            if (!CanvasGroup)
            {
                CanvasGroup = GetComponent<CanvasGroup>();
                if (!CanvasGroup)
                {
                    return;
                }
            }

            // Listeners update content before the visibility check, so they run even for slots
            // that end up hidden.
            _onUpdateContent?.Invoke(this);

            if (Context == null || Context.ShowEmptySlot)
            {
                CanvasGroup.alpha = 1;
            }
            else
            {
                // Slots at or past the data count become transparent. With ItemCount 7 and 12
                // display slots, indices 7 to 11 get alpha 0, unless empty slots are shown or
                // there is no context.
                CanvasGroup.alpha = Index >= Context.ItemCount ? 0 : 1;
            }
        }

        /// <summary>
        /// 위치 갱신
        /// </summary>
        /// <param name="position"></param>
        public override void UpdatePosition(float position)
        {
            // Listeners get the position before the base class applies it.
            _onUpdatePosition?.Invoke(this, position);

            base.UpdatePosition(position);
        }
    }
}
