/*
 * Saves the status effects of the StatusEffectHandler on the same GameObject under one fixed key,
 * and rebuilds them on load. On save, each effect becomes a serializable record of its definition
 * name, giver type, duration, usage count and giver data. For a giver that is an ItemDefinition,
 * only its item ID is stored. On load, each record's definition is looked up by name and its item
 * definition by ID, and the rebuilt effects are passed to the handler's OnLoad.
 */
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Save;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace TalviNex
{
    [RequireComponent(typeof(StatusEffectHandler))]
    public class StatusEffectSaver : AbstractMonoSavable, ISaveSession
    {
        /// <summary>
        /// Empty base type that lets one record field hold any kind of giver data; each subclass
        /// stores what is needed to find that kind of giver again.
        /// </summary>
        [System.Serializable]
        private abstract class ObjectGiverData
        {
        }

        [System.Serializable]
        private class ItemDefinitionGiverData : ObjectGiverData
        {
            /// <summary>
            /// A plain ID is stored rather than the ItemDefinition reference, and on load it is
            /// resolved again through InventorySystemManager.
            /// </summary>
            public uint ItemID;

            public ItemDefinitionGiverData(ItemDefinition item)
            {
                ItemID = item.ID;
            }
        }

        [System.Serializable]
        private class StatusEffectSaveData
        {
            public string DefinitionName;
            public StatusEffect.GiverType TypeOfGiver;
            public float Duration;
            public int UsageCount;

            public ObjectGiverData ObjectOfGiverData;
            /// <summary>
            /// Only ItemDefinition givers are captured; any other giver, including null, gives
            /// null, so that effect's giver comes back as null after loading.
            /// </summary>
            private ObjectGiverData InjectObjectGiverData(object objectOfGiver)
            {
                switch (objectOfGiver)
                {
                    case ItemDefinition giver:
                        return new ItemDefinitionGiverData(giver);
                    default:
                        return null;
                }
            }

            /// <summary>
            /// Reverses InjectObjectGiverData by looking the stored item ID up again; null or
            /// unknown giver data returns null.
            /// </summary>
            public object ExtractObjectOfGiver()
            {
                switch (ObjectOfGiverData)
                {
                    case ItemDefinitionGiverData giver:
                        return InventorySystemManager.GetItemDefinition(giver.ItemID);
                    default:
                        return null;
                }
            }

            public StatusEffectSaveData(string definitionName, StatusEffect.GiverType typeOfGiver, float duration, int usageCount, object objectOfGiver)
            {
                DefinitionName = definitionName;
                TypeOfGiver = typeOfGiver;
                Duration = duration;
                UsageCount = usageCount;

                ObjectOfGiverData = InjectObjectGiverData(objectOfGiver);
            }
        }

        /// <summary>
        /// Filled by OnValidate from the component that RequireComponent puts on the same object;
        /// ReadOnly only blocks editing it in the inspector.
        /// </summary>
        [ReadOnly]
        [SerializeField]
        private StatusEffectHandler _statusEffectHandler;
        private const string STATUS_EFFECT_SAVE_KEY = "System_StatusEffect";

        private void OnValidate()
        {
            _statusEffectHandler = gameObject.GetComponent<StatusEffectHandler>();
        }

        void ISaveSession.Save()
        {
            // ToArray runs the projection at once, so the saved array reflects the handler's
            // effects at the moment Save is called.
            var dataArray = _statusEffectHandler.StatusEffects
                .Select(x => new StatusEffectSaveData(x.DefinitionName, 
                    x.TypeOfGiver, 
                    x.Duration, 
                    x.UsageCount,
                    x.ObjectOfGiver))
                .ToArray();

            SaveFunction.Save(STATUS_EFFECT_SAVE_KEY, dataArray);
        }

        void ISaveSession.Load()
        {
            SaveFunction.Load(STATUS_EFFECT_SAVE_KEY, out StatusEffectSaveData[] loadData);
            // When nothing is stored under the key, the handler is left untouched.
            if(loadData != null)
            {
                // Select is deferred, so the definition and item lookups run only when OnLoad
                // enumerates the sequence. A name with no matching definition gives a null entry
                // rather than being dropped.
                var statusEffectSequence = loadData
                   .Select(x =>
                   {
                       var definition = StatusEffectDefinition.Get(x.DefinitionName);
                       var objectOfGiver = x.ExtractObjectOfGiver();

                       return definition?.Create(x.TypeOfGiver, objectOfGiver, x.Duration, x.UsageCount);
                   });

                _statusEffectHandler.OnLoad(statusEffectSequence);
            }
        }

        /// <summary>
        /// Coroutine forms required by AbstractMonoSavable; each runs the interface version
        /// synchronously and ends in the same frame.
        /// </summary>
        public override IEnumerator Save()
        {
            (this as ISaveSession).Save();
            yield break;
        }

        public override IEnumerator Load()
        {
            (this as ISaveSession).Load();
            yield break;
        }
    }
}
