/*
 * Base slot that toggles a cursor object, a name object and the icon's GameObject. Focus and
 * Unfocus drive only the cursor, and every member is virtual so derived slots such as
 * InventorySlotView can add to them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    public class SlotView : MonoBehaviour, ISlotView
    {
        [SerializeField] protected Image _iconImage;
        [SerializeField] protected GameObject _nameObject;
        [SerializeField] protected GameObject _cursorObject;

        public virtual void Focus()
        {
            SetCursorVisible(true);
        }
        public virtual void Unfocus()
        {
            SetCursorVisible(false);
        }
        public virtual void SetCursorVisible(bool visible)
        {
            _cursorObject.SetActive(visible);
        }
        public virtual void SetNameVisible(bool visible)
        {
            _nameObject.SetActive(visible);
        }

        public virtual void SetIconVisible(bool visible)
        {
            _iconImage.gameObject.SetActive(visible);
        }
    }
}
