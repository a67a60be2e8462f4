/*
 * Inspector-friendly entry point that opens the chapter selection popup with other UIs hidden and
 * forwards the chosen chapter to a serialized event. A null set opens nothing.
 */
namespace TalviNex
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.Localization;
    using UnityEngine.Serialization;

    public class ChapterSelectPopupHelper : MonoBehaviour
    {
        [SerializeField] private ChapterSet _chapterSet = null;
        [SerializeField] private UnityEvent<Chapter> _onSelected = new UnityEvent<Chapter>();

        public void Show()
        {
            Show(_chapterSet);
        }

        public void Show(ChapterSet chapterSet)
        {
            if (chapterSet != null)
                ChapterSelectPopup.Show(true, chapterSet, _onSelected.Invoke, null);
        }
    }
}
