using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// A settings row showing an on/off value with a check mark.
    /// </summary>
    public class SettingMenuCheckbox : SettingMenuBase
    {
        [SerializeField] private GameObject _checkMark;

        public void SetValue(bool value)
        {
            if (_checkMark) _checkMark.SetActive(value);
        }
    }
}
