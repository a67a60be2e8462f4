/*
 * A serializable group of potion delivery quest templates sharing a tag. It bundles an optional
 * activation condition with an acceptance limit read from a global integer variable, and it
 * exposes only the templates whose IsAvailable is currently true.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using NaughtyAttributes;

namespace TalviNex.Core.Delivery.Potion
{
    [System.Serializable]    
    public class DeliveryQuestGroup 
    {
        [SerializeField, AllowNesting, Label("태그")]
        private string _tag;

        /// <summary>
        /// Holds the ID of a global integer variable, not the limit itself; MaxAcceptedQuestCount
        /// reads that variable on every access.
        /// </summary>
        [SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Int)]
        private int _maxAcceptedQuestCountId;

        [SerializeReference, SubclassSelector, AllowNesting, Label("활성 조건")]
        private ICondition _activateCondition;

        [SerializeField, AllowNesting, Label("퀘스트 목록")]
        private PotionDeliveryQuest[] _quests;

        public string Tag => _tag;

        public int MaxAcceptedQuestCount => GlobalVariable.Get<int>(_maxAcceptedQuestCountId);

        /// <summary>
        /// A group without a condition counts as active.
        /// </summary>
        public bool IsTrue => _activateCondition?.IsTrue() ?? true;

        public IReadOnlyCollection<PotionDeliveryQuest> AvailableQuests
        {
            get
            {
                // Builds a new filtered array on every access.
                return _quests.Where(x => x.IsAvailable).ToArray();
            }
        }
    }
}
