/*
 * List page of the mailbox that handles category switching, closing and forwarding of the selected
 * mail. Opening shows the key guide, registers a two-axis navigation handler and a close handler,
 * and selects the mail list in the event system. Closing undoes all three. Category input changes
 * the category index and raises OnControlCategory, and Forward_OnSelectMail passes selection data
 * on through OnOpenMail.
 */
using NaughtyAttributes;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;

namespace TalviNex.UI.MailBox.Views
{
    /// <summary>
    /// Implementation of View.
    /// </summary>
    public class MailListPageUIView : PageUIView
    {
        [Header("컨텍스트")]
        [SerializeField] private PassiveInputContextUIView _passiveInputContextView;
        [SerializeField] private InputActionReference _categoryMoveInput;
        [SerializeField] private InputActionReference _closeInput;

        [Header("카테고리 뷰")]
        [SerializeField] private CategoryUIView _categoryView;

        [field: Header("우편 목록 뷰")]
        [field: SerializeField, FormerlySerializedAs("_mailListView")]
        public FancyScrollUIView _mailListView { get; private set; }

        [Header("키 가이드")]
        [SerializeField] private KeyGuideGroupVisibleController _keyGuideView;


        [field: SerializeField, Label("카테고리를 조작했을 때")]
        public UnityEvent OnControlCategory { get; private set; }
        
        [field: SerializeField, Label("우편을 선택했을 때")]
        public UnityEvent<int, bool,bool> OnOpenMail { get; private set; }
        
        [field: SerializeField, Label("우편함을 닫을 때")]
        public UnityEvent OnExitMailBox { get; private set; }


        #region 런타임 이벤트

        protected override void OnOpen()
        {
            _keyGuideView.gameObject.SetActive(true);

            _passiveInputContextView.AddNavigateDoubleAxisEvent(_categoryMoveInput, CategoryInputPerformed);
            _passiveInputContextView.AddPressButtonEvent(_closeInput, CloseInputPerformed);

            // Selecting the list makes it the event system's current selection while the page is
            // open.
            EventSystem.current.SetSelectedGameObject(_mailListView.gameObject);

        }

        protected override void OnClose()
        {
            _keyGuideView.gameObject.SetActive(false);

            _passiveInputContextView.RemoveNavigateDoubleAxisEvent(_categoryMoveInput, CategoryInputPerformed);
            _passiveInputContextView.RemovePressButtonEvent(_closeInput, CloseInputPerformed);

            // 이벤트 시스템의 선택 해체
            EventSystem.current.SetSelectedGameObject(null);
        }

        private void CloseInputPerformed(PassiveInputProcessor sender)
        {
            OnExitMailBox?.Invoke();
        }

        private void CategoryInputPerformed(PassiveInputProcessor sender)
        {
            // Only purely horizontal input changes the category: x = 1 with y = 0 moves one step,
            // while x = 1 with y = 1 is ignored.
            if (sender.SignedDoubleAxis.y != 0)
                return;

            // A negative x moves the index back by one.
            _categoryView.Index += sender.SignedDoubleAxis.x;

            OnControlCategory?.Invoke();
        }

        #endregion

        public void SetCategory(MailListCategoryType type)
        {
            // The enum's integer value is used as the category index.
            _categoryView.SetIndex((int)type, false);
        }

        /// <summary>
        /// isNormalMail defaults to true when the caller leaves it out.
        /// </summary>
        internal void Forward_OnSelectMail(int dataIndex, bool isNewMail, bool isNormalMail = true)
        {
            OnOpenMail?.Invoke(dataIndex, isNewMail, isNormalMail);
        }
    }
}
