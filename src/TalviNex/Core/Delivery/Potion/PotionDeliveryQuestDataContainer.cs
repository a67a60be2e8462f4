/*
 * Stores a quest's delivery data, group tag and offering items as a quest action. DeliveryData
 * itself is not serialized, so only its key is saved before serialization and looked up again
 * after deserialization.
 */
using NaughtyAttributes;
using PixelCrushers.QuestMachine;
using UnityEngine;

namespace TalviNex.Core.Delivery.Potion
{
    public class PotionDeliveryQuestDataContainer : QuestAction, ISerializationCallbackReceiver
    {
        [SerializeField]
        private string _deliveryDataKey;

        [field: ShowNonSerializedField]
        public DeliveryData DeliveryData { get; set; }

        [field: SerializeField]
        public string QuestGroupTag { get; set; }

        [field: SerializeReference]
        public ISlotItem[] OfferingList { get; set; }

        #region 인터페이스

        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            // A null DeliveryData is saved as an empty key.
            _deliveryDataKey = DeliveryData ? DeliveryData.Key : string.Empty;
        }

        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            // Key 의 참조를 실제 원본 데이터로 되돌리기

            DeliveryData = DeliveryManager.TryGetDeliveryData(_deliveryDataKey, out var potionDeliveryData)
                ? potionDeliveryData
                : null;

            // A restored potion entry gets a back-reference to this container, so the data can
            // reach its quest's stored state.
            if (DeliveryData is PotionDeliveryData pdd)
            {
                pdd._questDataContainer = this;
            }
        }

        #endregion
    }
}
