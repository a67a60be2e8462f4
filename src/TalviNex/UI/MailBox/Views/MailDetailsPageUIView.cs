/*
 * Detail page for one mail that turns receive-item and close button presses into internal events
 * for other code to handle. Opening registers both input handlers and then activates the passive
 * input context. Closing removes the same handlers, deactivates the context and hides all key
 * guides. SetKeyGuide picks which of the three key-guide groups is visible.
 */
using System;
using NaughtyAttributes;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;

namespace TalviNex.UI.MailBox.Views
{
    /// <summary>
    /// Implementation of View.
    /// </summary>
    public class MailDetailsPageUIView : PageUIView
    {
        /// <summary>
        /// Each value selects one key-guide group in SetKeyGuide: a plain mail, a mail with
        /// attachments, or a mail whose attachments are shown.
        /// </summary>
        public enum KeyGuideType
        {
            NormalMail,
            AttachmentsMail,
            AttachmentsOpened,
        }

        #region 이벤트

        /// <summary>
        /// Raised by the receive-item input; has no effect when nothing is subscribed.
        /// </summary>
        internal event Action _receiveItemPerformed;
        /// <summary>
        /// Raised by the close input; has no effect when nothing is subscribed.
        /// </summary>
        internal event Action _closePerformed;

        #endregion

        [Header("컨텍스트")]
        [SerializeField] private PassiveInputContextUIView _passiveInputContextView;
        [SerializeField] private InputActionReference _receiveItemInput;
        [SerializeField] private InputActionReference _closeInput;

        [Header("키 가이드")]
        [SerializeField, FormerlySerializedAs("_defaultKeyGuideView")] private KeyGuideGroupVisibleController _normalMailKeyGuideView;
        [SerializeField, FormerlySerializedAs("_containsItemKeyGuideView")] private KeyGuideGroupVisibleController _attachmentsMailKeyGuideView;
        [SerializeField, FormerlySerializedAs("_attachmentsKeyGuideView")] private KeyGuideGroupVisibleController _attachmentsOpenedKeyGuideView;


        #region 런타임

        protected override void OnOpen()
        {
            // Handlers are registered before Activate, so the context starts with both inputs
            // bound.
            _passiveInputContextView.AddPressButtonEvent(_receiveItemInput, ReceiveItemInputPerformed);
            _passiveInputContextView.AddPressButtonEvent(_closeInput, CloseInputPerformed);

            _passiveInputContextView.Activate();
        }

        protected override void OnClose()
        {
            // The same method groups as in OnOpen are passed, so the registrations match and are
            // removed.
            _passiveInputContextView.RemovePressButtonEvent(_receiveItemInput, ReceiveItemInputPerformed);
            _passiveInputContextView.RemovePressButtonEvent(_closeInput, CloseInputPerformed);

            // 컨텍스트 비활성화
            _passiveInputContextView.Deactivate();
            // 안내 꺼주기
            _normalMailKeyGuideView.gameObject.SetActive(false);
            _attachmentsMailKeyGuideView.gameObject.SetActive(false);
            _attachmentsOpenedKeyGuideView.gameObject.SetActive(false);
        }

        private void ReceiveItemInputPerformed(PassiveInputProcessor sender)
        {
            _receiveItemPerformed?.Invoke();
        }

        private void CloseInputPerformed(PassiveInputProcessor sender)
        {
            _closePerformed?.Invoke();
        }

        /// <summary>
        /// Exactly one group ends up active, the one matching type; the others are turned off.
        /// </summary>
        internal void SetKeyGuide(KeyGuideType type)
        {
            _normalMailKeyGuideView.gameObject.SetActive(type == KeyGuideType.NormalMail);
            _attachmentsMailKeyGuideView.gameObject.SetActive(type == KeyGuideType.AttachmentsMail);
            _attachmentsOpenedKeyGuideView.gameObject.SetActive(type == KeyGuideType.AttachmentsOpened);
        }

        #endregion
    }
}
