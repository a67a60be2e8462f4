/*
 * Popup for choosing an input preset by paging left and right, with one tab highlighted for each
 * page. Initialized reads the title flag, the starting index and the submit and cancel callbacks,
 * binds local handlers to a single selectable and syncs the tabs with the slider. In title mode
 * the cancel prompt is hidden, cancel is not bound and a notice is shown instead. Submit and
 * cancel are ignored until the open animation has ended, and both remove every handler before
 * closing, so further presses no longer reach them.
 */
using TalviNex.UI.Core.UVMP.Components.Prompt;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace TalviNex
{
    using System.Linq;
    using TalviNex.UI.Core.UVMP.Components;

    public class InputPresetPopup : AnimatedPopup
    {
        private static InputPresetPopup _defaultPopupPrefab;
        
        [SerializeField] private InputPromptUIView _cancelInputPromptView;
        [SerializeField] private SelectableUiElementWithMove _selectable;
        [SerializeField] private PageSliderUIView _pageSliderView;
        [SerializeField] private InputPresetTab[] _inputPresetTabs;
        [SerializeField] private TextMeshProUGUI _titleNoticeTextView;
        
        
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void LoadDefaultPrefab()
        {
            _defaultPopupPrefab = LoadDefaultPrefab<InputPresetPopup>();
        }
        
        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            base.Initialized(navigationalUIStack, args);
            
            // 첫 실행일 땐 취소키 비활성화, 타이틀 공지사항 활성화
            var isTitle = (bool)args[0];
            _cancelInputPromptView.gameObject.SetActive(!isTitle);
            _titleNoticeTextView.gameObject.SetActive(isTitle);
            
            // 전달된 인자 체크
            var cancelCallback = (UnityAction)args[3];
            // Arguments are read by position in the order Show passes them: isTitle, index, submit
            // callback, cancel callback.
            var submitCallback = (UnityAction<int>)args[2];

            void OnSubmit()
            {
                // 버튼 딜레이, 눌림 중에만 활성화 되도록
                if (!_openAnimationEnd)
                    return;
                
                UnbindEvents();
                // The page index is read inside the close callback, so the reported value is the
                // one current when that callback runs.
                CloseCompletelyWithCallback(() => { submitCallback?.Invoke(_pageSliderView.Index); });
            }

            void OnCancel()
            {
                if (!_openAnimationEnd)
                    return;
                
                UnbindEvents();
                CloseCompletelyWithCallback(cancelCallback);
            }

            // These local functions capture isTitle, so UnbindEvents removes exactly what
            // BindEvents added.
            void BindEvents()
            {
                _selectable.SubmitEvent.AddListener(OnSubmit);

                if (!isTitle)
                    _selectable.CancelEvent.AddListener(OnCancel);
            
                _selectable.MoveEvent.AddListener(ChangePageIndex);
            }

            void UnbindEvents()
            {
                _selectable.SubmitEvent.RemoveListener(OnSubmit);

                if (!isTitle)
                    _selectable.CancelEvent.RemoveListener(OnCancel);

                _selectable.MoveEvent.RemoveListener(ChangePageIndex);
            }

            BindEvents();
            
            var selectedIndex = (int)args[1];
            // The index is set before UpdateTabs, so the highlighted tab matches the starting
            // preset.
            _pageSliderView.Index = selectedIndex;

            UpdateTabs();
        }
        
        /// <summary>
        /// Only left and right change the page; other directions just refresh the tabs.
        /// </summary>
        private void ChangePageIndex(AxisEventData axisEventData)
        {
            switch (axisEventData.moveDir)
            {
                case MoveDirection.Left:
                    _pageSliderView.Index--;
                    break;
                case MoveDirection.Right:
                    _pageSliderView.Index++;
                    break;
            }

            UpdateTabs();
        }

        /// <summary>
        /// Deselects every tab and then selects the one at the slider index, so the tabs array is
        /// indexed by page number.
        /// </summary>
        private void UpdateTabs()
        {
            foreach (var tab in _inputPresetTabs)
                tab.Deselect();
            
            _inputPresetTabs[_pageSliderView.Index].Select();
        }
        
        /// <summary>
        /// Returns the created popup to the caller; a null or destroyed prefab falls back to the
        /// default.
        /// </summary>
        public static PopupBase Show(bool hideOtherUIs, bool isTitle, int inputPresetIndex, UnityAction<int> submitCallback = null, UnityAction cancelCallback = null, InputPresetPopup popupPrefab = null)
        {
            return PopupFactory.Show(popupPrefab ? popupPrefab : _defaultPopupPrefab, hideOtherUIs, 
                isTitle, inputPresetIndex, submitCallback, cancelCallback);
        }
    }
}
