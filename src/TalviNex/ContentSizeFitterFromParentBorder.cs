using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Fits its rect inside its parent's rect less a border (e.g. a text inside the bubble drawn around it), so
    /// the content follows the parent's size after the parent changes it.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitterFromParentBorder : MonoBehaviour
    {
        [SerializeField] private RectOffset _border = new RectOffset();

        public void Fit()
        {
            var rectTransform = (RectTransform)transform;
            if (!(rectTransform.parent is RectTransform))
                return;

            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.offsetMin = new Vector2(_border.left, _border.bottom);
            rectTransform.offsetMax = new Vector2(-_border.right, -_border.top);
        }
    }
}
