using TalviNex.Core.DataAsset;
using UnityEngine;

namespace TalviNex.ContentFeatures.GridBuildingExtensions
{
    /// <summary>
    /// Shows on its SpriteRenderer the sprite of IndexedSprites at Index, counted round the list: the fishing port raises
    /// Index twice a second from a random start, so its frames loop.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    public class IndexedSpriteSelector : MonoBehaviour
    {
        [SerializeField] private IndexedSpritesAsset _indexedSprites;
        [SerializeField] private int _index;

        public IndexedSpritesAsset IndexedSprites
        {
            get => _indexedSprites;
            set
            {
                _indexedSprites = value;
                Apply();
            }
        }

        public int Index
        {
            get => _index;
            set
            {
                _index = value;
                Apply();
            }
        }

        private void OnEnable() => Apply();

        private void Apply()
        {
            var spriteRenderer = GetComponent<SpriteRenderer>();
            if (!spriteRenderer || !_indexedSprites || _indexedSprites.Length == 0) return;

            spriteRenderer.sprite = _indexedSprites[(_index % _indexedSprites.Length + _indexedSprites.Length) % _indexedSprites.Length];
        }
    }
}
