/*
 * Minimap data is a sprite plus a theme information prefab. A table asset created from the editor
 * menu stores it in a serialized string-keyed dictionary and exposes that dictionary's keys and
 * values as its unique-key collections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    [Serializable]
    public class MiniMapData
    {
        public Sprite Sprite;
        public GameObject ThemeInformationPrefab;
    }
    
    [CreateAssetMenu(menuName = "TalviNex/콘텐츠 테이블/MiniMapDataTable")]
    public class MiniMapDataTableAsset : ContentTableBase, IUniqueKeyTable<MiniMapData>, IUniqueKeyTable<string, MiniMapData>
    {
        [SerializeField] private SerializableDictionary<string, MiniMapData> _miniMapSpriteDictionary;
        
        public IReadOnlyCollection<string> Keys => _miniMapSpriteDictionary.Keys;
        public IReadOnlyCollection<MiniMapData> Values => _miniMapSpriteDictionary.Values;
    }
}
