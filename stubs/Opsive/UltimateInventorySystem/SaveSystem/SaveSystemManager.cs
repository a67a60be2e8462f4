// Stand-in for Opsive.UltimateInventorySystem.SaveSystem.SaveSystemManager (Opsive UIS): the current save data in memory and the registered savers.
using System.Collections.Generic;
using Opsive.Shared.Utility;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.SaveSystem
{
    public class SaveSystemManager : MonoBehaviour
    {
        private static SaveData s_CurrentSaveData = new SaveData();
        private static int s_CurrentIndex;
        private static readonly List<SaverBase> s_Savers = new List<SaverBase>();
        private static InventorySystemManagerItemSaver s_ItemSaver;

        public static IReadOnlyList<SaverBase> Savers => s_Savers;

        public static InventorySystemManagerItemSaver InventorySystemManagerItemSaver {
            get {
                if (s_ItemSaver == null) s_ItemSaver = new GameObject("InventorySystemManagerItemSaver").AddComponent<InventorySystemManagerItemSaver>();
                return s_ItemSaver;
            }
        }

        internal static void SetItemSaver(InventorySystemManagerItemSaver saver) => s_ItemSaver = saver;

        public static SaveDataInfo GetCurrentSaveDataInfo() => new SaveDataInfo(s_CurrentIndex, s_CurrentSaveData);

        public static void SetCurrentSaveData(int index, SaveData data)
        {
            s_CurrentIndex = index;
            s_CurrentSaveData = data ?? new SaveData();
        }

        public static void AddToSaveData(string key, Serialization data)
        {
            if (string.IsNullOrEmpty(key)) return;
            s_CurrentSaveData.Set(key, data);
        }

        public static void RegisterSaver(SaverBase saver)
        {
            if (saver != null && !s_Savers.Contains(saver)) s_Savers.Add(saver);
        }

        public static void UnregisterSaver(SaverBase saver) => s_Savers.Remove(saver);

        public static void SaveAll()
        {
            s_Savers.Sort((a, b) => a.Priority.CompareTo(b.Priority));
            foreach (var s in s_Savers.ToArray()) s.Save();
        }

        public static void LoadAll()
        {
            s_Savers.Sort((a, b) => a.Priority.CompareTo(b.Priority));
            foreach (var s in s_Savers.ToArray()) s.Load();
        }
    }
}
