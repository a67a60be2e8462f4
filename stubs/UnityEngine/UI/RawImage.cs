// Stand-in for UnityEngine.UI.RawImage (uGUI): texture and UV rect values.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
        public Texture texture { get => m_Texture; set { if (m_Texture == value) return; m_Texture = value; SetAllDirty(); } }
        public Rect uvRect { get => m_UVRect; set => m_UVRect = value; }
        /// <summary>
        /// Null with no texture; Unity substitutes a white texture.
        /// </summary>
        public override Texture mainTexture => m_Texture;
    }
}
