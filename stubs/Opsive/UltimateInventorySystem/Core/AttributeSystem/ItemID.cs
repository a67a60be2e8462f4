// Stand-in for Opsive.UltimateInventorySystem.Core.AttributeSystem.ItemID (Opsive UIS); only named as a value type by the NodeCanvas AOT lists.
using System;

namespace Opsive.UltimateInventorySystem.Core.AttributeSystem
{
    [Serializable]
    public struct ItemID
    {
        public uint Value;
    }
}
