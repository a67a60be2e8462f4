using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalviNex
{
    /// <summary>
    /// Builds the save-slot list from data already filled by the loader. Slots are created in
    /// batches, and the show-more entry stays last until the data runs out.
    /// </summary>
    public class SaveFileSlotPanel : MonoBehaviour
    {
        // SaveFileSlot의 원본 프리팹
        [SerializeField] private GameObject _autoSaveSlotPrefab;
        [SerializeField] private GameObject _manualSaveSlotPrefab;

        // ScrollRect의 Content
        [SerializeField] private RectTransform _slotParent;

        // ShowMoreButton의 원본 프리팹
        [SerializeField] private GameObject _showMoreButtonPrefab;

        // 한번에 불러오는 세이브 파일 수
        [SerializeField] private int _unitLoadCount;

        [SerializeField] private VerticalNavigationAutoConfigure _autoConfigure;

        [SerializeField] private ScrollRectEnsureVisible _ensureVisible;

        private List<SaveFileSlot> _saveFileSlots;
        /// <summary>
        /// This array is indexed by _currentIndex. Entry 0 is the newest save, because the loader
        /// reverses the file list.
        /// </summary>
        private SaveSlotData[] _saveSlotData;
        private int _initialCount;
        /// <summary>
        /// Index of the next data entry to turn into a slot. It only ever grows, including when a
        /// slot is removed and refilled.
        /// </summary>
        private int _currentIndex;
        private ShowMoreButton _showMoreButton;
        private Selectable _refreshSelectable;

        private UnityAction _cancelCallback;
        private Func<int, IEnumerator> _preloadCallback;

        private bool _noMoreSaveFile;

        public Selectable RefreshSelectable => _refreshSelectable;


        /// <summary>
        /// ShowMoreButton에서 Submit을 하면 불러와지는 세이브 파일 수 : initialFileCount -> loadFileCount -> loadFileCount ->...
        /// </summary>
        public void SetUp(SaveSlotData[] slotData, int initialCount, Func<int, IEnumerator> preloadCallback, UnityAction cancelCallBack)
        {
            // _saveFileSlots[0] is read right after the slots are created, so an empty slotData
            // array or an initialCount of 0 would throw here.
            _saveSlotData = slotData;
            _saveFileSlots = new List<SaveFileSlot>();
            _noMoreSaveFile = false;
            _initialCount = initialCount;
            _preloadCallback = preloadCallback;

            _cancelCallback = cancelCallBack;
            // Appending ClearSlots means every cancel, from any slot or from the show-more button,
            // also destroys the whole list and stops coroutines.
            _cancelCallback += ClearSlots;

            _currentIndex = 0;
            // The button is created before the slots. Each new slot then pushes it back to the
            // last sibling.
            var showMoreButtonObject = Instantiate(_showMoreButtonPrefab, _slotParent, false);
            _showMoreButton = showMoreButtonObject.GetComponent<ShowMoreButton>();
            _showMoreButton.Setup(EnsureVisible, LoadMoreSaveFiles, _cancelCallback);

            InstantiateSlots(_initialCount, _cancelCallback);

            // 생성된 슬롯 중 최신 세이브파일을 로드하는 슬롯으로 설정
            _saveFileSlots[0].SetSlotAsLatest();
        }

        /// <summary>
        /// Runs on submit from the show-more button. It adds _unitLoadCount slots, then fills their
        /// data in the background.
        /// </summary>
        private void LoadMoreSaveFiles()
        {
            // 현재 하이라이트된 슬롯(showMoreButton을 포함)
            var currentSlot = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>();

            // 삭제 후 선택 시 currentSlot이 삭제되므로, newSelection으로 원하는 선택 대상을 지정 설정해둠
            var newSelection = currentSlot.navigation.selectOnUp;

            // 세이브 슬롯 불러오기
            InstantiateSlots(_unitLoadCount, _cancelCallback);

            // SelectOnDown이 설정되어 있다면 해당 대상을 선택하고, 아니라면 newSelection을 선택
            if (newSelection.navigation.selectOnDown != null)
            {
                // After the batch, the entry below the remembered one is the first new slot, so
                // focus moves onto the new items.
                newSelection.navigation.selectOnDown.Select();
            }
            else
            {
                newSelection.Select();
            }

            // Slots are created before their metadata is loaded. The preload fills those same data
            // entries afterwards.
            StartCoroutine(_preloadCallback(_unitLoadCount));
        }

        /// <summary>
        /// SaveFileLoadPanel의 SaveFileSlot을 생성한다. 이 때 ShowMoreButton 설정이 변경될 수 있다.
        /// </summary>
        /// <param name="count">생성할 슬롯의 수</param>
        /// <param name="cancelCallBack">생성할 슬롯에서 취소 버튼의 행동</param>
        private void InstantiateSlots(int count, UnityAction cancelCallBack)
        {
            for (int i = 0; i < count; i++)
            {
                if (_noMoreSaveFile)
                {
                    break;
                }

                // Reaching the last data entry marks the end now, but this slot is still created
                // before the loop stops.
                if (_currentIndex == _saveSlotData.Length - 1 && !_noMoreSaveFile)
                {
                    _noMoreSaveFile = true;
                }

                var slotObject = Instantiate(_manualSaveSlotPrefab, _slotParent, false);
                var saveFileSlot = slotObject.GetComponent<SaveFileSlot>();

                saveFileSlot.Setup(_saveSlotData[_currentIndex], EnsureVisible, cancelCallBack, RefreshSlot);
                _saveFileSlots.Add(saveFileSlot);

                ++_currentIndex;

                // ShowMore 버튼 다음에 추가된 슬롯이 없다면 ShowMore 버튼이 마지막에 위치
                if (_noMoreSaveFile)
                {
                    Destroy(_showMoreButton.gameObject);
                    // StartCoroutine fails on an inactive object, so the deferred selection fix is
                    // skipped in that case.
                    if (!gameObject.activeInHierarchy)
                    {
                        break;
                    }
                    StartCoroutine(RefreshSelectionWhenNothingSelected());
                    break;
                }
                else
                {
                    _showMoreButton.transform.SetAsLastSibling();
                }
            }

            // Navigation links are rebuilt after every change, because the order of siblings has
            // changed.
            _autoConfigure.AutoConfigure();
        }

        private IEnumerator RefreshSelectionWhenNothingSelected()
        {
            // This waits for the button's Destroy to take effect before falling back to the last
            // slot as the focus target.
            yield return new WaitForEndOfFrame();

            if (_refreshSelectable == null)
            {
                _refreshSelectable = _saveFileSlots.Last().GetComponent<SelectableUiElement>();
            }
        }

        /// <summary>
        /// 해당 RectTransform이 ScrollRect의 중앙 근처에 표시되도록 이동하라는 이벤트 위임체
        /// </summary>
        /// <param name="rectTransform"></param>
        private void EnsureVisible(RectTransform rectTransform)
        {
            // Layout must be current before centring; otherwise the position of a just-created
            // slot is stale.
            Canvas.ForceUpdateCanvases();
            _ensureVisible.CenterOnItem(rectTransform);
        }

        /// <summary>
        /// SaveFileSlot을 모두 삭제한다. 이 때 코루틴도 함께 종료시킨다.
        /// </summary>
        private void ClearSlots()
        {
            if (_slotParent.childCount != 0)
            {
                for (int i = 0; i < _slotParent.transform.childCount; i++)
                {
                    // Destroy is deferred, so childCount does not shrink during the loop and every
                    // child is visited once.
                    Destroy(_slotParent.transform.GetChild(i).gameObject);
                }
            }
            StopAllCoroutines();
        }

        /// <summary>
        /// 삭제된 슬롯을 제거하고 새로운 항목을 생성
        /// </summary>
        /// <param name="slot"></param>
        private void RefreshSlot(SaveFileSlot slot)
        {
            int beforeIndex = _saveFileSlots.IndexOf(slot);
            _saveFileSlots.Remove(slot);

            // 삭제하기 전에 삭제되는 오브젝트 다음 오브젝트를 미리 정리해둬야 한다.
            UpdateRefreshSelectable(slot.gameObject);
            Destroy(slot.gameObject);

            // 슬롯의 개수는 변하지 않기 때문에 자릿수에 따른 인덱스는 계속해서 바뀌어야 한다.
            // 첫 번째 슬롯의 경우에는 새로운 데이터가 들어오면 가장 먼저 표시해야 하기 때문에 설정을 한 번 더 변경
            // The list keeps the same length: one more saved file replaces the removed slot, if
            // any remain.
            InstantiateSlots(1, _cancelCallback);

            if (beforeIndex == 0 && _saveFileSlots.Count > 0)
            {
                // If the removed slot was first, the new first slot takes over the latest marker.
                _saveFileSlots[0].SetSlotAsLatest();
            }
            StartCoroutine(_preloadCallback(1));
        }

        private void UpdateRefreshSelectable(GameObject slot)
        {
            var selectableSlot = slot.GetComponent<SelectableUiElement>();
            // Prefers the slot below and falls back to the one above. The result can be null for
            // an only slot.
            Selectable nextSelectable = selectableSlot.FindSelectableOnDown() != null
                ? selectableSlot.FindSelectableOnDown()
                : selectableSlot.FindSelectableOnUp();

            _refreshSelectable = nextSelectable;
        }
    }
}
