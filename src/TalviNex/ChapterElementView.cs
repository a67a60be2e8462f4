/*
 * A selectable list entry that displays one Chapter's localized title and description and relays
 * UI navigation events to listeners supplied by its owner. SetUp stores the chapter, swaps the
 * localized string references and replaces the select, submit and cancel listeners, so one entry
 * can be reused for another chapter without piling up callbacks. On selection it asks the parent
 * ScrollRectEnsureVisible to center it before reporting the chapter. Deselect and move fire their
 * own serialized events, which SetUp does not touch.
 */
using UnityEngine.Localization.Components;

namespace TalviNex
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    /// <summary>
    /// 데이터 'Chapter' 클래스를 화면에 뿌려주는 역할을 합니다.
    /// </summary>
    public class ChapterElementView : Selectable, ISubmitHandler, ICancelHandler
    {
        [SerializeField] private LocalizeStringEvent _chapterNameText = null;
        [SerializeField] private LocalizeStringEvent _chapterSummaryText = null;

        [SerializeField] private UnityEvent<Chapter> _onSelect = new UnityEvent<Chapter>();
        [SerializeField] private UnityEvent _onDeselect = new UnityEvent();
        [SerializeField] private UnityEvent<Chapter> _onSubmit = new UnityEvent<Chapter>();
        [SerializeField] private UnityEvent _onCancel = new UnityEvent();
        [SerializeField] private UnityEvent _onMove = new UnityEvent();

        /// <summary>
        /// Found once in Awake by searching the parents; OnSelect uses it without a null check, so
        /// the entry must sit under such a parent.
        /// </summary>
        private ScrollRectEnsureVisible _scrollEnsure;
        private Chapter _chapter;

        protected override void Awake()
        {
            base.Awake();
            _scrollEnsure = GetComponentInParent<ScrollRectEnsureVisible>();
        }

        /// <summary>
        /// 셋업
        /// </summary>
        /// <param name="chapter">데이터</param>
        /// <param name="onSelect">선택되었을 때</param>
        /// <param name="onSubmit">제출</param>
        /// <param name="onCancel">취소</param>
        public void SetUp(Chapter chapter, UnityAction<Chapter> onSelect, UnityAction<Chapter> onSubmit, UnityAction onCancel)
        {
            _chapter = chapter;
            _chapterNameText.StringReference = chapter.Title;
            _chapterSummaryText.StringReference = chapter.Description;

            // Clearing first keeps only the listeners from the latest SetUp; _onDeselect and
            // _onMove are not cleared.
            ClearEvents();
            _onSelect.AddListener(onSelect);
            _onSubmit.AddListener(onSubmit);
            _onCancel.AddListener(onCancel);
        }

        /// <summary>
        /// 이벤트들 비우기
        /// </summary>
        public void ClearEvents()
        {
            _onSelect.RemoveAllListeners();
            _onSubmit.RemoveAllListeners();
            _onCancel.RemoveAllListeners();
        }

        /// <summary>
        /// 선택되었을 때
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);

            // Scrolls the list so the newly selected entry is centered, then reports the chapter
            // to the select listeners.
            _scrollEnsure.CenterOnItem(transform as RectTransform);
            _onSelect.Invoke(_chapter);
        }

        /// <summary>
        /// 선택 해제 되었을 때
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);

            _onDeselect.Invoke();
        }

        /// <summary>
        /// 제출
        /// </summary>
        /// <param name="eventData"></param>
        public void OnSubmit(BaseEventData eventData)
        {
            // Relays the stored chapter, which is null until SetUp has been called.
            _onSubmit.Invoke(_chapter);
        }

        /// <summary>
        /// 취소
        /// </summary>
        /// <param name="eventData"></param>
        public void OnCancel(BaseEventData eventData)
        {
            _onCancel.Invoke();
        }

        public override void OnMove(AxisEventData eventData)
        {
            // The selection is captured before base.OnMove, which may move focus to a neighbour.
            // _onMove fires only when the selected object actually changed, so it stays silent
            // when there is no neighbour in that direction.
            var current = eventData.selectedObject;

            base.OnMove(eventData);

            if (current != eventData.selectedObject)
                _onMove.Invoke();
        }
    }
}
