// Stand-in for UnityEngine.UI.RectMask2D (uGUI): padding and softness values (nothing is clipped).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    public class RectMask2D : UIBehaviour
    {
        [SerializeField] private Vector4 m_Padding;
        [SerializeField] private Vector2Int m_Softness;
        public Vector4 padding { get => m_Padding; set => m_Padding = value; }
        public Vector2Int softness { get => m_Softness; set => m_Softness = value; }
        public RectTransform rectTransform => transform as RectTransform;
        /// <summary>
        /// The local rect here, not converted into the canvas's space as uGUI does.
        /// </summary>
        public Rect canvasRect => rectTransform != null ? rectTransform.rect : default;
    }
}
