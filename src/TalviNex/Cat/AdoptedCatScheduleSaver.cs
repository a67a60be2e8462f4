/*
 * Persists the adopted cat's daily schedule through the save system under one fixed key. Save
 * copies the manager's schedule array out. Load reads it back and hands it to the manager's
 * OnDataLoad, which draws a new schedule when nothing was stored. The coroutine overrides run the
 * session methods synchronously and finish in one step.
 */
using System.Collections;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.Cat
{
    [RequireComponent(typeof(AdoptedCatScheduleManager))]
    public class AdoptedCatScheduleSaver : AbstractMonoSavable, ISaveSession
    {
        private const string CAT_SCHEDULE_SAVE_KEY = "System_AdoptedCatSchedule";

        private AdoptedCatScheduleManager _adoptedCatScheduleManager;

        protected override void OnEnable()
        {
            base.OnEnable();
            // RequireComponent ensures the manager sits on the same object, so this lookup finds
            // it.
            _adoptedCatScheduleManager = GetComponent<AdoptedCatScheduleManager>();
        }

        void ISaveSession.Save()
        {
            AdoptedCatScheduleManager.ScheduleWithLetterTime[] data = _adoptedCatScheduleManager._adoptedCatSchedule;
            SaveFunction.Save(CAT_SCHEDULE_SAVE_KEY, data);
        }

        void ISaveSession.Load()
        {
            SaveFunction.Load(CAT_SCHEDULE_SAVE_KEY, out AdoptedCatScheduleManager.ScheduleWithLetterTime[] data);
            _adoptedCatScheduleManager.OnDataLoad(data);
        }
        
        public override IEnumerator Save()
        {
            ISaveSession saveSession = this;
            saveSession.Save();
            yield break;
        }

        public override IEnumerator Load()
        {
            ISaveSession saveSession = this;
            saveSession.Load();
            yield break;
        }
    }
}
