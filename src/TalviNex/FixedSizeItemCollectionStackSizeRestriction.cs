/*
 * Supplies each item's stack limit from an integer attribute on its definition, with a
 * configurable default as the fallback.
 */
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex
{
    [System.Serializable]
    public class FixedSizeItemCollectionStackSizeRestriction : FixedSizeItemCollectionStackSizeRestrictionBase
    {
        [SerializeField] private int _defaultStackSize = 10;
        [SerializeField] private string _stackSizeAttributeName = "StackSize";

        public override int GetMaxStackSize(ItemDefinition item)
        {
            if(item == null) {
                return 0;
            }
		
            // A missing attribute and a value of 0 both fall back to the default, e.g. 10.
            return item.TryGetAttributeValue(_stackSizeAttributeName, out int result, true) == true 
                ? result == 0 ? _defaultStackSize : result
                : _defaultStackSize;
        }
    }
}
