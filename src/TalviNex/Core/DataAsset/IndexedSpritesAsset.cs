using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.Core.DataAsset
{
    /// <summary>
    /// A list of sprites picked by number (e.g. one per fill level or per category).
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/Data Asset/Indexed Sprites")]
    public class IndexedSpritesAsset : ScriptableObject, IEnumerable<Sprite>
    {
        [SerializeField] private Sprite[] _sprites = new Sprite[0];

        public int Length => _sprites.Length;

        public Sprite this[int index] => _sprites[index];

        public IEnumerator<Sprite> GetEnumerator() => ((IEnumerable<Sprite>)_sprites).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
