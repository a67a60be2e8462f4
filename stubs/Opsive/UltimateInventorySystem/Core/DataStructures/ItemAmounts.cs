// Stand-in for Opsive.UltimateInventorySystem.Core.DataStructures amount arrays (Opsive UIS): AmountsArray<T> with ItemAmounts, ItemDefinitionAmounts and ItemCategoryAmounts share this file.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Opsive.UltimateInventorySystem.Core.DataStructures
{
    [Serializable]
    public class AmountsArray<T> : IReadOnlyList<T>
    {
        [UnityEngine.SerializeField] protected T[] m_Array;

        public AmountsArray() { m_Array = System.Array.Empty<T>(); }
        public AmountsArray(T[] array) { m_Array = array ?? System.Array.Empty<T>(); }
        public AmountsArray(IEnumerable<T> items) { m_Array = items == null ? System.Array.Empty<T>() : new List<T>(items).ToArray(); }

        public T[] Array => m_Array;
        public int Count => m_Array.Length;
        public T this[int index] { get => m_Array[index]; set => m_Array[index] = value; }

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)m_Array).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [Serializable]
    public class ItemAmounts : AmountsArray<ItemAmount>
    {
        public ItemAmounts() { }
        public ItemAmounts(ItemAmount[] array) : base(array) { }
        public ItemAmounts(IEnumerable<ItemAmount> items) : base(items) { }
        public static implicit operator ItemAmounts(ItemAmount[] array) => new ItemAmounts(array);
    }

    [Serializable]
    public class ItemDefinitionAmounts : AmountsArray<ItemDefinitionAmount>
    {
        public ItemDefinitionAmounts() { }
        public ItemDefinitionAmounts(ItemDefinitionAmount[] array) : base(array) { }
        public ItemDefinitionAmounts(IEnumerable<ItemDefinitionAmount> items) : base(items) { }
        public static implicit operator ItemDefinitionAmounts(ItemDefinitionAmount[] array) => new ItemDefinitionAmounts(array);
    }

    [Serializable]
    public class ItemCategoryAmounts : AmountsArray<ItemCategoryAmount>
    {
        public ItemCategoryAmounts() { }
        public ItemCategoryAmounts(ItemCategoryAmount[] array) : base(array) { }
        public ItemCategoryAmounts(IEnumerable<ItemCategoryAmount> items) : base(items) { }
        public static implicit operator ItemCategoryAmounts(ItemCategoryAmount[] array) => new ItemCategoryAmounts(array);
    }
}
