using TalviNex.UI.NewDelivery.Shared.Models;
namespace TalviNex
{
    /// <summary>
    /// 관리 아이템 UI 모델 클래스
    /// </summary>
    public class ManagementItemUIModel : NewDeliveryItemUIModel
    {
        /// <summary>
        /// 가중치
        /// </summary>
        public float Weight { get; set; }

        /// <summary>
        /// 회복 효율
        /// </summary>
        public float RecoverEfficiency { get; set; }

        /// <summary>
        /// 평가된 가중치
        /// </summary>
        public float EvaluatedWeight => Weight * RecoverEfficiency;

        /// <summary>
        /// 평가된 회복량
        /// </summary>
        public float EvaluatedRecoverAmount => InputAmount * EvaluatedWeight;
    }
}
