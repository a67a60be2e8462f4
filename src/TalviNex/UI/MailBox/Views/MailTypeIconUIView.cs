/*
 * Shows a mail icon whose sprite is chosen by mail type and read state. Both are remembered, so
 * calling either setter redraws with the other's last value, and the image is enabled only while
 * this component is enabled.
 */
using NaughtyAttributes;
using TalviNex.UI.Core.UVMP;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.MailBox.Views
{
    /// <summary>
    /// Implementation of View.
    /// </summary>
    public class MailTypeIconUIView : UIView
    {
        [System.Serializable]
        public struct IconSprite
        {
            public Sprite Unread;
            public Sprite Read;
        }

        [SerializeField] private Image _view;

        [InfoBox("스프라이트 순서는 MailType의 순서를 따릅니다.")]
        public IconSprite[] Icons;

        private int _currentIconType = 0;
        private bool _currentReadState = false;

        #region 런타임

        private void OnEnable()
        {
            _view.enabled = true;
        }

        private void OnDisable()
        {
            _view.enabled = false;
        }

        internal void SetIcon(TalviNex.MailSystem.MailAsset.MailType type)
        {
            int typeIndex = (int)type;
            // An out-of-range type is ignored and the previous icon type is kept.
            if (typeIndex < 0 || typeIndex >= Icons.Length)
                return;

            _currentIconType = typeIndex;
            SetReadState(_currentReadState);
        }

        internal void SetReadState(bool haveRead)
        {
            // Assumes Icons has an entry at _currentIconType; the index starts at 0.
            _view.sprite = haveRead ? Icons[_currentIconType].Read : Icons[_currentIconType].Unread;
            _currentReadState = haveRead;
        }

        #endregion
    }
}
