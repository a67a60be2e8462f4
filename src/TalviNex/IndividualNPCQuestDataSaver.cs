/*
 * Saves and loads the two request dictionaries of the IndividualNpcQuestManager on the same
 * GameObject under two fixed SaveFunction keys. Both coroutines finish in a single step.
 */
using System.Collections;
using System.Collections.Generic;
using TalviNex.Save;

namespace TalviNex
{
    /// <summary>
    /// Saves the requests each character holds (regular and potion delivery) with the game, under the keys the
    /// save migrations read.
    /// </summary>
    public class IndividualNPCQuestDataSaver : AbstractMonoSavable
    {
        private const string SAVE_KEY_DEFAULT = "System_IndividualNPCQuestData";
        private const string SAVE_KEY_DELIVERY = "System_IndividualNPCQuestData_DeliveryQuestData";

        private IndividualNpcQuestManager _manager;

        /// <summary>
        /// Caches the component. Unity's null check makes it fetch again once the cached one is
        /// destroyed.
        /// </summary>
        private IndividualNpcQuestManager Manager => _manager ? _manager : _manager = GetComponent<IndividualNpcQuestManager>();

        public override IEnumerator Save()
        {
            // Load reads these same keys, so renaming a key leaves earlier saves unread.
            SaveFunction.Save(SAVE_KEY_DEFAULT, Manager.NpcQuestDataSetDictionary);
            SaveFunction.Save(SAVE_KEY_DELIVERY, Manager.DeliveryQuestDataSetDictionary);
            yield break;
        }

        public override IEnumerator Load()
        {
            // Each dictionary is replaced whole. A missing key gives an empty one, so nothing from
            // the session before the load survives.
            Manager.NpcQuestDataSetDictionary = SaveFunction.KeyExists(SAVE_KEY_DEFAULT)
                ? SaveFunction.Load<Dictionary<string, IndividualNpcQuestDataSet>>(SAVE_KEY_DEFAULT)
                : new Dictionary<string, IndividualNpcQuestDataSet>();
            Manager.DeliveryQuestDataSetDictionary = SaveFunction.KeyExists(SAVE_KEY_DELIVERY)
                ? SaveFunction.Load<Dictionary<string, IndividualDeliveryQuestDataSet>>(SAVE_KEY_DELIVERY)
                : new Dictionary<string, IndividualDeliveryQuestDataSet>();
            yield break;
        }
    }
}
