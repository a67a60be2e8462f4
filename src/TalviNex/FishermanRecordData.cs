/*
 * A static facade forwards record queries and registration to the singleton record manager. A
 * saver on the same object writes the manager's fish-to-record dictionary under one key, as an
 * array of pairs of fish item ID and record. On load it rebuilds the dictionary by looking up each
 * ID in the content database's fish table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using TalviNex.Core.ContentDatabase;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex
{
    public static class FishingRecordDataHandler
    {
        public static bool CanRegisterFish(IFishData fishData) => FishingRecordDataManager.Instance.CanRegisterFish(fishData);

        public static void RegisterFish(Fish fish) => FishingRecordDataManager.Instance.RegisterFish(fish);

        public static bool TryGetFishRecordData(IFishData fishData, out FishRecordData recordData) => FishingRecordDataManager.Instance.TryGetFishRecordData(fishData, out recordData);

        public static IEnumerable<(IFishData fishData, FishRecordData recordData)> GetAllFishRecordData() =>
            FishingRecordDataManager.Instance.GetAllFishRecordData();

        public static bool IsAnyContentDirty() => FishingRecordDataManager.Instance.IsAnyContentDirty();
    }

    /// <summary>
    /// <see cref="FishDataAsset"/>이 할당된 ID 테이블이 ContentDatabase에 Unlock 되어 있어야 합니다.
    /// </summary>
    [RequireComponent(typeof(FishingRecordDataManager))]
    internal class FishingRecordDataManagerSaver : AbstractMonoSavable
    {
        [SerializeField] private FishingRecordDataManager _manager;

        [ShowNativeProperty] private static string SAVE_KEY => "System_FishingRecordData";

        protected override void OnEnable()
        {
            // These are set before the base OnEnable runs, so that call sees them.
            Order = 8;
            Priority = OrderableOperation.Priority.High;

            base.OnEnable();
        }

        // ------------------------------------------------------------------------
        // Save & Load
        // ------------------------------------------------------------------------
        public override IEnumerator Save()
        {
            // Reads the manager's internal dictionary directly; each fish is identified by its
            // item ID.
            SaveData[] saveData = ToSaveData(_manager._fishRecordDataDict);

            SaveFunction.Save(SAVE_KEY, saveData);
            yield break;
        }

        public override IEnumerator Load()
        {
            if (SaveFunction.KeyExists(SAVE_KEY))
            {
                SaveFunction.Load(SAVE_KEY, out SaveData[] saveData);
                // The whole dictionary is replaced. When no saved key exists, the manager's
                // current records are left as they are.
                _manager._fishRecordDataDict = ToRecordData(saveData);
            }

            yield break;
        }

        private SaveData[] ToSaveData(Dictionary<IFishData, FishRecordData> recordData)
        {
            return recordData.Select(x => new SaveData() {FID = x.Key.Item.ID, Data = x.Value}).ToArray();
        }

        private Dictionary<IFishData, FishRecordData> ToRecordData(SaveData[] saveDatas)
        {
            var dataTable = ContentDatabaseHandler.GetTable<FishDataTable>();

            IFishData FIDToFishData(uint fid)
            {
                // A linear search of the fish table for each saved ID; it returns null when no
                // fish has that ID.
                return dataTable.FishDataList.FirstOrDefault(bq => bq.Item.ID == fid);
            }

            var dict = new Dictionary<IFishData, FishRecordData>();
            foreach (var saveData in saveDatas)
            {
                // Add throws if two saved entries resolve to the same fish.
                var fishData = FIDToFishData(saveData.FID);
                // 데이터 테이블에 없는 항목은 무시
                if (fishData != null)
                    dict.Add(fishData, saveData.Data);
            }

            return dict;
        }

        /// <summary>
        /// A serialized pair of a fish item ID and its record, the unit stored under the save key.
        /// </summary>
        [Serializable]
        private class SaveData
        {
            [SerializeField] private uint _fid;
            [SerializeField] private FishRecordData _data;

            public uint FID
            {
                get => _fid;
                set => _fid = value;
            }

            public FishRecordData Data
            {
                get => _data;
                set => _data = value;
            }
        }
    }
}
