// Stand-in for UnityEngine.CanvasRenderer (Unity UI module): keeps the color and alpha a Graphic is drawn with (nothing is drawn).
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        private Color m_Color = Color.white;
        public bool cull { get; set; }
        public bool cullTransparentMesh { get; set; }
        /// <summary>
        /// hasMoved is always false in this stub; Unity reports whether the renderer has moved
        /// since it was last rendered.
        /// </summary>
        public bool hasMoved => false;
        public int absoluteDepth => -1;
        public int materialCount { get; set; }
        public void SetColor(Color color) => m_Color = color;
        public Color GetColor() => m_Color;
        public void SetAlpha(float alpha) => m_Color.a = alpha;
        public float GetAlpha() => m_Color.a;

        public float GetInheritedAlpha()
        {
            var alpha = m_Color.a;
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group == null || !group.enabled) continue;
                alpha *= group.alpha;
                if (group.ignoreParentGroups) break;
            }
            return alpha;
        }

        public void Clear() { }
    }
}
