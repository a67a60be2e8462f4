using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.ToolSelector.Views
{
    /// <summary>
    /// One slot of the tool selector: the tool's icon (by the tool's icon name under Resources "ToolIcons/"),
    /// greyed out while the tool can't be used, and a highlight while selected.
    /// </summary>
    public class ToolSlotUIView : MonoBehaviour
    {
        private const string ICON_PATH = "ToolIcons/";

        [SerializeField] private Image _iconView;
        [SerializeField] private GameObject _selectedView;
        [SerializeField] private Color _unavailableColor = new Color(1f, 1f, 1f, 0.35f);

        public Tool.Type Type { get; private set; } = Tool.Type.None;
        public bool IsAvailable { get; private set; }

        public void SetUp(Tool tool)
        {
            Type = tool ? tool.ToolType : Tool.Type.None;
            IsAvailable = tool && tool.IsAvailable;
            if (_iconView)
            {
                _iconView.sprite = tool ? Resources.Load<Sprite>(ICON_PATH + tool.IconName) : null;
                _iconView.color = IsAvailable ? Color.white : _unavailableColor;
            }
            SetSelected(false);
        }

        public void SetSelected(bool selected)
        {
            if (_selectedView)
                _selectedView.SetActive(selected);
        }
    }
}
