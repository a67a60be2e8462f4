// Stand-in for PixelCrushers.QuestMachine.UnityUITextTemplate (Quest Machine): a UI template that is assigned a quest text.
using UnityEngine;

namespace PixelCrushers.QuestMachine
{
    public class UnityUITextTemplate : MonoBehaviour
    {
        public string text { get; private set; } = string.Empty;

        public virtual void Assign(string text) => this.text = text ?? string.Empty;
    }
}
