/*
 * After saved-game loading finishes, this component restores the saved stop-sleep flag into the
 * sleep processor. If the save recorded sleep, it resumes the time pause and sends wake-up events,
 * then clears the sleep flag and saves both flags again. Save writes the two flags under fixed
 * keys.
 */
using GameplayIngredients;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex
{
    public class SleepDataSaver : MonoBehaviour, ISaveSession
    {
        private const string IsSleepID = "System_Sleep_IsSleepData";
        private const string StopSleepFlagID = "System_Sleep_StopSleepFlag";

        /// <summary>
        /// Assigned only in Start, so it must be set before loading finishes and reaches
        /// InvokeSendAwakeMessage.
        /// </summary>
        private EventNotifier _notification;

        [SerializeField] private SleepProcessor _sleepProcessor;
        public bool IsSleepFlag;
        public bool SleepStopFlag;

        public void OnEnable()
        {
            Manager.Get<SavedGameLoader>().OnLoadingFinished += CheckSleepData;
        }

        public void OnDisable()
        {
            Manager.Get<SavedGameLoader>().OnLoadingFinished -= CheckSleepData;
        }

        public void Start()
        {
            _notification = gameObject.GetComponent<EventNotifier>();
        }

        public void Save()
        {            
            SaveFunction.Save(IsSleepID, IsSleepFlag);
            SaveFunction.Save(StopSleepFlagID, SleepStopFlag);
        }

        public void Load()
        {
            SaveFunction.Load(IsSleepID, out bool _);
        }

        private void CheckSleepData()
        {
            SaveFunction.Load(StopSleepFlagID, out bool stopSleepRead);
            // Restored before the sleep check so the processor sees the saved stop-sleep flag, and kept
            // here so the Save() below writes it back.
            _sleepProcessor.StopSleep = SleepStopFlag = stopSleepRead;
            
            SaveFunction.Load(IsSleepID, out bool isSleepRead);
            
            // Only a saved true value resumes time and sends the awake events.
            if (isSleepRead)
            {
                PauseController.Resume(PauseType.Time, new PauseResumeExecuteInfo(this));
                InvokeSendAwakeMessage();
            }

            // Clearing and re-saving means a later load will not repeat the wake-up.
            IsSleepFlag = false;
            Save();
        }

        private void InvokeSendAwakeMessage()
        {
            // Each event is notified locally, then sent through Messager, and the background event
            // goes before OnAwake.
            _notification.Notify("EventOff_WindowBackGroundEllieHouse");
            Messager.Send("EventOff_WindowBackGroundEllieHouse", gameObject);
            
            _notification.Notify("OnAwake");
            Messager.Send("OnAwake", gameObject);
        }
    }
}
