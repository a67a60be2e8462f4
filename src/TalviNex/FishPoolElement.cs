/*
 * A serializable pool entry that pairs a fish data asset with a fixed-probability switch, a
 * probability value and a flag that blocks variants. The former-name attributes map older
 * serialized field names onto these fields.
 */
using System;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex
{
    [Serializable]
    public class FishPoolElement : IFishPoolElement
    {
        [FormerlySerializedAs("FishDataAsset")]
        [SerializeField]
        [AllowNesting]
        [Label("물고기 데이터")]
        private FishDataAsset _fishData;

        [FormerlySerializedAs("UseFixedProbability")]
        [SerializeField]
        [AllowNesting]
        [Label("고정 확률 사용")]
        internal bool _useFixedProbability;

        // 고정 확률 형태로 사용
        [FormerlySerializedAs(("FixedProbability"))]
        [SerializeField]
        [AllowNesting]
        [MinValue(0f)]
        [MaxValue(1f)]
        [ShowIf(nameof(_useFixedProbability))]
        [Label("확률")]
        private float _fixedProbability;

        [FormerlySerializedAs("DisallowVariant")]
        [SerializeField]
        [AllowNesting]
        [Label("특수 개체 등장 안함")]
        private bool _disallowVariant;

        public bool UseFixedProbability => _useFixedProbability;
        /// <summary>
        /// Reads as 0 while the switch is off, even if a value is stored. For example, a stored 0.4
        /// with the switch off gives 0.
        /// </summary>
        public float FixedProbability => _useFixedProbability ? _fixedProbability : 0;
        public IFishData FishData => _fishData;
        public bool DisallowVariant => _disallowVariant;
    }
}
