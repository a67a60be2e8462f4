/*
 * Holds encyclopedia pages grouped by data type, plus the level themes. Both arrays are returned
 * as they are, and LevelThemes is exposed through a read-only list interface.
 */
using System;
using System.Collections.Generic;
using TalviNex.LevelTheme;
using ReadOnlyAttribute = TalviNex.Utility.Attribute.ReadOnlyAttribute;
using UnityEngine;

namespace TalviNex
{
    public class EncyclopediaContentData : ScriptableObject
    {
        [Serializable]
        public struct Category
        {
            public Encyclopedia.DataType DataType;
            [RequireInterface(typeof(IEncyclopediaPage))]
            public UnityEngine.Object[] Pages;
        }

        [SerializeField]
        private Category[] _contents;

        [SerializeField]
        private LevelThemeAsset[] _levelThemes;

        /// <summary>
        /// Returns the array itself, so callers can change its struct elements in place.
        /// </summary>
        public Category[] Contents => _contents;
        public IReadOnlyList<LevelThemeAsset> LevelThemes => _levelThemes;
    }
}
