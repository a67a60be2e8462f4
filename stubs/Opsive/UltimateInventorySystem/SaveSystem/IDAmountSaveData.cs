// Stand-in for Opsive.UltimateInventorySystem.SaveSystem.IDAmountSaveData (Opsive UIS): an object ID and an amount in save data.
using System;

namespace Opsive.UltimateInventorySystem.SaveSystem
{
    [Serializable]
    public struct IDAmountSaveData
    {
        public uint ID;
        public int Amount;

        public IDAmountSaveData(uint id, int amount)
        {
            ID = id;
            Amount = amount;
        }

        public override string ToString() => $"{ID} x{Amount}";
    }
}
