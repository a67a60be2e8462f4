/*
 * Adapts the save-progress panel to IUIController by forwarding each call to it and reporting its
 * open state.
 */
using UnityEngine;

namespace TalviNex
{
    public class SaveProgressUIController : MonoBehaviour, IUIController
    {
        [SerializeField] private SaveProgressUI _saveProgressUI;
        public bool IsOpened => _saveProgressUI.IsOpened;

        /// <summary>
        /// The data argument is ignored.
        /// </summary>
        public void Open(IUIData data = null)
        {
            // The panel pauses the game here and ignores repeat calls while already open.
            _saveProgressUI.Open();
        }

        public void Close()
        {
            _saveProgressUI.Close();
        }

        public void Show()
        {
            _saveProgressUI.Show();
        }

        /// <summary>
        /// Skips the open flag; the panel's fade still resumes the game when done.
        /// </summary>
        public void Hide()
        {
            _saveProgressUI.Hide();
        }

        public void ReceiveExtraData(IUIData extraData) { }
    }
}
