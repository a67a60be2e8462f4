using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The chapters offered by the chapter select popup, in order.
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/Chapter Set")]
    public class ChapterSet : ScriptableObject
    {
        [SerializeField] private List<Chapter> _chapters = new List<Chapter>();

        public IReadOnlyList<Chapter> Chapters => _chapters;
    }
}
