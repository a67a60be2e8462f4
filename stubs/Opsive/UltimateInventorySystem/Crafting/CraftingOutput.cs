// Stand-in for Opsive.UltimateInventorySystem.Crafting.CraftingOutput (Opsive UIS): the item amounts a craft produces.
using System;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Crafting
{
    /// <summary>
    /// MainItemAmount is the first output amount, or null when there are none.
    /// </summary>
    [Serializable]
    public class CraftingOutput
    {
        [SerializeField] protected ItemAmounts m_ItemAmounts = new ItemAmounts();

        public CraftingOutput() { }
        public CraftingOutput(ItemAmounts itemAmounts) => m_ItemAmounts = itemAmounts ?? new ItemAmounts();

        public ItemAmounts ItemAmounts => m_ItemAmounts;
        public ItemAmount? MainItemAmount => m_ItemAmounts.Count > 0 ? m_ItemAmounts[0] : (ItemAmount?)null;
    }
}
