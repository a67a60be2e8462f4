/*
 * Persists the controller's bloom flag, bloom time and last reroll date under keys made of the
 * object's unique ID plus fixed suffixes. On load it hands all three back through Initialize. The
 * coroutine overrides call the explicit ISaveSession methods and finish at once.
 */
using System.Collections;
using TalviNex.Core;
using TalviNex.Save;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex
{
    public class FlowerLightSaver : AbstractMonoSavable, ISaveSession
    {
        [SerializeField] private FlowerLightController _flowerLightController;

        private const string PREVIOUS_GAMEDATETIME_SAVE_KEY = "_FlowerLight_PreviousGameDateTime";
        private const string BLOOMTIME_SAVE_KEY = "_FlowerLight_BloomTime";
        private const string IS_BLOOMED_SAVE_KEY = "_FlowerLight_IsBloomed";
        /// <summary>
        /// Fetched lazily on the first save or load and then reused, so both directions build the
        /// same keys.
        /// </summary>
        private string _uniqueID;
        
        void ISaveSession.Save()
        {
            if (string.IsNullOrEmpty(_uniqueID))
            {
                _uniqueID = UniqueIDManager.GetUniqueID(gameObject);
            }
            
            SaveFunction.Save(_uniqueID + IS_BLOOMED_SAVE_KEY, _flowerLightController.IsBloomed);
            SaveFunction.Save(_uniqueID + BLOOMTIME_SAVE_KEY, _flowerLightController.BloomTime);
            SaveFunction.Save(_uniqueID + PREVIOUS_GAMEDATETIME_SAVE_KEY, _flowerLightController.PreviousGameDateTime);
        }

        void ISaveSession.Load()
        {
            if (string.IsNullOrEmpty(_uniqueID))
            {
                _uniqueID = UniqueIDManager.GetUniqueID(gameObject);
            }
            SaveFunction.Load(_uniqueID + IS_BLOOMED_SAVE_KEY, out bool isBloomed);
            SaveFunction.Load(_uniqueID + BLOOMTIME_SAVE_KEY, out GameTime bloomTime);
            SaveFunction.Load(_uniqueID + PREVIOUS_GAMEDATETIME_SAVE_KEY, out GameDateTime previousGameDateTime);
            // Initialize receives all three values together, so the visuals are decided from a
            // consistent restored state.
            _flowerLightController.Initialize(isBloomed, bloomTime, previousGameDateTime);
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
    }
}
