// Stand-in for PixelCrushers.DialogueSystem.StandardUISubtitlePanel (Dialogue System): a subtitle panel object.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class StandardUISubtitlePanel : MonoBehaviour
    {
    }
}
