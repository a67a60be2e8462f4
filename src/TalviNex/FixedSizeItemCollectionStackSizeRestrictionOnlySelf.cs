/*
 * Applies one serialized stack size, 1 unless set otherwise, to every item definition, while a
 * null definition gets a limit of 0.
 */
using Opsive.UltimateInventorySystem.Core;

namespace TalviNex
{
    [System.Serializable]
    public class FixedSizeItemCollectionStackSizeRestrictionOnlySelf : FixedSizeItemCollectionStackSizeRestrictionBase
    {
        [UnityEngine.SerializeField] private int _stackSize = 1;

        public override int GetMaxStackSize(ItemDefinition item)
        {
            if(item == null) {
                return 0;
            }

            return _stackSize;
        }
    }
}
