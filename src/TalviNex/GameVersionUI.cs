/*
 * Manager that writes Application.version into a TextMeshPro label once at Start. When no label is
 * assigned, it uses the first one found among its children.
 */
using GameplayIngredients;
using TMPro;
using UnityEngine;

namespace TalviNex
{
    [ManagerDefaultPrefab("GameVersionUI")]
    public class GameVersionUI : Manager
    {
        [SerializeField]
        TextMeshProUGUI _versionText;
        bool _triggerSetText;

        private void Start()
        {
            SetText();
        }

        void InvokeSetText()
        {
            _triggerSetText = true;
        }

        void SetText()
        {
            if (_versionText == null)
            {
                _versionText = GetComponentInChildren<TextMeshProUGUI>();   
            }
            
            // The text is cleared and then appended to, so the label ends up holding only the
            // version string.
            _versionText.text = string.Empty;
            _versionText.text += Application.version;
            _triggerSetText = false;
        }
    }
}
