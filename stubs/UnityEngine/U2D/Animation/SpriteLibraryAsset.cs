// Stand-in for UnityEngine.U2D.Animation.SpriteLibraryAsset (Unity 2D Animation): sprites by category and label.
using System.Collections.Generic;

namespace UnityEngine.U2D.Animation
{
    public class SpriteLibraryAsset : ScriptableObject
    {
        readonly Dictionary<(string, string), Sprite> _sprites = new Dictionary<(string, string), Sprite>();
        public Sprite GetSprite(string category, string label) => _sprites.TryGetValue((category, label), out var s) ? s : null;
        public void AddCategoryLabel(Sprite sprite, string category, string label) => _sprites[(category, label)] = sprite;
        /// <summary>
        /// deleteCategory is ignored: an emptied category always vanishes; Unity keeps it unless
        /// the flag is true.
        /// </summary>
        public void RemoveCategoryLabel(string category, string label, bool deleteCategory) => _sprites.Remove((category, label));
        public IEnumerable<string> GetCategoryNames() { var s = new HashSet<string>(); foreach (var k in _sprites.Keys) s.Add(k.Item1); return s; }
        public IEnumerable<string> GetCategoryLabelNames(string category) { foreach (var k in _sprites.Keys) if (k.Item1 == category) yield return k.Item2; }
    }
}
