/*
 * Presentation of one tooltip menu entry: name text, cursor image, and text color for usable or
 * disabled states.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace TalviNex
{
    public class InventoryTooltipMenuItemView : MonoBehaviour
    {
        [Header("메뉴 아이템의 이름을 지정합니다")]
        [SerializeField]
        private TextMeshProUGUI _menuItemName;
        [SerializeField]
        private Image _background;
        [SerializeField]
        private Image _cursor;

        [Header("기본 텍스트 색상")]
        [SerializeField]
        private Color _usableColor;

        [Header("사용 불가능 텍스트 색상")]
        [SerializeField]
        private Color _disableColor;

        public void SetMenuItemName(string name)
        {
            _menuItemName.text = name;
        }

        public void SetVisibility(bool visibility)
        {
            this.gameObject.SetActive(visibility);
        }

        public void SetCursorVisibility(bool visible)
        {
            // Only the cursor object is toggled; the entry itself stays visible.
            _cursor.gameObject.SetActive(visible);
        }

        public void SetEnable(bool isDisabled)
        {
            // A true argument selects the disabled color; false restores the usable one.
            _menuItemName.color = isDisabled ? _disableColor : _usableColor;
        }
    }
}
