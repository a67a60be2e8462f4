/*
 * Saves and loads GiveUpCatManager's unhappiness state as one GiveUpSaveData snapshot under a
 * single save key. The ISaveSession methods do the work, and the coroutine overrides call them and
 * finish at once. On load a missing save leaves the manager untouched. Otherwise the manager
 * copies the fields back and refreshes its state and signal.
 */
using System.Collections;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.Cat
{
    [RequireComponent(typeof(GiveUpCatManager))]
    public class GiveUpCatDataSaver : AbstractMonoSavable, ISaveSession
    {
        private const string CAT_GIVE_UP_DATA_SAVE_KEY = "System_Cat_Give_Up_Data";

        private GiveUpCatManager _giveUpCatManager;
        
        protected override void OnEnable()
        {
            base.OnEnable();
            // RequireComponent keeps a GiveUpCatManager on this GameObject for this lookup.
            _giveUpCatManager = GetComponent<GiveUpCatManager>();
        }

        void ISaveSession.Save()
        {
            GiveUpSaveData giveUpSaveData = new GiveUpSaveData(_giveUpCatManager);
            SaveFunction.Save(CAT_GIVE_UP_DATA_SAVE_KEY, giveUpSaveData);
        }

        void ISaveSession.Load()
        {
            SaveFunction.Load(CAT_GIVE_UP_DATA_SAVE_KEY, out GiveUpSaveData giveUpSaveData);
            if (giveUpSaveData != null)
            {
                _giveUpCatManager.OnLoadData(giveUpSaveData);
            }
        }
        
        public override IEnumerator Save()
        {
            ((ISaveSession)this).Save();
            yield break;
        }

        public override IEnumerator Load()
        {
            ((ISaveSession)this).Load();
            yield break;
        }

        /// <summary>
        /// Flat copy of the manager's counters and flags. CurrentState is not stored because
        /// OnLoadData derives it again from CurrentUnhappyPoint.
        /// </summary>
        public class GiveUpSaveData
        {
            public int CurrentUnhappyPoint;
            public int NoActionDateStackCount;
            public bool IsSignalChecked;
            public bool Level1EmoticonShowed;
            public bool Level2EmoticonShowed;
            
            public GiveUpSaveData(GiveUpCatManager giveUpCatManager)
            {
                CurrentUnhappyPoint = giveUpCatManager.CurrentUnhappyPoint;
                NoActionDateStackCount = giveUpCatManager.NoActionDateStackCount;
                IsSignalChecked = giveUpCatManager.IsSignalChecked;
                Level1EmoticonShowed = giveUpCatManager.Level1EmoticonShowed;
                Level2EmoticonShowed = giveUpCatManager.Level2EmoticonShowed;
            }
        }
    }
}
