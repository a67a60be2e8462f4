/*
 * Links a broomstick type to a variation item key. The serialized VariationID is reported to the
 * base class as VariationItemKey. FormerlySerializedAs lets data saved under the plain names still
 * load.
 */
using System;
using TalviNex.Core.ContentDatabase;
using TalviNex.LevelTheme;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Core.ContentDatabase
{
    [Serializable]
    public class BroomstickTypeVariationInfo : ReformVariationInfo
    {
        [field: SerializeField]
        [field: FormerlySerializedAs("VariationID")]
        internal uint VariationID { get; set; }
        [field: SerializeField]
        [field: FormerlySerializedAs("Type")]
        public BroomstickType Type { get; internal set; }
        public override uint VariationItemKey => VariationID;
    }
}
