/*
 * Serializable pair of a theme rarity and its ratio. TryGetThemeRarityRatio looks it up and
 * ThemeRarityRatioSum totals it; the rarity defaults to NotAvailable.
 */
using System;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    [Serializable]
    internal class GridBuildingThemeRarityInfo
    {
        [SerializeField] internal float _ratio;

        public GridBuildingThemeRarity Rarity => _rarity;

        [SerializeField] private GridBuildingThemeRarity _rarity = GridBuildingThemeRarity.NotAvailable;
    }
}
