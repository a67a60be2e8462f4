using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;

namespace TalviNex
{
    /// <summary>
    /// 관리 데이터 클래스
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/Etc/ManagementData", order = -200)]
    public class ManagementData : ScriptableObject
    {
        /// <summary>
        /// 관리 데이터 추출 키
        /// </summary>
        [field: SerializeField]
        public string Key { get; private set; } = string.Empty;

        /// <summary>
        /// 관리 데이터 제목
        /// </summary>
        [field: SerializeField]
        public LocalizedString ManagementTitle { get; private set; }

        /// <summary>
        /// 관리 대상 이름
        /// </summary>
        [field: SerializeField]
        public LocalizedString TargetName { get; private set; }

        /// <summary>
        /// 관리 게이지 이름
        /// </summary>
        [field: SerializeField]
        public LocalizedString ManagementGaugeName { get; private set; }

        /// <summary>
        /// 관리 대상 아이콘
        /// </summary>
        [field: SerializeField]
        public Sprite TargetIcon { get; private set; }

        /// <summary>
        /// 제공 가능한 슬롯 아이템 리스트
        /// </summary>
        [field: SerializeReference, SubclassSelector]
        public ISlotItem[] OfferingList { get; private set; }
    }
}
