using UnityEngine;

namespace TalviNex.Core.Delivery.Potion
{
    /// <summary>
    /// 각자 필요한 조건을 구현히여 특정 Quest 진행 여부를 판단할 때 사용
    /// </summary>
    public interface ICondition
    {
        /// <summary>
        /// Decides whether the quest that holds it is active.
        /// </summary>
        bool IsTrue();
    }

    /// <summary>
    /// 이 리스트 개수만큼 조건이 필요함
    /// </summary>
    public enum PotionDeliveryDifficulty
    {
        [InspectorName("초급")]
        Easy = 1, 
        [InspectorName("중급")]
        Normal = 2, 
        [InspectorName("상급")]
        Hard = 4
    }
}
