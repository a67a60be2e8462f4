/*
 * Entry point that opens and closes the notice board panel. Open acts only on NoticeBoardUIData,
 * republishing posts first when RefreshFlag is set. It records the open state so that Close only
 * closes a panel it opened. Show, Hide and ReceiveExtraData do nothing.
 */
using TalviNex.UI.Core;
using UnityEngine;

namespace TalviNex
{
    public class NoticeBoardUIController : MonoBehaviour, IUIController
    {
        [SerializeField] private NoticeBoardUI _ui;
        private bool _isOpened;
        public bool IsOpened => _isOpened;

        public void Open(IUIData data = null)
        {
            // Null or any other data type is ignored: the panel stays closed and IsOpened is
            // unchanged.
            if (data is NoticeBoardUIData noticeBoardData)
            {
                if (noticeBoardData.RefreshFlag)
                {
                    _ui.SetUp(noticeBoardData);
                }

                _ui.Open();
                _isOpened = true;
            }
        }

        public void Close()
        {
            if (_isOpened)
            {
                _ui.Close();
                _isOpened = false;
            }
        }

        public void Show()
        {
        }

        public void Hide()
        {
        }

        public void ReceiveExtraData(IUIData extraData)
        {
        }
    }
}
