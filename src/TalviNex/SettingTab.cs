using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    /// <summary>
    /// A tab of the settings menu; its highlight shows while it is the selected one.
    /// </summary>
    public class SettingTab : MonoBehaviour
    {
        [SerializeField] private GameObject _highlight;
        [SerializeField] private UnityEvent _onSelect = new UnityEvent();

        public void Select()
        {
            if (_highlight) _highlight.SetActive(true);
            _onSelect.Invoke();
        }

        public void Deselect()
        {
            if (_highlight) _highlight.SetActive(false);
        }
    }
}
