using System.Collections.Generic;
using System.Linq;

namespace TalviNex
{
    /// <summary>
    /// The player's fishing records, one per species caught (sizes, counts, what is new). Reached through
    /// FishingRecordDataHandler; its saver sits on the same object.
    /// </summary>
    public class FishingRecordDataManager : MonoSingleton<FishingRecordDataManager>
    {
        internal Dictionary<IFishData, FishRecordData> _fishRecordDataDict = new Dictionary<IFishData, FishRecordData>();

        /// <summary>
        /// Only real fish are recorded (not items caught on the line).
        /// </summary>
        public bool CanRegisterFish(IFishData fishData)
        {
            return fishData != null && fishData.Item != null && fishData.Type != FishType.Item;
        }

        public void RegisterFish(Fish fish)
        {
            if (fish == null || !CanRegisterFish(fish.Data))
                return;

            if (_fishRecordDataDict.TryGetValue(fish.Data, out var recordData))
                recordData.Update(fish);
            else
                _fishRecordDataDict[fish.Data] = new FishRecordData(fish);
        }

        public bool TryGetFishRecordData(IFishData fishData, out FishRecordData recordData)
        {
            recordData = null;
            return fishData != null && _fishRecordDataDict.TryGetValue(fishData, out recordData);
        }

        /// <summary>
        /// Every fish of the content table (then any other recorded one); a fish never caught comes with a null record,
        /// as the encyclopedia list shows it ("???") and the reward checks skip it.
        /// </summary>
        public IEnumerable<(IFishData fishData, FishRecordData recordData)> GetAllFishRecordData()
        {
            var table = Core.ContentDatabase.ContentDatabaseHandler.GetTable<FishDataTable>();
            var all = (table != null ? table.FishDataList.Where(CanRegisterFish) : Enumerable.Empty<IFishData>()).Union(_fishRecordDataDict.Keys);
            return all.Select(x => (x, _fishRecordDataDict.TryGetValue(x, out var record) ? record : null)).ToList();
        }

        /// <summary>
        /// Whether any record has something the player has not seen yet.
        /// </summary>
        public bool IsAnyContentDirty()
        {
            return _fishRecordDataDict.Values.Any(x => x != null && x.IsUpdated);
        }
    }
}
