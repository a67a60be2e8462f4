// Stand-in for TMPro.TextMeshPro (TextMeshPro): the world-space text component.
using UnityEngine;

namespace TMPro
{
    [DisallowMultipleComponent]
    public class TextMeshPro : TMP_Text
    {
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
    }
}
