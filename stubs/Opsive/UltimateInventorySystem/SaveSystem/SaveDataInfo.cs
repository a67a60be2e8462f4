// Stand-in for Opsive.UltimateInventorySystem.SaveSystem.SaveDataInfo (Opsive UIS): a save slot index with its data.
using System;

namespace Opsive.UltimateInventorySystem.SaveSystem
{
    [Serializable]
    public struct SaveDataInfo
    {
        public SaveDataInfo(int index, SaveData data)
        {
            Index = index;
            Data = data;
        }

        public int Index { get; }
        public SaveData Data { get; }
    }
}
