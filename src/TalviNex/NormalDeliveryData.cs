/*
 * Concrete delivery asset whose offering list, reward list and reward display data are plain
 * serialized fields returned through the abstract overrides.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex
{
    /// <summary>
    /// 품목을 재료로 한 단순 납품을 나타내는 납품 데이터입니다.
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/Etc/NormalDeliveryData", order = -200)]
    public class NormalDeliveryData : DeliveryData
    {
        /// <summary>
        /// FormerlySerializedAs maps data serialized under the auto-property backing field names
        /// onto these private fields, so existing assets keep their values.
        /// </summary>
        [SerializeField,FormerlySerializedAs("<RewardDescription>k__BackingField")]
        private RewardData _rewardInformation;

        /// <summary>
        /// SerializeReference lets each array hold mixed subclass instances of its interface.
        /// </summary>
        [SerializeReference, SubclassSelector, FormerlySerializedAs("<OfferingList>k__BackingField")]
        private ISlotItem[] _offeringList;

        [SerializeReference, SubclassSelector, FormerlySerializedAs("<RewardList>k__BackingField")]
        private IDeliveryReward[] _rewardList;
        public override RewardData RewardInformation => _rewardInformation;
        public override ISlotItem[] OfferingList => _offeringList;
        public override IDeliveryReward[] RewardList => _rewardList;
    }
}
