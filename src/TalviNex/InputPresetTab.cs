/*
 * Recolors one preset tab's panel image and label to mark it as selected or deselected, using
 * colors set in the inspector. Select and Deselect each set both colors, so calling either one
 * fully determines the tab's look.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    public class InputPresetTab : MonoBehaviour
    {
        [SerializeField] private Image _panelContainer = default;
        [SerializeField] private TextMeshProUGUI _label = default;
        [SerializeField] private Color _selectedPanelContainerColor = default;
        [SerializeField] private Color _deselectedPanelContainerColor = default;
        [SerializeField] private Color _selectedLabelColor = default;
        [SerializeField] private Color _deselectedLabelColor = default;

        public void Select()
        {
            _panelContainer.color = _selectedPanelContainerColor;
            _label.color = _selectedLabelColor;
        }

        public void Deselect()
        {
            _panelContainer.color = _deselectedPanelContainerColor;
            _label.color = _deselectedLabelColor;
        }
    }
}
