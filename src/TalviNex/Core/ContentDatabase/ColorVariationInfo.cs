/*
 * One color variation entry: a uint VariationID, exposed to reform code as VariationItemKey, plus
 * a string color variation key.
 */
using System;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Core.ContentDatabase
{
    [Serializable]
    public class ColorVariationInfo : ReformVariationInfo
    {
        // 색상 픽커에서는 키를 ID로 명명합니다.
        public uint VariationID;

        /// <summary>
        /// Values saved under the earlier field name ColorVarationKey still load into this field.
        /// </summary>
        [FormerlySerializedAs("ColorVarationKey")]
        public string ColorVariationKey;


        public override uint VariationItemKey => VariationID;
    }
}
