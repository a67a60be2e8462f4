// Stand-in for TMPro.TextMeshProUGUI (TextMeshPro): the UI text component.
using UnityEngine;

namespace TMPro
{
    [DisallowMultipleComponent]
    public class TextMeshProUGUI : TMP_Text { }
}
