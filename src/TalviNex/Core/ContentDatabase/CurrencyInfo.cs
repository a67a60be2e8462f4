/*
 * Stores a serializable set of details for one currency: the currency reference, its localized
 * name and description, and icon assets. Each auto-property's backing field is serialized, while
 * public setters stay private, so values are assigned in the inspector and read-only to other
 * code.
 */
using UnityEngine;
using UnityEngine.Localization;
using Currency = Opsive.UltimateInventorySystem.Exchange.Currency;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// 게임 데이터베이스에서 사용할 통화 하나에 대한 관련 정보
    /// </summary>
    [System.Serializable]
    public class CurrencyInfo
    {
        /// <summary>
        /// 통화의 식별자 역할을 합니다. 기준 통화를 의미합니다.
        /// </summary>
        [field:SerializeField]
        public Currency Currency { get; private set; } = null;
        /// <summary>
        /// The field-targeted attribute lets Unity serialize the backing field of an auto-property
        /// that has a private setter.
        /// </summary>
        [field: SerializeField]
        public LocalizedString Name { get; private set; } = null;
        [field: SerializeField]
        public LocalizedString Description { get; private set; } = null;
        [field: SerializeField]
        public Texture Editor_Icon_6x8 { get; private set; } = null;
        /// <summary>
        /// Sprites here and below serve as UI images, while the icon above is a Texture.
        /// </summary>
        [field: SerializeField]
        public Sprite Icon_20x20 { get; private set; } = null;
        [field: SerializeField]
        public Sprite Icon_9x9 { get; private set; } = null;
        [field: SerializeField]
        public Sprite DeliveryResultIcon { get; private set; } = null;
    }
}
